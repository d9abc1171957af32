/*
 * Holds what a module load gathers: the assemblies that loaded and the module instances created
 * from them.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Daldevel.RemoteDesktopManager.Modules
{
    public class ModuleDiscovery
    {
        public List<Assembly> Assemblies { get; } = new List<Assembly>();

        public List<IModule> Modules { get; } = new List<IModule>();
    }
}
