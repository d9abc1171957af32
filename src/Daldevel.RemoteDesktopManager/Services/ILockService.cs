/*
 * Contract for the application password lock, implemented by LockService over LockManager.
 */
namespace Daldevel.RemoteDesktopManager.Services
{
    public interface ILockService
    {
        bool IsLocked { get; }

        bool CanLockWithApplicationPassword { get; }

        bool EnsureApplicationUnlocked(string password, bool silent);
    }
}
