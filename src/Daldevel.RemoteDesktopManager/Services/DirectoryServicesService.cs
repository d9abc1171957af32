/*
 * Puts IDirectoryServicesService in front of the static DirectoryServicesManager, covering
 * directory queries, credential checks and temporary parameter overrides; every member forwards
 * straight to the manager.
 */
using System;
using System.Collections.Generic;
using Daldevel.NetworkManagement.LDAP;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class DirectoryServicesService : IDirectoryServicesService
    {
        public string ServiceName => nameof(DirectoryServicesService);

        /// <summary>
        /// Both accessors go to static manager state, so a value set here is shared by every
        /// instance and by direct callers of the manager.
        /// </summary>
        public DirectoryServicesQueryParameter ClientDirectoryServicesQueryParameters
        {
            get => DirectoryServicesManager.ClientDirectoryServicesQueryParameters;
            set => DirectoryServicesManager.ClientDirectoryServicesQueryParameters = value;
        }

        public bool ValidateCredentials(DirectoryServicesQueryParameter parameters, bool logException = true)
        {
            return DirectoryServicesManager.ValidateCredentials(parameters, logException);
        }

        public (LDAPConnection, List<LDAPEntry>) GetUsersWithConnection(DirectoryServicesQueryParameter parameters)
        {
            return DirectoryServicesManager.GetUsersWithConnection(parameters);
        }

        public IDisposable CreateQueryParametersOverrider(DirectoryServicesQueryParameter parameters)
        {
            // Each call builds a new overrider; the caller owns it and must dispose it.
            return new DirectoryServicesManager.QueryParametersOverrider(parameters);
        }
    }
}
