/*
 * Static access to the registered lock service; every member forwards to Service without a null
 * check, so Service must be assigned before any call.
 */
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    public static class LockService
    {
        public static ILockService Service { get; set; }

        public static bool IsLocked => Service.IsLocked;

        public static bool CanLockWithApplicationPassword => Service.CanLockWithApplicationPassword;

        public static bool EnsureApplicationUnlocked(string password, bool silent)
        {
            return Service.EnsureApplicationUnlocked(password, silent);
        }
    }
}
