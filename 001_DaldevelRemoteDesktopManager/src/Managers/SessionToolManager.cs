using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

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

    public static class SupportManager
    {
        /// <summary>
        /// A session tool type is supported unless the policy turns it off.
        /// </summary>
        public static bool IsSupported(SessionToolConnectionTypeDescriptor descriptor)
        {
            var typeId = SessionToolTypeManager.GetTypeID(descriptor.ConnectionType, descriptor.SubType);
            return !(PolicyManager.Policy.DisabledSessionToolTypes ?? Array.Empty<string>()).Contains(typeId, StringComparer.OrdinalIgnoreCase);
        }
    }
}
