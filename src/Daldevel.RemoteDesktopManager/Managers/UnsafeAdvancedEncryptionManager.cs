namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Holds the master key, known once the application password has been given.
    /// </summary>
    public static class UnsafeAdvancedEncryptionManager
    {
        public static byte[] Masterkey { get; internal set; }
    }
}
