using System;
using System.IO;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The policy an administrator sets for every user of the machine, read once from
    /// /etc/&lt;company&gt;/&lt;product&gt;/Policy.xml; without that file nothing is imposed.
    /// </summary>
    public static class PolicyManager
    {
        private static Policy policy;

        public static string PolicyFileName => Path.Combine("/etc", FileManager.LocalApplicationSubDirectory, "Policy.xml");

        public static Policy Policy
        {
            get
            {
                if (policy == null)
                {
                    try
                    {
                        policy = File.Exists(PolicyFileName) ? (Policy)SerializationManager.LoadObjectFromFile(PolicyFileName, typeof(Policy)) : new Policy();
                    }
                    catch (Exception ex) when (ex is InvalidOperationException or IOException or UnauthorizedAccessException)
                    {
                        LogManager.LogSilentError(ex);
                        policy = new Policy();
                    }
                }

                return policy;
            }
        }
    }
}
