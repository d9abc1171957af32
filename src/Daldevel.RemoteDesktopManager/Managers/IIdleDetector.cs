using System;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Calls back once the user has given no input for the timeout.
    /// </summary>
    internal interface IIdleDetector
    {
        void Start(ulong timeoutMs, Action onIdle);

        void Stop();
    }
}
