// Stand-in for Windows WMI (Mono's System.Management throws NotImplementedException): the query for
// Win32_Printer is answered from the printers that this machine's printing system (CUPS) serves, through
// System.Drawing.Printing, and SetDefaultPrinter makes a printer the user's default with lpoptions.
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Printing;

namespace System.Management
{
    public class ManagementObjectSearcher : IDisposable
    {
        public ManagementObjectSearcher(string queryString)
        {
            // Queries not ending in Win32_Printer throw here; the .NET constructor accepts any
            // query text.
            if (!queryString.EndsWith("Win32_Printer", StringComparison.OrdinalIgnoreCase))
            {
                throw new NotSupportedException(queryString);
            }
        }

        public ManagementObjectCollection Get()
        {
            var printers = new ManagementObjectCollection();
            PrinterSettings.StringCollection names = PrinterSettings.InstalledPrinters;
            string defaultPrinter = new PrinterSettings().PrinterName;
            foreach (string name in names)
            {
                printers.Add(new ManagementObject(name, name == defaultPrinter));
            }
            return printers;
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectCollection : List<ManagementObject>, IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class ManagementBaseObject
    {
        protected readonly Dictionary<string, object> Properties = new Dictionary<string, object>();

        public object this[string propertyName]
        {
            get { return Properties[propertyName]; }
        }

        public object GetPropertyValue(string propertyName)
        {
            return this[propertyName];
        }
    }

    public class InvokeMethodOptions
    {
    }

    /// <summary>
    /// A Win32_Printer: its Name, and Default when it is the current default printer.
    /// </summary>
    public class ManagementObject : ManagementBaseObject
    {
        internal ManagementObject(string name, bool isDefault)
        {
            Properties["Name"] = name;
            Properties["Default"] = isDefault;
        }

        public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, InvokeMethodOptions options)
        {
            if (methodName != "SetDefaultPrinter")
            {
                throw new NotSupportedException(methodName);
            }
            var startInfo = new ProcessStartInfo("lpoptions", "-d \"" + this["Name"] + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process lpoptions = Process.Start(startInfo))
            {
                lpoptions.StandardOutput.ReadToEnd();
                lpoptions.WaitForExit();
            }
            // Mono caches the default printer until the list of printers is read again.
            PrinterSettings.StringCollection reread = PrinterSettings.InstalledPrinters;
            // Returns null where the .NET method returns the out parameters.
            return null;
        }
    }
}
