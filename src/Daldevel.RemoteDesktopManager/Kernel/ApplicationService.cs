/*
 * Static access to the registered IApplicationService; both properties dereference Service, so it
 * must be assigned first.
 */
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    public static class ApplicationService
    {
        public static IApplicationService Service { get; set; }

        public static bool IsInternetConnected => Service.IsInternetConnected;

        public static ApplicationDescriptor Descriptor => Service.Descriptor;
    }
}
