/*
 * Starts the Flow desktop app: it reads the command line, handles an uninstall request by ending
 * other Flow processes, and can open the SmartAudio GUI. It stops if another instance already runs
 * in this session, unless this is an error relaunch. Otherwise it sets locale, working directory
 * and configuration, then runs the main form; any exception is logged and ends the app with a
 * message.
 */
using Flow.Core;
using Flow.Core.Utilities;
using SmartAudio.Localization;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Flow
{
    /// <summary>
    /// Flow entry point defined here.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                #region Command line checks
                // The CommandLine flags below are read only after this constructor has run with
                // args.
                new CommandLine(args);
                if (CommandLine.UninstallInProgress)
                {
                    // Uninstall ends every other process named Flow in every user session, then
                    // exits without showing any window.
                    foreach (Process p in Process.GetProcessesByName("Flow").Where(c => c.Id != Process.GetCurrentProcess().Id))
                    {
                        p.Kill();
                    }
                    return;
                }

                if (CommandLine.LaunchSaOnStartup)
                    FormMain.OpenSmartAudioGui();
                #endregion
                #region Flow already open check
                Process[] flowProcesses = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location));
                int curSessId = Process.GetCurrentProcess().SessionId;
                // The list includes this process, so a count above one means another instance is
                // open; one other instance here gives a count of 2, while instances in other
                // sessions are ignored.
                CommandLine.FlowAlreadyOpen = flowProcesses.Where(c => c.SessionId == curSessId).Count() > 1;

                // An error relaunch continues even when another instance is running.
                if (CommandLine.FlowAlreadyOpen && !CommandLine.ErrorRelaunch)
                {
                    return;
                }
                #endregion
                new SetLocalization().SetLocale(Application.CurrentCulture.Name);

                // Relative paths used after this point resolve against the executable's folder,
                // not the folder the app was launched from.
                Directory.SetCurrentDirectory(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));

                Directory.CreateDirectory(Options.flowDirectory);
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                SmartAudioConfiguration.CreateConfiguration();
                Options.SetUpForOutputProcessing();
                Application.Run(new FormMain());
            }
            catch (Exception ex)
            {
                FlowLog.Log("EntryPoint:Main()", Severity.ERROR, new StackTrace().ToString());
                // The entry above records the stack at this catch point, and this one records the
                // exception itself.
                FlowLog.Log("EntryPoint:Main()", Severity.ERROR, ex);
                MessageBox.Show("Error occured, Flow will now shutdown.", "Flow");
                FlowLog.SaveOnExit();
                Application.Exit();
            }
        }
    }
}
