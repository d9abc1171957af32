/*
 * Singleton Linux client that provides the application descriptor, registers the service
 * initializers before the base services, and on disposal saves state and ends the process.
 */
using Client;
using System;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{   
    public sealed class LinuxClient : BaseLinuxClient
    {
        /// <summary>
        /// The private constructor makes this field the only instance.
        /// </summary>
        public static readonly LinuxClient Instance = new LinuxClient();
        
        private readonly RemoteDesktopManagerDescriptor descriptor = new RemoteDesktopManagerDescriptor();

        private LinuxClient()
        {
            
        }

        public override ApplicationDescriptor ApplicationDescriptor => descriptor;

        public override void Dispose()
        {
            try
            {
                if (OptionManager.Options.ClearQuickConnectOnExit)
                    OptionManager.Options.QuickConnect.Clear();
                
                // Options are not saved while an edition migration is running.
                if (!EditionMigrationManager.Migrating)
                    OptionManager.SaveAllOptions();
                
                StopHttpBrowserLinker();
                ApplicationManager.Dispose();
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
            }
            finally
            {
                // In finally so the process exits with code 0 even when any shutdown step throws;
                // the exception is only logged.
                System.Environment.Exit(0);
            }
        }

        protected override void OnRegisterServices()
        {
            RemoteDesktopManager.Services.ServiceInitializer.Initialize();
            Daldevel.RemoteDesktopManager.ServiceInitializer.Initialize();
            // The flag is raised after both initializers and before the base registration, which
            // therefore runs with services marked ready.
            global::Services.Managers.LibraryManager.ServicesReady = true;

            base.OnRegisterServices();
        }
    }
}
