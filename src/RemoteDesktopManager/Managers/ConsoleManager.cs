using System;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Handles the command line a launch gives to the running instance.
    /// </summary>
    public static class ConsoleManager
    {
        /// <summary>
        /// Null when there is nothing to do, 0 when every argument was handled, 1 when one is not
        /// known (it is logged).
        /// </summary>
        public static int? ProcessArguments(string[] args)
        {
            if (args == null || args.Length == 0)
                return null;

            var result = 0;
            foreach (var argument in args)
            {
                // The restart code relaunches the program with /Restarting.
                if (string.Equals(argument, "/Restarting", StringComparison.OrdinalIgnoreCase))
                {
                    LogManager.LogInfo("Started again by a restart.");
                    continue;
                }

                LogManager.LogInfo("Unknown command line argument: " + argument);
                result = 1;
            }

            return result;
        }
    }
}
