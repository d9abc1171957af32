using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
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
