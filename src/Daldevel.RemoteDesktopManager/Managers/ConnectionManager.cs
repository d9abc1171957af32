/*
 * Reads the current engine's data source and an entry's credentials. Each Extract method reads one
 * field of the entry (null when the entry is null), passes it through NullToEmpty and, when
 * resolveVariables is set, through VariableManager.ReplaceVariables with the engine and the entry.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ConnectionManager
    {
        /// <summary>
        /// Without a current engine, each read returns a new default DataSourceSettings, so changes
        /// made to it are kept nowhere.
        /// </summary>
        public static DataSourceSettings DataSourceSettings => EngineCurrencyManager.DataSourceEngine?.DataSourceSettings ?? new DataSourceSettings();

        /// <summary>
        /// Null when no engine is current.
        /// </summary>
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
            // The mode is not consulted here; the entry's own Password field is used in every
            // case.
            return Resolve(engine, connection, connection?.Password, resolveVariables);
        }

        private static string Resolve(ConnectionEngine engine, Connection connection, string value, bool resolveVariables)
        {
            value = value.NullToEmpty();
            return resolveVariables ? VariableManager.ReplaceVariables(engine, value, connection) : value;
        }
    }
}
