using System;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class CredentialTypeManager
    {
        // No module of this build registers credential types.
        public static IConnectionTypeDescriptor[] Descriptors => Array.Empty<IConnectionTypeDescriptor>();
    }
}
