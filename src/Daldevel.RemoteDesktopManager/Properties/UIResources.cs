/*
 * Fixed English labels for the user interface, each returned as a string literal; some need format
 * arguments before they are shown.
 */
namespace Daldevel.RemoteDesktopManager.Properties
{
    /// <summary>
    /// Texts of the user interface.
    /// </summary>
    public static class UIResources
    {
        public static string lblApplicationPassword => "Application password";

        /// <summary>
        /// Needs one format argument for {0}.
        /// </summary>
        public static string lblCopyrightX => "Copyright © {0} Daldevel Inc.";

        public static string lblMB => "MB";

        /// <summary>
        /// Needs two format arguments, a value for {0} and its unit for {1}.
        /// </summary>
        public static string lblMemoryUsageValue => "Memory usage: {0} {1}";

        public static string lblRunningSinceValue => "Running since: {0}";

        public static string lblUnlock => "Unlock";
    }
}
