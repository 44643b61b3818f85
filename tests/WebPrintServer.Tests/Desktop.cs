using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// One thread for all tests: the windows and the printers' default are shared.
[assembly: CollectionBehavior(DisableTestParallelization = true, MaxParallelThreads = 1)]

namespace WebPrintServer.Tests
{
    /// <summary>
    /// The window and the printers as a user sees them.
    /// </summary>
    static class Desktop
    {
        /// <summary>
        /// Throws on type initialisation if the Port setting is missing or not a number, which
        /// fails every test that touches Desktop.
        /// </summary>
        public static readonly int Port = int.Parse(ConfigurationManager.AppSettings["Port"]);

        /// <summary>The first window of the test process: its server listens on Port.</summary>
        public static readonly PrinterSelect Window = Open();

        public static PrinterSelect Open()
        {
            var window = new PrinterSelect();
            window.Show();
            // Handles pending window messages so the shown window has settled before a test reads
            // its controls.
            Application.DoEvents();
            return window;
        }

        public static T Control<T>(Form window, string name) where T : Control
        {
            // The string indexer searches only direct children and gives null for an unknown name,
            // so a wrong name surfaces later as a NullReferenceException.
            return (T)window.Controls[name];
        }

        public static void Pick(Form window, string list, string printer, string button)
        {
            Control<ComboBox>(window, list).SelectedItem = printer;
            Control<Button>(window, button).PerformClick();
        }

        public static string Run(string file, string arguments)
        {
            var startInfo = new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process process = Process.Start(startInfo))
            {
                // Reads stdout to the end before waiting, because waiting first can block once the
                // child fills the pipe.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        public static string[] Jobs(string queue, string which = "completed")
        {
            // Keeps the first word of each line, the CUPS job id: "Labels-12 user 1024 …" gives
            // "Labels-12". An empty queue lists every queue.
            return Run("lpstat", "-W " + which + " -o " + queue).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(line => line.Split(' ')[0]).ToArray();
        }

        /// <summary>Waits for the jobs that the queue completes after <paramref name="before"/> and reads back their PDFs.</summary>
        public static string PrintedText(string queue, string[] before, int count)
        {
            string[] done = new string[0];
            // Polls at most 120 times, 500 ms apart (about 60 s), and stops as soon as count new
            // jobs have completed.
            for (int i = 0; i < 120 && done.Length < count; i++)
            {
                Thread.Sleep(500);
                done = Jobs(queue).Except(before).ToArray();
            }
            Assert.Equal(count, done.Length);
            string pdfs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            // Job id "Labels-12" gives the pattern "job_12-*.pdf". Single throws unless exactly
            // one PDF matches. The "-" argument makes pdftotext write to stdout.
            return string.Concat(done.Select(job => Run("pdftotext", "\"" + Directory.GetFiles(pdfs, "job_" + job.Split('-').Last() + "-*.pdf").Single() + "\" -")));
        }
    }
}
