/*
 * Exposes PingManager's reachability checks, host-name and IP helpers and wake-up call through an
 * IPingService instance. The three status properties read PingManager's static values each time
 * they are accessed, so they report whatever the manager holds at that moment. The methods forward
 * to PingManager unchanged, except ResolveHostIP, which turns the resolved address into text.
 */
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services;

public class PingService : Daldevel.RemoteDesktopManager.Services.IPingService
{
    /// <summary>
    /// This value is read again on every get, and nothing is cached in this class.
    /// </summary>
    public bool CheckForServerAvailability
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.PingManager.CheckForServerAvailability;
        }
    }

    public bool HasActiveInternetConnection
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.PingManager.HasActiveInternetConnection;
        }
    }

    public string LocalIP
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.PingManager.LocalIP;
        }
    }

    public string ServiceName
    {
        get
        {
            return "PingService";
        }
    }

    public bool CanCheckIsOnline(Daldevel.RemoteDesktopManager.Business.Connection connection)
    {
        return Daldevel.RemoteDesktopManager.Managers.PingManager.CanCheckIsOnline(connection);
    }

    /// <summary>
    /// showErrorMessage is handed to PingManager, which decides what happens on a failed lookup.
    /// </summary>
    public string GetHostName(string host, bool showErrorMessage)
    {
        return Daldevel.RemoteDesktopManager.Managers.PingManager.GetHostName(host, showErrorMessage);
    }

    public Daldevel.RemoteDesktopManager.ConnectionIsAvailable GetIsOnlineResult(Daldevel.RemoteDesktopManager.Managers.ConnectionEngine engine, Daldevel.RemoteDesktopManager.Business.Connection connection)
    {
        return Daldevel.RemoteDesktopManager.Managers.PingManager.GetIsOnlineResult(engine, connection);
    }

    public bool IsOnline(Daldevel.RemoteDesktopManager.Business.IsOnlineParameter parameters)
    {
        return Daldevel.RemoteDesktopManager.Managers.PingManager.IsOnline(parameters);
    }

    public string IsOnlineAlternateHostList(Daldevel.RemoteDesktopManager.Managers.ConnectionEngine engine, Daldevel.RemoteDesktopManager.Business.Connection connection, System.Collections.Generic.IEnumerable<string> alternateHostList, Daldevel.RemoteDesktopManager.PingConnectionMethod method)
    {
        return Daldevel.RemoteDesktopManager.Managers.PingManager.IsOnlineAlternateHostList(engine, connection, alternateHostList, method);
    }

    public bool IsUrlOnline(string url)
    {
        return Daldevel.RemoteDesktopManager.Managers.PingManager.IsUrlOnline(url);
    }

    public bool IsValidIP(string fromIp)
    {
        return Daldevel.RemoteDesktopManager.Managers.PingManager.IsValidIP(fromIp);
    }

    public string ResolveHostIP(string host)
    {
        // The second argument is always true for calls made from this service.
        var address = Daldevel.RemoteDesktopManager.Managers.PingManager.ResolveHostIP(host, true);
        // When PingManager returns no address, the caller gets an empty string instead of null.
        // For example, a host with no resolved address yields "", and a resolved host yields the
        // address text.
        if (address == null)
        {
            return string.Empty;
        }
        // The text is whatever the returned address object's ToString produces.
        return address.ToString();
    }

    public bool WakeUp(Daldevel.RemoteDesktopManager.Business.Connection connection)
    {
        return Daldevel.RemoteDesktopManager.Managers.PingManager.WakeUp(connection);
    }
}
