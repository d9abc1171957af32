/*
 * Forwards private key resolution and application for a connection to PrivateKeyManager through an
 * IPrivateKeyService instance. Both methods take the same engine, connection, owner and
 * destination arguments and pass them on unchanged. ResolvePrivateKey returns the key the manager
 * produces, while ApplyPrivateKey returns nothing.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services;

public class PrivateKeyService : Daldevel.RemoteDesktopManager.Services.IPrivateKeyService
{
    public string ServiceName
    {
        get
        {
            return "PrivateKeyService";
        }
    }

    /// <summary>
    /// destination defaults to Credential combined with Data through a bitwise OR, a flags value
    /// that covers both destinations unless the caller narrows it.
    /// </summary>
    public void ApplyPrivateKey(Daldevel.RemoteDesktopManager.Managers.ConnectionEngine engine, Daldevel.RemoteDesktopManager.Business.Connection connection, Daldevel.RemoteDesktopManager.Business.Connection owner, Daldevel.RemoteDesktopManager.CredentialRepositoryDestination destination = Daldevel.RemoteDesktopManager.CredentialRepositoryDestination.Credential | Daldevel.RemoteDesktopManager.CredentialRepositoryDestination.Data)
    {
        Daldevel.RemoteDesktopManager.Managers.PrivateKeyManager.ApplyPrivateKey(engine, connection, owner, destination);
    }

    /// <summary>
    /// The default destination is the same as in ApplyPrivateKey, so calls that omit it on both
    /// methods target the same combined value.
    /// </summary>
    public Daldevel.RemoteDesktopManager.Business.DataPrivateKey ResolvePrivateKey(Daldevel.RemoteDesktopManager.Managers.ConnectionEngine engine, Daldevel.RemoteDesktopManager.Business.Connection connection, Daldevel.RemoteDesktopManager.Business.Connection owner, Daldevel.RemoteDesktopManager.CredentialRepositoryDestination destination = Daldevel.RemoteDesktopManager.CredentialRepositoryDestination.Credential | Daldevel.RemoteDesktopManager.CredentialRepositoryDestination.Data)
    {
        return Daldevel.RemoteDesktopManager.Managers.PrivateKeyManager.ResolvePrivateKey(engine, connection, owner, destination);
    }
}
