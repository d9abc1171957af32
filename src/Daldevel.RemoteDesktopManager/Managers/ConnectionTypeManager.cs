using System;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ConnectionTypeManager
    {
        // No module of this build registers entry types.
        public static IConnectionTypeDescriptor[] Descriptors => Array.Empty<IConnectionTypeDescriptor>();
    }
}
