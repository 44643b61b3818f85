/*
 * Makes a printer the Windows default by scanning WMI Win32_Printer entries, comparing names while
 * ignoring case, and invoking the WMI SetDefaultPrinter method on the first match. A null or
 * unmatched name changes nothing and returns false; true only reports that a match was found.
 */
using System;
using System.Management;

namespace WebPrintServer
{
    public static class PrinterUtility
    {
        public static Boolean SetDefaultPrinter(String defaultPrinter)
        {
            using (ManagementObjectSearcher objectSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_Printer"))
            {
                using (ManagementObjectCollection objectCollection = objectSearcher.Get())
                {
                    foreach (ManagementObject mo in objectCollection)
                    {
                        if (string.Compare(mo["Name"].ToString(), defaultPrinter, true) == 0)
                        {
                            mo.InvokeMethod("SetDefaultPrinter", null, null);
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
