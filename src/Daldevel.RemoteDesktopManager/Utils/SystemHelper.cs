using System;

namespace Daldevel.Utils
{
    public static class SystemHelper
    {
        /// <summary>
        /// The desktop of the session, such as "GNOME" or "KDE", from the session's environment;
        /// empty when none is set.
        /// </summary>
        public static string DesktopEnvironment =>
            Environment.GetEnvironmentVariable("XDG_CURRENT_DESKTOP")
            ?? Environment.GetEnvironmentVariable("XDG_SESSION_DESKTOP")
            ?? Environment.GetEnvironmentVariable("DESKTOP_SESSION")
            ?? string.Empty;
    }
}
