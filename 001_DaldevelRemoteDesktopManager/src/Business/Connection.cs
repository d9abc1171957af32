using System;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// An entry: a session, or a session tool (ConnectionType.Tool) whose settings are in Tools.
    /// </summary>
    [Serializable]
    public class Connection
    {
        public Guid ID { get; set; } = Guid.NewGuid();

        public string Name { get; set; }

        public ConnectionType ConnectionType { get; set; }

        public string ConnectionSubType { get; set; }

        public string Host { get; set; }

        public string UserName { get; set; }

        public string Domain { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// Whether $PASSWORD$ may be replaced by this entry's password.
        /// </summary>
        public bool AllowPasswordVariable { get; set; }

        public bool IsShortcutMacro { get; set; }

        public bool IsSubConnection { get; set; }

        public bool LocalTemplate { get; set; }

        public ToolConnection Tools { get; set; } = new ToolConnection();

        /// <summary>
        /// Data of this run only, never saved.
        /// </summary>
        [XmlIgnore]
        public TempConnectionData TempConnectionData { get; set; } = new TempConnectionData();
    }

    /// <summary>
    /// The settings of a session tool: its type, the script or command it runs, and the
    /// credentials it runs with.
    /// </summary>
    [Serializable]
    public class ToolConnection
    {
        public SessionToolConnectionType ConnectionType { get; set; }

        public string ConnectionSubType { get; set; }

        public string Script { get; set; }

        public string UserName { get; set; }

        public string Domain { get; set; }

        public string Password { get; set; }
    }

    public class TempConnectionData
    {
        /// <summary>
        /// The parent of an entry that still hangs under it the old way.
        /// </summary>
        public object ParentLegacy { get; set; }
    }

    /// <summary>
    /// Keeps the data of an entry that its XML form leaves out, to put back on a copy made from
    /// that form.
    /// </summary>
    public class ConnectionSubData
    {
        private readonly TempConnectionData tempConnectionData;

        public ConnectionSubData(Connection connection)
        {
            tempConnectionData = connection.TempConnectionData;
        }

        public void Restore(Connection connection)
        {
            connection.TempConnectionData = tempConnectionData;
        }
    }

    public static class BusinessHelper
    {
        /// <summary>
        /// The value of propertyName on source, or on its containerName property when one is
        /// given; null when either is missing.
        /// </summary>
        public static object GetProperty(object source, string containerName, string propertyName)
        {
            if (!string.IsNullOrEmpty(containerName))
                source = source?.GetType().GetProperty(containerName)?.GetValue(source);

            return source?.GetType().GetProperty(propertyName)?.GetValue(source);
        }

        /// <summary>
        /// "host" and 8080 give "host:8080"; a host that already names a port, or no port, is kept.
        /// </summary>
        public static string AddPortToHost(string host, int port)
        {
            if (string.IsNullOrEmpty(host) || port <= 0)
                return host;

            if (System.Text.RegularExpressions.Regex.IsMatch(host, @"(^|[^:]):\d+/?$"))
                return host;

            return host + ":" + port;
        }
    }
}

namespace Daldevel.RemoteDesktopManager.Business.Migrate
{
    public static class MigrateSubConnectionsAction
    {
        /// <summary>
        /// The migrated copy of a template, or null when it has nothing to migrate. Templates of
        /// this version hold no sub connections of the old kind, so none has.
        /// </summary>
        public static Connection MigrateTemplate(object engine, Connection template)
        {
            return null;
        }
    }
}
