/*
 * Serves print requests over a websocket. Each text frame is read as JSON into a LocalPrintObject,
 * and the Windows default printer is switched to the application, specialty or system printer
 * named by the form. The content is then printed, and the default is set back to the system
 * printer before "OK" or "BAD CONTENT TYPE" is sent. Printing depends on that switch, because each
 * PrintDocument takes the default printer when it is created. Plain text is split into pages by a
 * line count from font measurement, and a URI list is fetched and printed through the same text
 * path.
 */
using NLog;
using Ralbetra.Space.Shared.DataObject;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using WebSockets.Server.WebSocket;

namespace WebPrintServer.Server
{
    public class PrintSocketService : WebSocketService
    {
        Logger _logger;
        PrinterSelect _printerSelection;
        string _currentPrinter = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrintSocketService" /> class.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="tcpClient">The TCP client.</param>
        /// <param name="header">The HTTP header.</param>
        /// <param name="logger">The logger.</param>
        /// <param name="printerSelection">The printer selection form.</param>
        public PrintSocketService(Stream stream, TcpClient tcpClient, string header, Logger logger, PrinterSelect printerSelection)
            : base(stream, tcpClient, header, true, logger)
        { 
            _printerSelection = printerSelection;
           _logger = logger;
        }

        /// <summary>
        /// Called when a text frame is received.
        /// </summary>
        /// <param name="JSON">The payload.</param>
        protected override void OnTextFrame(string JSON)
        {
            LocalPrintObject lpo = Newtonsoft.Json.JsonConvert.DeserializeObject<LocalPrintObject>(JSON);
            // The switch comes before the content type check, so even a rejected request changes
            // the default and then restores it below.
            ChangeToSelectedPrinter(lpo.PrintTarget);

            switch (lpo.ContentType)
            {
                case "text/plain":
                    PrintText(lpo);
                    break;
                case "text/uri-list":
                    PrintWebPage(lpo);
                    break;
                default:
                    PrinterUtility.SetDefaultPrinter(_printerSelection.SystemPrinter);
                    Send("BAD CONTENT TYPE");
                    return;
            }

            PrinterUtility.SetDefaultPrinter(_printerSelection.SystemPrinter);
            Send("OK");
        }

 

        private void ChangeToSelectedPrinter(TargetPrinter printer)
        {
            switch (printer)
            {
                case TargetPrinter.application:
                    PrinterUtility.SetDefaultPrinter(_printerSelection.ApplicationPrinter);
                    break;
                case TargetPrinter.specialty:
                    PrinterUtility.SetDefaultPrinter(_printerSelection.SpecialtyPrinter);
                    break;
                default:
                    // Covers TargetPrinter.system, a message without PrintTarget (which
                    // deserializes to system, the zero value), and any undefined number.
                    PrinterUtility.SetDefaultPrinter(_printerSelection.SystemPrinter);
                    break;
            }

        }

        private void PrintText(LocalPrintObject localPrintObject)
        {
            var printDoc = new PrintDocument();  //new default printer instantiated
            var lpp = 75;

            //using directive will ensure Graphic objects are freed after use
            using (Graphics g = Graphics.FromImage(new Bitmap(300, 300))) //Create a virtual drawing area to perform calculations
            {
                // The Font constructor throws for a FontSize of zero or less.
                using (Font pf = new Font(localPrintObject.Font, localPrintObject.FontSize, FontStyle.Regular, GraphicsUnit.Point))
                {
                    SizeF size = g.MeasureString("SAMPLETEXT", pf);
                    // PrintableArea height is in hundredths of an inch, so it is scaled to pixels
                    // and divided by the line height. For example, 96 dpi, 1050 hundredths and an
                    // 18.4-pixel line give 0.96*1050/18.4 ≈ 54.8, truncated to 54 lines per page.
                    lpp = (int)(g.DpiY / 100d * printDoc.DefaultPageSettings.PrintableArea.Height / size.Height);
                }
            }

            var pages = SplitContentIntoPages(localPrintObject.Content, lpp);
            var currentPage = 0;
            var end = pages.Length;

            // Runs once per printed page; currentPage is captured, and leaving HasMorePages false
            // after the last page ends the job.
            printDoc.PrintPage += (sender, e) =>
                {
                    e.Graphics.DrawString(pages[currentPage], new Font(localPrintObject.Font, localPrintObject.FontSize), Brushes.Black, new RectangleF(0, 0, printDoc.DefaultPageSettings.PrintableArea.Width, printDoc.DefaultPageSettings.PrintableArea.Height));
                    if (++currentPage < end)
                    {
                        // Keep printing if there are more pages
                        e.HasMorePages = true;
                    }
                };

            try
            {
                printDoc.Print();

            }
            catch (Exception ex)
            {
                throw new Exception("Exception Occured While Printing", ex);
            }
        }

        /// <summary>
        /// Splits only on CRLF and fills pages of pagesize lines. A line holding just a form feed
        /// closes the page early, and the next page begins with an empty line; neither of these
        /// lines is counted. For example, 160 lines with pagesize 75 give pages of 75, 75 and 10
        /// lines.
        /// </summary>
        private string[] SplitContentIntoPages(string content, int pagesize = 75)
        {
            var pages = new List<string>();
            var currentlines = 0;

            var lines = content.Split(new string[] { "\r\n" }, StringSplitOptions.None);

            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i] == "\u000C") //new page char
                {
                    sb.AppendLine(lines[i]);
                    pages.Add(sb.ToString());
                    currentlines = 0;
                    sb.Clear();
                    sb.AppendLine();
                }
                else {
                    sb.AppendLine(lines[i]);
                    currentlines++;

                    if (currentlines >= pagesize)
                    {
                        pages.Add(sb.ToString());
                        currentlines = 0;
                        sb.Clear();
                    }
                }
            }

            // The remainder is always added, so even empty content yields one page.
            pages.Add(sb.ToString());
            return pages.ToArray();
        }

        private void PrintWebPage(LocalPrintObject lpo)
        {
            using (var client = new System.Net.WebClient())
            {
                // Lines are split on CR and LF, blank ones are dropped, and lines starting with
                // '#' are skipped as comments.
                foreach (var uri in lpo.Content.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Where(l => !l.StartsWith("#")))
                {
                    // A relative or malformed URI throws here, after the URIs before it have
                    // already been printed.
                    var address = new Uri(uri);
                    if (address.Scheme != Uri.UriSchemeHttp && address.Scheme != Uri.UriSchemeHttps)
                    {
                        throw new ArgumentException("Only http and https pages are printed: " + uri);
                    }
                    // CRLF is first reduced to LF, then every LF is expanded to CRLF, so the page
                    // splitter sees each line break.
                    var page = client.DownloadString(address).Replace("\r\n", "\n").Replace("\n", "\r\n");
                    // Each page is its own print job on the current default printer, using the
                    // font from the request.
                    PrintText(new LocalPrintObject { Content = page, Font = lpo.Font, FontSize = lpo.FontSize });
                }
            }
        }

    }
}
