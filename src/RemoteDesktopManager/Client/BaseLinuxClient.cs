using System;
using System.IO;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;

namespace Client
{
    /// <summary>
    /// The program's client: registers the services, prepares the folders, loads the options, and
    /// ends the program when it is asked to shut down.
    /// </summary>
    public abstract class BaseLinuxClient
    {
        public abstract ApplicationDescriptor ApplicationDescriptor { get; }

        /// <summary>
        /// True when no option file existed before this start.
        /// </summary>
        public bool FirstLaunch { get; private set; }

        /// <summary>
        /// False when the program cannot run: the services did not register or the options could
        /// not be prepared.
        /// </summary>
        public bool Initialize()
        {
            try
            {
                ApplicationManager.Descriptor = ApplicationDescriptor;
                ApplicationManager.EnsureApplicationCurrentDirectory();

                OnRegisterServices();
                if (!global::Services.Managers.LibraryManager.ServicesReady)
                    return false;

                FirstLaunch = !File.Exists(FileManager.CurrentOptionFileName);
                Directory.CreateDirectory(FileManager.TempDirectory);

                OptionManager.LoadOptions();
                LocalEncryptionManager.Key = OptionManager.OptionEncryption.LocalKeyStored;
                OptionManager.LoadSensitiveOptions();
                return true;
            }
            catch (Exception ex)
            {
                LogManager.LogError(ex);
                return false;
            }
        }

        /// <summary>
        /// Ends the program; the client saves what it must first.
        /// </summary>
        public virtual void Dispose()
        {
            Environment.Exit(0);
        }

        /// <summary>
        /// Registers the client itself once the services are there: a shutdown request ends the
        /// program through Dispose.
        /// </summary>
        protected virtual void OnRegisterServices()
        {
            Daldevel.RemoteDesktopManager.Services.Application.ShuttingDown += (_, _) => Dispose();
        }

        /// <summary>
        /// Stops the local listener that browser extensions talk to. This build does not hold the
        /// browser extension support, so no listener is ever started and there is nothing to stop.
        /// </summary>
        protected void StopHttpBrowserLinker()
        {
        }
    }
}
