using System.Globalization;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class LocalizationManager
    {
        /// <summary>
        /// Sets the language of the program's texts; an unknown culture name keeps the current one.
        /// </summary>
        public static string CurrentLanguage
        {
            set
            {
                try
                {
                    if (!string.IsNullOrEmpty(value))
                        CultureInfo.CurrentUICulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo(value);
                }
                catch (CultureNotFoundException ex)
                {
                    LogManager.LogSilentError(ex);
                }
            }
        }
    }
}
