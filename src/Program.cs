/*
 * Runs one export-then-download cycle when it gets the single argument START-AS400EXPORTER in any
 * letter case. It exits early if another process with the same executable name is running, and it
 * can hide its console. It connects to the host and runs ExportEdis on a background thread,
 * waiting up to the configured time limit. If the export is still running at the limit, the
 * process exits; otherwise it sleeps and then runs the email scrubber.
 */
using System;
using System.Diagnostics;
using Common;
using Common.Helpers;
using Common.Resources;
using Common.Configurations;
using System.IO;
using System.Reflection;
using AS400Exporter.EmailService;
using AS400Exporter.Connector;
using System.Runtime.InteropServices;
using System.Threading;

namespace AS400Exporter
{
    class Program
    {
        [DllImport("kernel32.dll")]
        private static extern IntPtr GetConsoleWindow();

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        private static AS400ExporterSettings AS400Config { get { return ConfigurationManager.GetAS400ExporterSettings(); } }

        static void Main(string[] args)
        {
            //VERIFY ONLY 1 PROCESS IS RUNNING
            Process[] ProcessArray = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location));
            // The process list includes this process, so a count above 1 means another copy is
            // running.
            if (ProcessArray.Length > 1)
            {
                Console.WriteLine("Another Instance Of This Program Is Already Running.");
                Thread.Sleep(5000);
                Environment.Exit(0);
            }

            //HIDE MAIN APPLICATION WINDOW
            int SW_HIDE = 0;
            if (AS400Config.HideConsole)
            {
                // A show command of 0 hides the window whose handle GetConsoleWindow returns.
                ShowWindow(GetConsoleWindow(), SW_HIDE);
            }

            //VALIDATE ACCEPTED MESSAGES
            if (args.Length != 1)
            {
                // Any other argument count exits without logging. A single unrecognised argument
                // falls through and ends without doing any work.
                Environment.Exit(0);
            }

            if (args[0].ToUpper() == "START-AS400EXPORTER")//START EDIS FROM AS400
            {
                LoggingHelper.LogMessage(LogResource.SystemStarted);

                //CONNECT TO AS400
                AS400Connector AS400Connection = new AS400Connector();
                if (AS400Connection.Connect())
                {
                    //TIMER FOR THE EXPORT (AFTER THE TIME LIMIT SHUT DOWN, OTHERWISE CONTINUE WITH EMAIL)
                    Stopwatch ConnectionTimer = new Stopwatch();

                    //EXPORT PROCESS
                    Thread thread = new Thread(AS400Connection.ExportEdis);
                    // As a background thread it does not keep the process alive once the main
                    // thread finishes.
                    thread.IsBackground = true;
                    thread.Start();

                    //START TIMER
                    ConnectionTimer.Start();

                    //WAIT UNTIL THE EXPORT FINISHES OR THE TIME LIMIT IS REACHED
                    while (ConnectionTimer.ElapsedMilliseconds < AS400Config.AS400ExportTimeLimit)
                    {
                        // The loop checks without sleeping and stops as soon as the export thread
                        // has ended; the time limit is in milliseconds.
                        if (!thread.IsAlive)
                        {
                            break;
                        }
                    }

                    if (thread.IsAlive)
                    {
                        // The limit is divided by 1000 to log seconds, so a limit of 300000 is
                        // logged as 300.
                        LoggingHelper.LogMessage(LogResource.AS400TimeExpired, (AS400Config.AS400ExportTimeLimit / 1000));
                        LoggingHelper.LogMessage(LogResource.SystemStopped);
                        Environment.Exit(0);
                    }
                    else
                    {
                        // The interval goes to Thread.Sleep, so it is in milliseconds.
                        Thread.Sleep(AS400Config.EmailSleepInterval);

                        //SCRUB EMAIL FOR AS400 EXPORTER
                        EmailScrubber EdiScrubber = new EmailScrubber();
                        EdiScrubber.ScrubEmails();
                    }
                }

                // Also reached when Connect returns false, skipping both the export and the email
                // scrub.
                LoggingHelper.LogMessage(LogResource.SystemStopped);
                Environment.Exit(0);
            }
        }
    }
}
