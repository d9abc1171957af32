using System;
using System.Globalization;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class FormatManager
    {
        /// <summary>
        /// "1.02:03:04" style: days only when there are any, then hours, minutes and seconds.
        /// </summary>
        public static string FormatTimeSpan(TimeSpan timeSpan)
        {
            return timeSpan.Days > 0
                ? timeSpan.ToString(@"d\.hh\:mm\:ss", CultureInfo.InvariantCulture)
                : timeSpan.ToString(@"hh\:mm\:ss", CultureInfo.InvariantCulture);
        }
    }
}
