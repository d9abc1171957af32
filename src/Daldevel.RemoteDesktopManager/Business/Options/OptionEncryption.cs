using System;

namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// Holds the local key that encrypts the sensitive options.
    /// </summary>
    [Serializable]
    public class OptionEncryption
    {
        public byte[] LocalKeyStored { get; set; }
    }
}
