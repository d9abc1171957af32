using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Works on one opened data source: its settings, its context and its own registry of
    /// descriptors.
    /// </summary>
    public class ConnectionEngine
    {
        public ConnectionEngine(BaseConnectionDataSource dataSource)
        {
            DataSource = dataSource;
            dataSource.Login();
        }

        public BaseConnectionDataSource DataSource { get; }

        public DataSourceSettings DataSourceSettings => DataSource.Settings;

        public EngineContext Context { get; } = new EngineContext();

        public EngineDescriptor Descriptor { get; } = new EngineDescriptor();
    }

    public class EngineContext
    {
        /// <summary>
        /// Whether passwords may be sent as keys or put in variables.
        /// </summary>
        public bool AllowSendKeyPassword { get; set; } = true;
    }

    /// <summary>
    /// The descriptors an engine has taken, by type and sub type (sub types compare without case,
    /// null as empty).
    /// </summary>
    public class EngineDescriptor
    {
        private readonly Dictionary<(SessionToolConnectionType, string), SessionToolConnectionTypeDescriptor> sessionToolConnectionTypes = new();

        public SessionToolConnectionTypeDescriptor FindSessionToolConnectionType(SessionToolConnectionType type, string subType)
        {
            lock (sessionToolConnectionTypes)
            {
                return sessionToolConnectionTypes.GetValueOrDefault((type, Key(subType)));
            }
        }

        public SessionToolConnectionTypeDescriptor AddSessionToolConnectionType(SessionToolConnectionType type, string subType, SessionToolConnectionTypeDescriptor descriptor)
        {
            lock (sessionToolConnectionTypes)
            {
                sessionToolConnectionTypes[(type, Key(subType))] = descriptor;
                return descriptor;
            }
        }

        private static string Key(string subType)
        {
            return (subType ?? string.Empty).ToLowerInvariant();
        }
    }

    public static class EngineCurrencyManager
    {
        private static ConnectionEngine dataSourceEngine;

        /// <summary>
        /// The engine of the default data source; a new one when the default data source changes.
        /// </summary>
        public static ConnectionEngine DataSourceEngine
        {
            get
            {
                var dataSource = DataSourceManager.DefaultDataSource;
                if (dataSource == null)
                    return null;

                if (dataSourceEngine?.DataSource != dataSource)
                    dataSourceEngine = new ConnectionEngine(dataSource);

                return dataSourceEngine;
            }
        }

        /// <summary>
        /// The engine the main window shows: the one of the current data source.
        /// </summary>
        public static ConnectionEngine CurrentUIEngine => DataSourceEngine;

        /// <summary>
        /// Replaces a missing engine with the current one. Returns whether there is an engine;
        /// throws instead when required.
        /// </summary>
        public static bool AssertNotNull(ref ConnectionEngine engine, bool required = false)
        {
            engine ??= CurrentUIEngine;

            if (engine == null && required)
                throw new InvalidOperationException("No data source is open.");

            return engine != null;
        }
    }
}
