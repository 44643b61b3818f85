/*
 * Lists installed printers through WMI, records the one flagged as the Windows default as the
 * system printer, and binds the list to two combo boxes for picking application and specialty
 * printers. Saved choices are read from user settings, matched against the list, shown and saved
 * back. Reading must come before matching, and the list must be bound before FindString can match.
 * Finally a web server starts on the configured port, and its print services read the three
 * printer names from this form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Windows.Forms;
using NLog;
using System.Configuration;
using WebPrintServer.Server;
using WebSockets;

namespace WebPrintServer
{
    public partial class PrinterSelect : Form
    {
        List<string> _printers;
        string _systemPrinter;
        string _applicationPrinter;
        string _specialtyPrinter;
        WebServer _ws;
        int _port = 80;


        public string SystemPrinter
        {
            get { return _systemPrinter; }
        }
        public string ApplicationPrinter
        {
            get { return _applicationPrinter; }
        }
        public string SpecialtyPrinter
        {
            get { return _specialtyPrinter; }
        }

        Logger _logger = LogManager.GetLogger("ApplicationLogger");

        public PrinterSelect()
        {
            InitializeComponent();
            ReadConfigFile();
            LoadListOfPrinters();
            SetDefaultPrinters();
            StartListening();
        }


        private void ReadConfigFile()
        {
           // TryParse leaves 0 on failure, so a missing or non-numeric Port setting falls back to
           // 80 here.
           if (!Int32.TryParse(ConfigurationManager.AppSettings["Port"],out _port))
            {
                _port = 80;
            }
            _applicationPrinter = Properties.Settings.Default.ApplicationPrinter;
            _specialtyPrinter = Properties.Settings.Default.SpecialtyPrinter;
        }

        private void SaveDefaultPrinters()
        {

            SaveApplicationPrinter();
            SaveSpecialtyPrinter();
        }

        private void SaveApplicationPrinter()
        {
            textApplicationPrinter.Text = _applicationPrinter;
            Properties.Settings.Default.ApplicationPrinter = _applicationPrinter;
            Properties.Settings.Default.Save();
        }

        private void SaveSpecialtyPrinter()
        {
            textSpecialtyPrinter.Text = _specialtyPrinter;
            Properties.Settings.Default.SpecialtyPrinter = _specialtyPrinter;
            Properties.Settings.Default.Save();
        }

        private void SetDefaultPrinters()
        {
            if (!string.IsNullOrWhiteSpace(_applicationPrinter))
            {
                // FindString matches the first item that starts with the saved name, ignoring
                // case, and returns -1 if none does.
                ApplicationPrinters.SelectedIndex = ApplicationPrinters.FindString(_applicationPrinter);
            }
            // A null SelectedValue keeps the saved name; with no ValueMember set, the selected
            // value is the printer name itself.
            _applicationPrinter = (string)ApplicationPrinters.SelectedValue ?? _applicationPrinter;
            if (!string.IsNullOrWhiteSpace(_specialtyPrinter))
            {
                SpecialtyPrinters.SelectedIndex = SpecialtyPrinters.FindString(_specialtyPrinter);
            }
            _specialtyPrinter = (string)SpecialtyPrinters.SelectedValue ?? _specialtyPrinter;
            // Persists the resolved names, so a prefix match is stored as the full printer name.
            SaveDefaultPrinters();
        }

        private void StartListening()
        {
            // The application base directory serves as the web root for plain HTTP requests, and
            // passing the form lets each print service look up printer names.
            ServiceFactory sf = new ServiceFactory(System.AppDomain.CurrentDomain.BaseDirectory, _logger, this);
            _ws = new WebSockets.WebServer(sf, _logger);
            _ws.Listen(_port);

        }


        private void LoadListOfPrinters()
        {
            _printers = new List<string>();
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * from Win32_Printer");

            foreach (ManagementObject printer in searcher.Get())
            {
                var name = printer.GetPropertyValue("Name").ToString();
                // A refresh does not clear _systemPrinter, so if no printer is flagged Default the
                // previous name stays.
                bool isDefault = (bool)printer.GetPropertyValue("Default");
                _printers.Add(name);
                if (isDefault)
                {
                    _systemPrinter = name;
                }
            }
            ApplicationPrinters.DataSource = _printers;
            // A separate BindingContext gives this combo box its own currency manager; without it
            // both boxes share one position, and selecting in one moves the other.
            SpecialtyPrinters.BindingContext = new BindingContext();
            SpecialtyPrinters.DataSource = _printers;
        }

        private void btnSetApplicationPrinter_Click(object sender, EventArgs e)
        {
            _applicationPrinter = (string)ApplicationPrinters.SelectedValue;
            SaveApplicationPrinter();
        }

        private void btnSetSpecialtyPrinter_Click(object sender, EventArgs e)
        {
            _specialtyPrinter = (string)SpecialtyPrinters.SelectedValue;
            SaveSpecialtyPrinter();
        }

        private void btnRefreshPrinterLists_Click(object sender, EventArgs e)
        {
            LoadListOfPrinters();
        }






    }
}
