/*
 * Sets static flags from the process arguments; each construction overwrites the three switches it
 * reads.
 */
using System;
using System.Linq;

namespace Flow
{
    /// <summary>
    /// Reads Flow's command line switches (case-insensitive) into static flags.
    /// </summary>
    public class CommandLine
    {
        public static bool UninstallInProgress;
        public static bool LaunchSaOnStartup;
        public static bool ErrorRelaunch;
        public static bool FlowAlreadyOpen;

        public CommandLine(string[] args)
        {
            UninstallInProgress = Has(args, "/uninstall");
            LaunchSaOnStartup = Has(args, "/launchsa");
            ErrorRelaunch = Has(args, "/errorrelaunch");
        }

        static bool Has(string[] args, string flag)
        {
            // Whole-argument match ignoring case, so "/LaunchSA" counts but "/launchsa:1" does
            // not; a null args array throws.
            return args.Any(arg => string.Equals(arg, flag, StringComparison.OrdinalIgnoreCase));
        }
    }
}
