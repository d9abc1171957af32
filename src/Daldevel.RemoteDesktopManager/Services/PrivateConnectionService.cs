/*
 * Fronts PrivateConnectionManager's search, refresh and selection calls for private connections
 * through an IPrivateConnectionService instance. IsSupported is the only member that does not call
 * the manager; it reads a flag from the engine's context instead.
 */
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services;

public class PrivateConnectionService : Daldevel.RemoteDesktopManager.Services.IPrivateConnectionService
{
    public string ServiceName
    {
        get
        {
            // The literal does not match the class name, so any code that matches on this name
            // must use exactly this string.
            return "PersonalConnectionService";
        }
    }

    public Daldevel.RemoteDesktopManager.Business.PrivateSearchStringResult FindConnectionIDByName(Daldevel.RemoteDesktopManager.Managers.ConnectionEngine engine, Daldevel.RemoteDesktopManager.Business.PrivateVaultSearchParameter parameters)
    {
        return Daldevel.RemoteDesktopManager.Managers.PrivateConnectionManager.FindConnectionIDByName(engine, parameters);
    }

    public bool IsSupported(Daldevel.RemoteDesktopManager.Managers.ConnectionEngine engine)
    {
        // The engine and its Context are dereferenced directly, so a null engine throws
        // NullReferenceException here. The answer is the context's IsUserVaultSupported flag.
        return engine.Context.IsUserVaultSupported;
    }

    public void Refresh(Daldevel.RemoteDesktopManager.Managers.ConnectionEngine engine)
    {
        Daldevel.RemoteDesktopManager.Managers.PrivateConnectionManager.Refresh(engine);
    }

    public string SelectConnectionFromList(Daldevel.RemoteDesktopManager.Managers.ConnectionEngine engine, List<string> connectionIDs)
    {
        // Both extra flags are always false, so callers going through this service cannot set
        // them.
        return Daldevel.RemoteDesktopManager.Managers.PrivateConnectionManager.SelectConnectionFromList(engine, connectionIDs, false, false);
    }
}
