/*
 * Declares what each application built on this code must supply, all as abstract read-only
 * members: names and tags, registry and local storage paths, web links, update links, three
 * images, the executable name and the import file filter. The class keeps no state and has no
 * logic of its own, so a concrete subclass decides every value. IsValidConnectionType is the one
 * behaviour it asks for.
 */
using Daldevel.Licensing.Enums;

namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Describes one application built on this code: its names, storage paths, links and images.
    /// </summary>
    public abstract class ApplicationDescriptor
    {
        public abstract string ApplicationName { get; }

        public abstract Product Product { get; }

        public abstract string ApplicationTag { get; }

        public abstract ApplicationType ApplicationType { get; }

        public abstract string ChangeHistoryUpdateBetaUrl { get; }

        public abstract string ChangeHistoryUpdateUrl { get; }

        public abstract ApplicationSource ClientApplication { get; }

        public abstract string LocalApplicationSubDirectory { get; }

        public abstract string OptionBaseFileName { get; }

        public abstract string RegisterFreeHelpUrl { get; }

        public abstract string RegistryApplicationPath { get; }

        public abstract string RegistryPolicyPath { get; }

        public abstract string WebSiteAcademy { get; }

        public abstract string WebSiteFollowUs { get; }

        public abstract string WebSiteTwoFactorEmailHelp { get; }

        public abstract string WebSiteTwoFactorHelp { get; }

        public abstract string WebSiteTwoFactorSmsHelp { get; }

        public abstract Daldevel.Drawing.Image ApplicationIcon { get; }

        public abstract Daldevel.Drawing.Image ApplicationLarge { get; }

        public abstract Daldevel.Drawing.Image ApplicationSmall { get; }

        public abstract string ExecutableName { get; }

        public abstract string WebSiteForum { get; }

        public abstract string[] ImportFilter { get; }

        public abstract string ManifestEnterpriseImage { get; }

        public abstract string WebSiteChangeHistory { get; }

        public abstract string WebSiteFeatures { get; }

        public abstract string WebSiteHelp { get; }

        /// <summary>
        /// Abstract, so each application decides which connection types it accepts; the base gives
        /// no default answer.
        /// </summary>
        public abstract bool IsValidConnectionType(ConnectionType connectionType);
    }
}
