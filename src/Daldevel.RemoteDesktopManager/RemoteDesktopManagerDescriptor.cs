/*
 * Supplies the fixed identity values the ApplicationDescriptor base asks for: display and option
 * names, registry key paths, product and source enums, help and web links, import extensions and
 * images. Most getters return constants. The two change-history links append a theme query read
 * from Kernel.UIService on each access. The image getters load from ImageResources on each access,
 * with no caching. ExecutableName shares the option base file name constant and ApplicationIcon
 * delegates to ApplicationSmall, so changing either source changes both results.
 */
using Daldevel.Licensing.Enums;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager
{
    public class RemoteDesktopManagerDescriptor : ApplicationDescriptor
    {
        #region Fields

        private const string APPLICATION_NAME = "Remote Desktop Manager";

        private const string BASE_OPTION_FILE_NAME = "RemoteDesktopManager";

        /// <summary>
        /// Verbatim string, so the backslash stays a literal separator between the two folder
        /// levels; it is a relative sub-path, not a full directory.
        /// </summary>
        private const string LOCAL_APPLICATION_SUB_DIRECTORY = @"Daldevel\RemoteDesktopManager";

        private const string MANIFEST_ENTERPRISE = "Daldevel.RemoteDesktopManager.RDMEnterprise.png";

        /// <summary>
        /// These registry key paths carry no hive prefix, so they are relative to whatever root key
        /// the caller opens.
        /// </summary>
        private const string REGISTRY_INSTALL_PATH = @"SOFTWARE\RemoteDesktopManager";

        private const string REGISTRY_POLICY_PATH = @"SOFTWARE\Policies\Daldevel\RemoteDesktopManager";

        #endregion Fields

        #region Properties
        public override string ApplicationName
        {
            get { return APPLICATION_NAME; }
        }

        public override Product Product
        {
            get { return Product.RemoteDesktopManagerLinux; }
        }

        public override string ApplicationTag
        {
            get { return "RDMLinux"; }
        }

        public override ApplicationType ApplicationType
        {
            get { return ApplicationType.Native; }
        }

        public override string ChangeHistoryUpdateBetaUrl
        {
            // The suffix is computed on each read, so a theme switch shows up the next time the
            // link is requested; any theme other than Dark yields ?theme=light.
            get { return "https://vendor.example/data/RdmLinuxChangeHistoryBetaUpdate.htm" + (Kernel.UIService.Theme == Theme.Dark ? "?theme=dark" : "?theme=light"); }
        }

        public override string ChangeHistoryUpdateUrl
        {
            get { return "https://vendor.example/data/RdmLinuxChangeHistoryUpdate.htm" + (Kernel.UIService.Theme == Theme.Dark ? "?theme=dark" : "?theme=light"); }
        }

        public override ApplicationSource ClientApplication
        {
            get { return ApplicationSource.RemoteDesktopManagerLinux; }
        }

        public override string LocalApplicationSubDirectory
        {
            get { return LOCAL_APPLICATION_SUB_DIRECTORY; }
        }

        public override string OptionBaseFileName
        {
            get { return BASE_OPTION_FILE_NAME; }
        }

        public override string RegisterFreeHelpUrl
        {
            get { return "http://helpapp.vendor.example/registration_freeedition.htm"; }
        }

        public override string RegistryApplicationPath
        {
            get { return REGISTRY_INSTALL_PATH; }
        }

        public override string RegistryPolicyPath
        {
            get { return REGISTRY_POLICY_PATH; }
        }

        public override string WebSiteAcademy
        {
            get { return "http://academy.vendor.example/"; }
        }

        public override string WebSiteFollowUs
        {
            get { return "https://vendor.example/Home/FollowUs"; }
        }

        public override string WebSiteTwoFactorEmailHelp
        {
            get { return "http://helpserver.vendor.example/2fasettings_email.htm"; }
        }

        public override string WebSiteTwoFactorHelp
        {
            get { return "http://helpserver.vendor.example/2fasetting_summarydialog.htm"; }
        }

        public override string WebSiteTwoFactorSmsHelp
        {
            get { return "http://helpserver.vendor.example/2fasettings_sms.htm"; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Accepts every connection type without looking at the argument, so no type is filtered
        /// out for this application.
        /// </summary>
        public override bool IsValidConnectionType(ConnectionType connectionType)
        {
            return true;
        }

        #endregion Methods

        public override Daldevel.Drawing.Image? ApplicationIcon
        {
            // Returns the small image, and since that getter builds a new one each time, every
            // read of the icon loads and converts the resource again.
            get { return ApplicationSmall; }
        }

        public override Daldevel.Drawing.Image? ApplicationLarge
        {
            get
            {
                // Uses the same resource key as the small image, fetched at the large size and
                // converted to a Pixbuf on every read.
                return Managers.ImageResources.GetLargeImage("ApplicationRDM").ToPixbuf();
            }
        }


        public override Daldevel.Drawing.Image? ApplicationSmall
        {
            get { return Managers.ImageResources.GetSmallImage("ApplicationRDM").ToPixbuf(); }
        }



        public override string ExecutableName
        {
            // Reuses the option base file name constant, so the executable name and the option
            // file base stay identical.
            get { return BASE_OPTION_FILE_NAME; }
        }

        public override string WebSiteForum
        {
            get { return "https://forum.vendor.example/product/rdm-linux"; }
        }

        /// <summary>
        /// A collection expression behind =&gt;, so each read builds a new array and a caller that
        /// changes its copy affects no later read.
        /// </summary>
        public override string[] ImportFilter =>
        [
            "pvm",
            "rdm",
            "xml",
        ];

        public override string ManifestEnterpriseImage => MANIFEST_ENTERPRISE;

        public override string WebSiteChangeHistory
        {
            get { return "https://vendor.example/remote-desktop-manager/release-notes/linux"; }
        }

        public override string WebSiteFeatures
        {
            get { return "https://vendor.example/remote-desktop-manager/features"; }
        }

        public override string WebSiteHelp
        {
            get { return "https://docs.vendor.example/rdm/overview/what-is-rdm/?tab=linux"; }
        }

    }

}
