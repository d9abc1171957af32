namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The local overrides of entries, kept in the sensitive options.
    /// </summary>
    public static class ConnectionOverrideManager
    {
        /// <summary>
        /// The overrides as they were last loaded or saved.
        /// </summary>
        public static string ConnectionLocalOverridesSaverString { get; set; }

        /// <summary>
        /// Moves overrides that older versions kept in the extension options into the sensitive
        /// options.
        /// </summary>
        public static void MigrateLocalOverrideToSensitive()
        {
            var overrides = OptionManager.OptionExtension.ConnectionLocalOverrides;
            if (string.IsNullOrEmpty(overrides))
                return;

            if (string.IsNullOrEmpty(OptionManager.OptionSensitive.ConnectionLocalOverrides))
                OptionManager.OptionSensitive.ConnectionLocalOverrides = overrides;

            OptionManager.OptionExtension.ConnectionLocalOverrides = null;
        }
    }
}
