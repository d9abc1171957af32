using System;
using System.Linq;
using System.Net.NetworkInformation;
using Daldevel.RemoteDesktopManager.Managers;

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

    public class LockService : ILockService
    {
        public bool IsLocked => LockManager.IsLocked;

        public bool CanLockWithApplicationPassword => LockManager.CanLockWithApplicationPassword;

        public bool EnsureApplicationUnlocked(string password, bool silent)
        {
            return LockManager.EnsureApplicationUnlocked(password, silent);
        }
    }

    public class ApplicationService : IApplicationService
    {
        /// <summary>
        /// True when a network interface other than the loopback is up.
        /// </summary>
        public bool IsInternetConnected => NetworkInterface.GetIsNetworkAvailable() &&
                                           NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);

        public ApplicationDescriptor Descriptor => ApplicationManager.Descriptor;
    }

    public static class Application
    {
        /// <summary>
        /// Raised by Shutdown; the client ends the program from it.
        /// </summary>
        public static event EventHandler ShuttingDown;

        public static void Shutdown()
        {
            ApplicationManager.IsExiting = true;
            ShuttingDown?.Invoke(null, EventArgs.Empty);
        }
    }
}
