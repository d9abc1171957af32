/*
 * Wraps PMProManager's static account-name, password and token lookups in an IPMProService
 * instance. Each member passes its arguments straight through and returns the manager's result,
 * and the class holds no state.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services;

public class PMProService : Daldevel.RemoteDesktopManager.Services.IPMProService
{
    public string ServiceName
    {
        get
        {
            return "PMProService";
        }
    }

    public string GetAccountName(Daldevel.RemoteDesktopManager.Business.CredentialsConnection connection)
    {
        return Daldevel.RemoteDesktopManager.Managers.PMProManager.GetAccountName(connection);
    }

    public Daldevel.RemoteDesktopManager.Business.PMProToken[] GetAllLocalTokens(Daldevel.RemoteDesktopManager.Managers.ConnectionEngine engine)
    {
        return Daldevel.RemoteDesktopManager.Managers.PMProManager.GetAllLocalTokens(engine);
    }

    public string GetPassword(Daldevel.RemoteDesktopManager.Business.CredentialsConnection connection)
    {
        return Daldevel.RemoteDesktopManager.Managers.PMProManager.GetPassword(connection);
    }

    /// <summary>
    /// The engine is passed along with the stored token, so the token is resolved against that
    /// engine. The returned string comes back from PMProManager unchanged.
    /// </summary>
    public string ResolveLocalToken(Daldevel.RemoteDesktopManager.Managers.ConnectionEngine engine, string storedToken)
    {
        return Daldevel.RemoteDesktopManager.Managers.PMProManager.ResolveLocalToken(engine, storedToken);
    }
}
