using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Daldevel.RemoteDesktopManager.Modules
{
    public static class ModuleLoader
    {
        /// <summary>
        /// Loads the assemblies of the program's folder whose names start with prefix, and creates
        /// their modules. An assembly that fails to load is handed to onError and left out.
        /// </summary>
        public static ModuleDiscovery LoadAll(string prefix, Action<string, Exception> onError)
        {
            var discovery = new ModuleDiscovery();
            foreach (var fileName in Directory.GetFiles(AppContext.BaseDirectory, prefix + "*.dll"))
            {
                try
                {
                    var assembly = Assembly.LoadFrom(fileName);
                    discovery.Assemblies.Add(assembly);
                    discovery.Modules.AddRange(assembly.GetTypes()
                        .Where(t => typeof(IModule).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                        .Select(t => (IModule)Activator.CreateInstance(t)));
                }
                catch (Exception ex) when (ex is BadImageFormatException or FileLoadException or ReflectionTypeLoadException)
                {
                    if (onError == null)
                        Managers.LogManager.LogSilentError(ex);
                    else
                        onError(fileName, ex);
                }
            }

            return discovery;
        }
    }
}
