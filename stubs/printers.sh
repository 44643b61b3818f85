#!/bin/bash
# Stand-in printers for WebPrintServer on a machine without real ones: starts CUPS when it is not running and
# creates three cups-pdf queues that print to PDF files in ~/PDF: Office (the system default), Invoices and
# Labels, so that the system, application and specialty printers can each be a different one.
set -euo pipefail
pgrep -x cupsd >/dev/null || { mkdir -p /run/cups && /usr/sbin/cupsd; }
until lpstat -r >/dev/null 2>&1; do sleep 0.2; done
# each PDF's name starts with its job id (job_N-), so no job overwrites another
sed -i 's/^#\?Label .*/Label 1/' /etc/cups/cups-pdf.conf
for queue in Office Invoices Labels; do
  lpadmin -p "$queue" -E -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_noopt.ppd 2>/dev/null
done
lpadmin -d Office
lpoptions -d Office >/dev/null
