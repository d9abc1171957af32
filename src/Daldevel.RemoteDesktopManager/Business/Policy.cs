namespace Daldevel.RemoteDesktopManager.Business
{
    public class Policy
    {
        /// <summary>
        /// 0 = no policy, 1 = on, 2 = off.
        /// </summary>
        public int CheckForServerCertificateRevocation { get; set; }

        public bool IgnoreApplicationCertificateErrors { get; set; }

        public bool NoInternetConnection { get; set; }

        /// <summary>
        /// The type ids (SessionToolTypeManager.GetTypeID) of the session tools that are turned off.
        /// </summary>
        public string[] DisabledSessionToolTypes { get; set; }
    }
}
