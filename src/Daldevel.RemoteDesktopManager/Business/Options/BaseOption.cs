using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Daldevel.Cryptography;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings every edition shares; Option adds the rest. Saved through XmlSerializer: the
    /// members without a [DefaultValue] are always written.
    /// </summary>
    [Serializable]
    public abstract class BaseOption
    {
        /// <summary>
        /// The program's own key for the option values it keeps out of plain sight. Known to the
        /// program, so it hides those values from a reader of the file, nothing more.
        /// </summary>
        private const string OptionKey = "Daldevel.RemoteDesktopManager.Business.Option";

        /// <summary>
        /// This is the work factor passed to the password-based encryption in the
        /// ApplicationPassword setter; each new proof is made with this count.
        /// </summary>
        public const uint ApplicationPasswordKdfIterations = 10000;

        /// <summary>
        /// Only the ApplicationPassword setter writes this field, which keeps it in step with
        /// SafeApplicationPassword; writing the field directly would leave the old proof in place.
        /// </summary>
        private string applicationPassword;

        /// <summary>
        /// The application password, held in memory only: null until it is set or the program is
        /// unlocked with it. Setting it also makes the saved proof of it (SafeApplicationPassword).
        /// </summary>
        [XmlIgnore]
        public string ApplicationPassword
        {
            get => applicationPassword;
            set
            {
                applicationPassword = value;
                // A null or empty value clears the proof, and the [DefaultValue(null)] on
                // SafeApplicationPassword then leaves it out of the saved file. Any other value is
                // encrypted with ApplicationPasswordKdfIterations rounds and the latest cipher
                // text version.
                SafeApplicationPassword = string.IsNullOrEmpty(value)
                    ? null
                    : Managed.EncryptWithPasswordAsBase64String(Key(), value, ApplicationPasswordKdfIterations, null, CipherTextVersion.Latest);
            }
        }

        /// <summary>
        /// The saved proof of the application password: Key() encrypted with it, so only the right
        /// password opens it. Null when the options hold no application password.
        /// </summary>
        [DefaultValue(null)]
        public string SafeApplicationPassword { get; set; }

        /// <summary>
        /// Each launch runs its own instance. Kept as an attribute of the root element, where
        /// OptionManager.AllowMultiInstance reads it before the options load.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(false)]
        public bool AllowMultiInstance { get; set; }

        /// <summary>
        /// A new instance never has this null, and a loaded file that lacks the element keeps this
        /// default because XmlSerializer only overwrites elements it finds.
        /// </summary>
        public AIConfiguration AI { get; set; } = new AIConfiguration();

        /// <summary>
        /// The same applies here: a file without this element keeps the empty ProxySettings made by
        /// the initializer.
        /// </summary>
        public ProxySettings DefaultProxy { get; set; } = new ProxySettings();

        /// <summary>
        /// The data sources that older versions kept in this file, read from
        /// EncryptedDataSources.
        /// </summary>
        [XmlIgnore]
        public BaseConnectionDataSource[] DataSourcesLegacy =>
            string.IsNullOrEmpty(EncryptedDataSources)
                ? Array.Empty<BaseConnectionDataSource>()
                : SerializationUtils.LoadObjectFromString<BaseConnectionDataSource[]>(UnsafeEncryptionManager.Deobfuscate(EncryptedDataSources, Key())) ?? Array.Empty<BaseConnectionDataSource>();

        /// <summary>
        /// Abstract, so each edition decides where the settings of each add-on id are kept, and
        /// what a missing id returns or what SaveGlobalAddOnSettings reports.
        /// </summary>
        public abstract string GetGlobalAddOnSettings(Guid addOnId);

        public abstract bool SaveGlobalAddOnSettings(Guid addOnId, string data);

        /// <summary>
        /// Returns the same constant on every call. The ApplicationPassword setter uses it as the
        /// data behind the proof, and DataSourcesLegacy uses it to read EncryptedDataSources.
        /// </summary>
        public string Key()
        {
            return OptionKey;
        }

        /// <summary>
        /// True when the debug level is set and reaches the given level.
        /// </summary>
        public bool IsDebugLevel(DebugLevel level)
        {
            // A stored level of 0 or below turns off every level. For example, DebugLevel 2
            // reaches a level whose value is 1 or 2, but not one whose value is 3.
            return DebugLevel > 0 && DebugLevel >= (int)level;
        }

        public bool IsProfilerLevel(ProfilerLevel level)
        {
            // None never counts as reached. Otherwise the stored int is compared with the enum
            // value: ProfilerLevel 3 reaches a level of value 2 but not one of value 4.
            return level != Daldevel.RemoteDesktopManager.ProfilerLevel.None && ProfilerLevel >= (int)level;
        }

        /// <summary>
        /// Drops the legacy data sources once they have moved to the sensitive options.
        /// </summary>
        public void ExcludeDataSources()
        {
            // Once this is null, DataSourcesLegacy returns an empty array, and the next save
            // writes no legacy list.
            EncryptedDataSources = null;
        }

        public int AgentConnectionTimeOut { get; set; }

        public bool ApplicationPasswordEncrypt { get; set; }

        public AzureBastionVPNMode AzureBastionVPNMode { get; set; }

        public int BatchOpenWaitInterval { get; set; }

        public bool CheckCheckedOutConnectionOnClose { get; set; }

        public AutoUpdateType CheckForUpdateType { get; set; }

        public string CheckForUpdateVersionToSkip { get; set; }

        public bool CheckOpenedConnectionOnClose { get; set; }

        public ClipboardCopyMethod ClipboardCopy { get; set; }

        public CommonUITheme CommonUITheme { get; set; }

        public bool ConfirmExit { get; set; }

        public DateTime CreationDate { get; set; }

        public string CurrentLanguage { get; set; }

        public bool CustomInstallerUseNewConfiguration { get; set; }

        /// <summary>
        /// Read through IsDebugLevel; only a value above zero turns debug levels on.
        /// </summary>
        public int DebugLevel { get; set; }

        public string DefaultMD5Hash { get; set; }

        public string DefaultMailToBody { get; set; }

        public string DefaultMailToSubject { get; set; }

        public bool DefaultOpenEmbedded { get; set; }

        public string DefaultPlayList { get; set; }

        public string DefaultSaveAsDocumentPath { get; set; }

        public string DefaultScreenShotFolder { get; set; }

        public bool DisableUserGravatar { get; set; }

        public string DuplicateEntryStartAtFormat { get; set; }

        public string DuplicateEntrySuffix { get; set; }

        public DuplicateEntrySuffixMethod DuplicateEntrySuffixMethod { get; set; }

        public string EncryptedDataSources { get; set; }

        public string EncryptionInfo { get; set; }

        public string ErrorCompany { get; set; }

        public string ErrorEmail { get; set; }

        public bool ErrorIncludeApplicationLogs { get; set; }

        public bool ErrorIncludeDiagnostic { get; set; }

        public string ErrorName { get; set; }

        public int FilterMaxItem { get; set; }

        public DefaultBoolean ForceLocalhostWithDynamicPort { get; set; }

        public string GoogleAuthenticatorAccountNameOverride { get; set; }

        public int HttpBrowserLinkerRDMPort { get; set; }

        public bool IgnoreApplicationCertificateErrors { get; set; }

        public bool IncludeContactsInFilter { get; set; }

        public bool IncludeCredentialsInFilter { get; set; }

        public bool IncludeDataEntryInFilter { get; set; }

        public bool IncludeDocumentsInFilter { get; set; }

        public bool IncludeExpiredEntryInReport { get; set; }

        public bool IncludeExpiredPassportInReport { get; set; }

        public bool IncludeExpiredSoftwareRenewalInReport { get; set; }

        public bool IncludeExpiredWarrantyInReport { get; set; }

        public bool IncludeExpiringEntryInReport { get; set; }

        public bool IncludeExpiringPassportInReport { get; set; }

        public bool IncludeExpiringSoftwareRenewalInReport { get; set; }

        public bool IncludeExpiringWarrantyInReport { get; set; }

        public bool IncludeKeywordInFilter { get; set; }

        public bool IncludeSessionToolsInFilter { get; set; }

        public bool IncludeSessionsInFilter { get; set; }

        public bool IncludeShortcutsInFilter { get; set; }

        public bool IncludeStatusMessageInReport { get; set; }

        public bool IncludeSyncInFilter { get; set; }

        public bool IncludeVPNInFilter { get; set; }

        public InventoryOption Inventory { get; set; }

        public TriStateBoolean KeePassFileChecking { get; set; }

        public DefaultBoolean KeePassNameFilteringCaseSensitive { get; set; }

        public KeePassNameFilteringMode KeePassNameFilteringMode { get; set; }

        public bool KeepDaldevelAccountLoggedIn { get; set; }

        public string LastOpenedPlayList { get; set; }

        public bool LoadSubConnectionInTreeView { get; set; }

        public LogConnectionType LogConnection { get; set; }

        public int MRUMaxItem { get; set; }

        public int MRUPasswordPatternMaxItem { get; set; }

        public bool MultiOpenConnectionWarning { get; set; }

        public int MultiOpenConnectionWarningCount { get; set; }

        public bool NoInternetConnection { get; set; }

        public int NotificationDontShowExpiredAfterCount { get; set; }

        public int NotificationExpiringDays { get; set; }

        public int NotificationExpiringPassportDays { get; set; }

        public int NotificationExpiringSoftwareRenewalDays { get; set; }

        public int NotificationExpiringWarrantyDays { get; set; }

        public int NotificationTodoDueDays { get; set; }

        public byte[] OptionEncryptionPacked { get; set; }

        public byte[] OptionSensitivePacked { get; set; }

        public PingConnectionMethod PingConnectionMethod { get; set; }

        public int PingTimeout { get; set; }

        public bool PlayListConfirmationAtStartup { get; set; }

        /// <summary>
        /// Read through IsProfilerLevel, which compares this int with the values of the
        /// ProfilerLevel enum.
        /// </summary>
        public int ProfilerLevel { get; set; }

        public string QuickConnectType { get; set; }

        public string RDMOUserName { get; set; }

        public ConnectionDisplayMode RDPDisplayMode { get; set; }

        public DisplayMonitor RDPDisplayMonitor { get; set; }

        public RDPScreenSizingMode RDPScreenSizingMode { get; set; }

        public bool RibbonExpanded { get; set; }

        public string RoboFormDevideId { get; set; }

        public bool SearchForSimilarCredentialsOnEmptyPrivateVaultSearchResult { get; set; }

        public bool ShareUsageData { get; set; }

        public bool ShowAIAssistantSectionPane { get; set; }

        public bool ShowDashboardSectionPane { get; set; }

        public bool ShowDataSourceNameInTreeView { get; set; }

        public bool ShowFavoriteInConnectionList { get; set; }

        public bool ShowSessionSectionPane { get; set; }

        public bool ShowStatusBar { get; set; }

        public bool ShowTopSectionPane { get; set; }

        public TerminalOption Terminal { get; set; }

        public TodoFilterOption TodoFilterOption { get; set; }

        public int TodoRefreshDelay { get; set; }

        public bool TreeViewHideArchivedEntries { get; set; }

        public bool TreeViewHideDisabledEntries { get; set; }

        public bool TreeViewHideExpiredEntries { get; set; }

        public bool UseSafeFontForAvalonia { get; set; }

        public bool WakeOnLanAutoCloseMessage { get; set; }

        public int WakeOnLanAutoCloseMessageSeconds { get; set; }
    }
}
