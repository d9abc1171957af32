namespace Daldevel.RemoteDesktopManager.Properties
{
    /// <summary>
    /// Texts of the user interface.
    /// </summary>
    public static class UIResources
    {
        public static string lblApplicationPassword => "Application password";

        public static string lblCopyrightX => "Copyright © {0} Daldevel Inc.";

        public static string lblMB => "MB";

        public static string lblMemoryUsageValue => "Memory usage: {0} {1}";

        public static string lblRunningSinceValue => "Running since: {0}";

        public static string lblUnlock => "Unlock";
    }

    /// <summary>
    /// Texts of the program's messages.
    /// </summary>
    public static class MsgResources
    {
        public static string CertificateValidationHostnameNotFoundForTypeX => "Certificate validation: no host name could be found for a sender of type {0}.";

        public static string ErrorInSave => "The options could not be saved.";

        public static string InvalidPasswordEntered => "The password entered is not valid.";

        public static string UnableToLoadOptionFile => "Unable to load the option file.";
    }
}
