/*
 * Runs the printer selection form as a single instance, guarded by a named mutex that the static
 * initializer creates and requests ownership of.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using NLog;

namespace WebPrintServer
{
    static class Program
    {
        private static Mutex mutex = new Mutex(true, "5156d646-c9a0-4a88-982b-8887650232af");
        static Logger _logger = LogManager.GetLogger("ApplicationLogger");
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
           _logger.Trace("Starting Application");
            // In a second process the mutex is held elsewhere, so the zero-timeout wait fails at
            // once and only the trace lines are logged.
            if (mutex.WaitOne(TimeSpan.Zero, true))
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new PrinterSelect());
                mutex.ReleaseMutex();
            }
            _logger.Trace("Ending Application");
        }
    }
}
