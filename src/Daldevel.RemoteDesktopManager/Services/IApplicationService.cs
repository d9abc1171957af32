/*
 * Contract for network state and the program descriptor, implemented by ApplicationService.
 */
namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IApplicationService
    {
        bool IsInternetConnected { get; }

        ApplicationDescriptor Descriptor { get; }
    }
}
