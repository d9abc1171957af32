/*
 * Exposes PortManager's port-in-use test and random port picker through an IPortService instance,
 * passing every argument unchanged and holding no state.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services;

public class PortService : Daldevel.RemoteDesktopManager.Services.IPortService
{
    public string ServiceName
    {
        get
        {
            return "PortService";
        }
    }

    public bool IsPortInUse(int port)
    {
        return Daldevel.RemoteDesktopManager.Managers.PortManager.IsPortInUse(port);
    }

    /// <summary>
    /// With the defaults, a port is chosen between 10000 and 65535, well-known, registered and
    /// session ports are excluded, there are no custom exclusions (null), and no in-use check is
    /// made. All values are forwarded to PortManager as given.
    /// </summary>
    public int RandomPort(Daldevel.RemoteDesktopManager.Managers.ConnectionEngine engine, int fromValue = 10000, int toValue = 65535, bool excludeWellKnownPorts = true, bool excludeRegisteredPorts = true, bool excludeSessionsPorts = true, int[] excludedCustomPorts = null, bool checkPortInUse = false)
    {
        return Daldevel.RemoteDesktopManager.Managers.PortManager.RandomPort(engine, fromValue, toValue, excludeWellKnownPorts, excludeRegisteredPorts, excludeSessionsPorts, excludedCustomPorts, checkPortInUse);
    }
}
