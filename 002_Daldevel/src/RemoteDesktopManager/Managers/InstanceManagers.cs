using System;
using Daldevel.RemoteDesktopManager.Services;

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

    public static class AutoOpenManager
    {
        /// <summary>
        /// Opens what a launch waits for: the engine's data source, when it is closed.
        /// </summary>
        public static void Process(ConnectionEngine engine)
        {
            if (engine?.DataSource != null && !engine.DataSource.IsLogged)
                engine.DataSource.Login();
        }
    }

    public static class InstanceManager
    {
        /// <summary>
        /// Brings the main window back from the task bar and in front of the others.
        /// </summary>
        public static void BringToFront()
        {
            var window = GtkUIService.MainWindow;
            if (window == null)
                return;

            window.Deiconify();
            window.Present();
        }
    }
}
