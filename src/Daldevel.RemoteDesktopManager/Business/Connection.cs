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
}
