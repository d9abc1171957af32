using System;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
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
