using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Managers
{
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
