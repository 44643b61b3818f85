/*
 * Tests the printer window and the program start. A separately started WebPrintServer.exe must
 * serve files on the port named in its own config. Refreshing must list a CUPS queue added after
 * the window opened. Printers that are set must be saved in Settings and selected again in a newly
 * opened window. The tests add and remove a queue with lpadmin and change the saved settings, and
 * they use the shared Desktop.Window as well as windows opened for a single check.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace WebPrintServer.Tests
{
    public class WindowTests
    {
        [Fact]
        public void Start_ServesOnTheConfiguredPort()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            string config = File.ReadAllText(Path.Combine(folder, "WebPrintServer.exe.config"));
            // The port comes from the program's own config file, not from the test's config, so
            // the check covers the setting the program itself reads.
            string port = System.Text.RegularExpressions.Regex.Match(config, "key=\"Port\" value=\"(\\d+)\"").Groups[1].Value;
            using (Process program = Process.Start("mono", "\"" + Path.Combine(folder, "WebPrintServer.exe") + "\""))
            using (var client = new WebClient())
            {
                try
                {
                    string served = null;
                    // Polls up to 60 times with half-second pauses, about 30 seconds, because the
                    // program may not be listening yet. A WebException only means try again.
                    for (int i = 0; i < 60 && served == null; i++)
                    {
                        try
                        {
                            // The program's config file lies in the served folder, so the answer
                            // must equal the text read above.
                            served = client.DownloadString("http://localhost:" + port + "/WebPrintServer.exe.config");
                        }
                        catch (WebException)
                        {
                            Thread.Sleep(500);
                        }
                    }
                    Assert.Equal(config, served);
                }
                finally
                {
                    // Killed in finally so that the started program does not outlive a failing
                    // assertion.
                    program.Kill();
                }
            }
        }

        [Fact]
        public void RefreshPrinterLists_ShowsAPrinterAddedSinceStart()
        {
            PrinterSelect window = Desktop.Window;
            // Precondition: the queue must not be listed before it is added, or the check after
            // the refresh would prove nothing.
            Assert.DoesNotContain("Added", Desktop.Control<ComboBox>(window, "ApplicationPrinters").Items.Cast<string>());
            // Creates and enables a queue named Added that prints through the CUPS-PDF backend.
            Desktop.Run("lpadmin", "-p Added -E -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_noopt.ppd");
            try
            {
                // The lists are expected to show the new queue only after this refresh.
                Desktop.Control<Button>(window, "btnRefreshPrinterLists").PerformClick();
                Assert.Contains("Added", Desktop.Control<ComboBox>(window, "ApplicationPrinters").Items.Cast<string>());
                Assert.Contains("Added", Desktop.Control<ComboBox>(window, "SpecialtyPrinters").Items.Cast<string>());
            }
            finally
            {
                // Removed in finally so that later tests and runs do not see the queue.
                Desktop.Run("lpadmin", "-x Added");
            }
        }

        [Fact]
        public void SetPrinters_AreShownSavedAndSelectedAgainAfterRestart()
        {
            PrinterSelect window = Desktop.Window;
            // printers other than the ones saved before
            string application = window.ApplicationPrinter == "Invoices" ? "Office" : "Invoices";
            string specialty = window.SpecialtyPrinter == "Labels" ? "Office" : "Labels";
            Desktop.Pick(window, "ApplicationPrinters", application, "btnSetApplicationPrinter");
            Desktop.Pick(window, "SpecialtyPrinters", specialty, "btnSetSpecialtyPrinter");
            // The text boxes should show the printer just set, without a restart.
            Assert.Equal(application, Desktop.Control<TextBox>(window, "textApplicationPrinter").Text);
            Assert.Equal(specialty, Desktop.Control<TextBox>(window, "textSpecialtyPrinter").Text);

            // Rereads the stored settings, so the new window sees only what the set buttons saved
            // and not values still held in memory.
            Properties.Settings.Default.Reload();
            // A second window stands for a restart, and disposing it closes it.
            using (PrinterSelect restarted = Desktop.Open())
            {
                Assert.Equal(application, Desktop.Control<ComboBox>(restarted, "ApplicationPrinters").SelectedItem);
                Assert.Equal(specialty, Desktop.Control<ComboBox>(restarted, "SpecialtyPrinters").SelectedItem);
                Assert.Equal(application, Desktop.Control<TextBox>(restarted, "textApplicationPrinter").Text);
                Assert.Equal(specialty, Desktop.Control<TextBox>(restarted, "textSpecialtyPrinter").Text);
            }

            // a saved printer that is not installed at a start stays saved
            Properties.Settings.Default.SpecialtyPrinter = "Removed";
            // Removed is not an installed queue, so the window opened next must leave this saved
            // value alone.
            Properties.Settings.Default.Save();
            using (Desktop.Open())
            {
                // Rereads after the window has started, so the check sees what is stored and not
                // the value set above in memory.
                Properties.Settings.Default.Reload();
                Assert.Equal("Removed", Properties.Settings.Default.SpecialtyPrinter);
            }
        }
    }
}
