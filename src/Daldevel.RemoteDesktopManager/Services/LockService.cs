/*
 * Adapts the static LockManager to ILockService so that it can be registered as a service. Each
 * member forwards to LockManager unchanged and keeps no state of its own.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class LockService : ILockService
    {
        public bool IsLocked => LockManager.IsLocked;

        public bool CanLockWithApplicationPassword => LockManager.CanLockWithApplicationPassword;

        public bool EnsureApplicationUnlocked(string password, bool silent)
        {
            return LockManager.EnsureApplicationUnlocked(password, silent);
        }
    }
}
