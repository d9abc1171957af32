using System;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class SessionToolManager
    {
        /// <summary>
        /// The visibility a session tool type has unless the options say otherwise; id is the type
        /// id of SessionToolTypeManager.GetTypeID.
        /// </summary>
        public static MacroScriptToolVisibility GetDefaultVisibility(string id)
        {
            var descriptor = SessionToolTypeManager.Descriptors.FirstOrDefault(d => string.Equals(SessionToolTypeManager.GetTypeID(d.ConnectionType, d.SubType), id, StringComparison.OrdinalIgnoreCase));
            return descriptor?.DefaultVisibility ?? MacroScriptToolVisibility.All;
        }
    }
}
