namespace Daldevel.RemoteDesktopManager
{
    public static class ServiceInitializer
    {
        /// <summary>
        /// Registers the services this program implements with GTK and Avalonia.
        /// </summary>
        public static void Initialize()
        {
            Kernel.UIService.Service = new Services.GtkUIService();
        }
    }
}
