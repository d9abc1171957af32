using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class DataSourceManager
    {
        public static IEnumerable<BaseConnectionDataSource> DataSources => OptionManager.OptionSensitive.DataSources;

        public static BaseConnectionDataSource DefaultDataSource => DataSources.FirstOrDefault(ds => ds.IsDefault) ?? DataSources.FirstOrDefault();

        /// <summary>
        /// Brings the data sources of an older version up to date together: two data sources with
        /// the same id keep one.
        /// </summary>
        public static void MigrateDataSources(BaseConnectionDataSource[] dataSources)
        {
            var seen = new HashSet<Guid>();
            foreach (var dataSource in dataSources.Where(ds => ds.ID != Guid.Empty))
            {
                if (!seen.Add(dataSource.ID))
                    dataSource.ID = Guid.NewGuid();
            }
        }
    }

    public static class ConnectionManager
    {
        public static DataSourceSettings DataSourceSettings => EngineCurrencyManager.DataSourceEngine?.DataSourceSettings ?? new DataSourceSettings();

        public static BaseConnectionDataSource DataSource => EngineCurrencyManager.DataSourceEngine?.DataSource;

        public static string ExtractUserName(ConnectionEngine engine, Connection connection, bool resolveVariables)
        {
            return Resolve(engine, connection, connection?.UserName, resolveVariables);
        }

        public static string ExtractDomain(ConnectionEngine engine, Connection connection, bool resolveVariables)
        {
            return Resolve(engine, connection, connection?.Domain, resolveVariables);
        }

        /// <summary>
        /// With CredentialResolveMode.Original, the password the entry itself holds.
        /// </summary>
        public static string ExtractPassword(ConnectionEngine engine, Connection connection, CredentialResolveMode mode, bool resolveVariables)
        {
            return Resolve(engine, connection, connection?.Password, resolveVariables);
        }

        private static string Resolve(ConnectionEngine engine, Connection connection, string value, bool resolveVariables)
        {
            value = value.NullToEmpty();
            return resolveVariables ? VariableManager.ReplaceVariables(engine, value, connection) : value;
        }
    }

    public static class ConnectionTypeManager
    {
        // No module of this build registers entry types.
        public static IConnectionTypeDescriptor[] Descriptors => Array.Empty<IConnectionTypeDescriptor>();
    }

    public static class CredentialTypeManager
    {
        // No module of this build registers credential types.
        public static IConnectionTypeDescriptor[] Descriptors => Array.Empty<IConnectionTypeDescriptor>();
    }
}
