/*
 * Fixed English message texts for the library, each read as a property that returns the same
 * string literal every time; one of them is a format string.
 */
namespace Daldevel.RemoteDesktopManager.Properties
{
    /// <summary>
    /// Texts of the program's messages.
    /// </summary>
    public static class MsgResources
    {
        /// <summary>
        /// Takes one format argument, the sender's type, in place of {0}.
        /// </summary>
        public static string CertificateValidationHostnameNotFoundForTypeX => "Certificate validation: no host name could be found for a sender of type {0}.";

        public static string ErrorInSave => "The options could not be saved.";

        public static string InvalidPasswordEntered => "The password entered is not valid.";

        public static string UnableToLoadOptionFile => "Unable to load the option file.";
    }
}
