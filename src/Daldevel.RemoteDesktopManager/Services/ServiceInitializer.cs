namespace Daldevel.RemoteDesktopManager.Services
{
    public static class ServiceInitializer
    {
        /// <summary>
        /// Registers the services this library implements.
        /// </summary>
        public static void Initialize()
        {
            Kernel.LockService.Service = new LockService();
            Kernel.ApplicationService.Service = new ApplicationService();
        }
    }
}
