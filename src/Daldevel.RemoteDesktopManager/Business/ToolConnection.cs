using System;

namespace Daldevel.RemoteDesktopManager.Business
{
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
}
