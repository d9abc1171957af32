using System.Linq;
using System.Net.NetworkInformation;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class ApplicationService : IApplicationService
    {
        /// <summary>
        /// True when a network interface other than the loopback is up.
        /// </summary>
        public bool IsInternetConnected => NetworkInterface.GetIsNetworkAvailable() &&
                                           NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);

        public ApplicationDescriptor Descriptor => ApplicationManager.Descriptor;
    }
}
