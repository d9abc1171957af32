/*
 * Caches session tool connection type descriptors under the pair of type and normalized sub type.
 * Find and Add both lock the same dictionary, so threads can share one instance. Find gives null
 * when nothing is stored for the key. Add overwrites any existing entry and returns the descriptor
 * it stored.
 */
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The descriptors an engine has taken, by type and sub type (sub types compare without case,
    /// null as empty).
    /// </summary>
    public class EngineDescriptor
    {
        private readonly Dictionary<(SessionToolConnectionType, string), SessionToolConnectionTypeDescriptor> sessionToolConnectionTypes = new();

        public SessionToolConnectionTypeDescriptor FindSessionToolConnectionType(SessionToolConnectionType type, string subType)
        {
            lock (sessionToolConnectionTypes)
            {
                // GetValueOrDefault gives null for a key that was never added.
                return sessionToolConnectionTypes.GetValueOrDefault((type, Key(subType)));
            }
        }

        public SessionToolConnectionTypeDescriptor AddSessionToolConnectionType(SessionToolConnectionType type, string subType, SessionToolConnectionTypeDescriptor descriptor)
        {
            lock (sessionToolConnectionTypes)
            {
                sessionToolConnectionTypes[(type, Key(subType))] = descriptor;
                return descriptor;
            }
        }

        private static string Key(string subType)
        {
            // Null and "" map to the same key, and "SSH" and "ssh" both become "ssh".
            // ToLowerInvariant keeps keys independent of the current culture.
            return (subType ?? string.Empty).ToLowerInvariant();
        }
    }
}
