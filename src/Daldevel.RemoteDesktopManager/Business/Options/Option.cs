using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Daldevel.Cryptography;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Migrate;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// [XmlSerializerAssembly] tells XmlSerializer to look for a pregenerated serializer assembly
    /// with the given name instead of building one at run time. Members are written under their
    /// property names unless an attribute such as [XmlArray] renames them. Renaming a public
    /// property therefore changes its element name, and files written before the rename no longer
    /// fill it; such elements then only survive through UnknownProperties.
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlSerializerAssemblyAttribute("Services.XmlSerializers")]
    public class Option : BaseOption
    {

        /// <summary>
        /// XmlSerializer creates the object through this public parameterless constructor and then
        /// assigns only the members found in the file, so each value set here is what a setting
        /// absent from the file ends up with. A value set here must equal the member's
        /// [DefaultValue]: a saved value equal to the attribute is left out of the file, and on
        /// reload the constructor's value comes back instead. Example: AutoRefreshStateInterval is
        /// 60 here and [DefaultValue(60)], so a user value of 60 is omitted and reloads as 60; had
        /// this line said 30, it would reload as 30.
        /// </summary>
        public Option()
        {
            ForceRestoreWithDesktopShortcut = true;
            UILayoutOption = new OptionUILayout();

            IncludeDocumentsInFilter = true;
            IncludeContactsInFilter = true;
            IncludeCredentialsInFilter = true;
            IncludeSessionToolsInFilter = true;
            IncludeSessionsInFilter = true;
            IncludeShortcutsInFilter = true;
            IncludeVPNInFilter = true;
            IncludeDataEntryInFilter = true;
            IncludeSyncInFilter = true;

            IncludeExpiredEntryInReport = true;
            IncludeExpiredWarrantyInReport = true;
            IncludeExpiredSoftwareRenewalInReport = true;
            IncludeStatusMessageInReport = true;
            IncludeExpiredPassportInReport = true;
            IncludeExpiringEntryInReport = true;
            IncludeExpiringWarrantyInReport = true;
            IncludeExpiringSoftwareRenewalInReport = true;
            IncludeExpiringPassportInReport = true;

            IsOnlineVPNPacketCount = 3;

            AppActivateAutoFocus = true;

            AutoFocusDashboard = true;
            AutoFocusItemOnTabSelect = true;
            ForceFullReconnectWithRDPGateway = true;

            ClipboardSecureCopyDelay = 100;
            ClipboardCopy = ClipboardCopyMethod.OnlySecureCopyAction;
            CredentialCopyOption = CredentialCopyOptionMode.All;

            DefaultConnectionTabVisibility = DefaultBoolean.True;
            LocalLogDateFilter = DateFilter.All;
            LocalLogDateUsed = true;
            LocalLogVersion = string.Empty;
            LocalLogMessage = string.Empty;

            LogConnectionDateFilter = DateFilter.All;
            LogGlobalDateFilter = DateFilter.All;

            UseDefaultRegistration = true;
            ServerRemoteManagementWebBrowserEmbedded = true;
            CurrentLanguage = "en-US";

            // ApplicationPassword starts null and ApplicationPasswordEncrypt false, so
            // IsTwoFactorLocked() is false on a fresh object. During a load, once
            // ApplicationPasswordEncrypt has been read as true while ApplicationPassword is still
            // null, the Encrypted* two-factor setters park their ciphertext instead of decrypting
            // it.
            ApplicationPassword = null;
            ApplicationPasswordEncrypt = false;
            EncryptionInfo = string.Empty;
            ApplicationLogPath = string.Empty;
            AutoUpdateSuffix = string.Empty;
            DefaultScreenShotFolder = string.Empty;
            DefaultSaveAsDocumentPath = string.Empty;
            DownloadRecordingPath = string.Empty;
            DefaultImagePath = string.Empty;
            DefaultTemplatePath = string.Empty;
            LastOpenedPlayList = string.Empty;

            RDMOUserName = string.Empty;

            CheckForUpdateVersionToSkip = string.Empty;

            AutoRefreshStateInterval = 60;
            LoadSessionToolInSessions = true;
            UseConnectionLoaderManager = true;

            // ProfilerLevel holds a plain int, so the enum value is cast on the way in.
            ProfilerLevel = (int)Daldevel.RemoteDesktopManager.ProfilerLevel.Normal;
            ProfilerShowByThread = true;

            TodoFilterOption = new TodoFilterOption();

            PingConnectionMode = PingConnectionMode.IcmpOnly;

            RDClientAdditionalParameters = string.Empty;
            RDClientInstallationPath = string.Empty;

            ErrorName = string.Empty;
            ErrorCompany = string.Empty;
            ErrorEmail = string.Empty;
            UseTempFolder = true;

            ConfirmExit = true;
            ShowSplashscreen = true;

            ShowFavoriteInConnectionList = true;
            LogConnection = LogConnectionType.DatabaseAndText;

            PingTimeout = 100;
            PingContinuousWaitTime = 500;
            PingConnectionMethod = PingConnectionMethod.All;
            PortGeneratorBoundaries = true;
            // The port generator range starts at 1024 through 65535, each bound matching its
            // [DefaultValue]. Nothing in this class checks that PortGeneratorFromValue stays at or
            // below PortGeneratorToValue, or that either lies within 0 to 65535; any int from a
            // caller or a file is stored as given.
            PortGeneratorFromValue = 1024;
            PortGeneratorToValue = 65535;

            ShowSubTemplateInAddEntry = true;

            BatchOpenWaitInterval = 1;
            FilterMaxItem = 10;
            MRUMaxItem = 10;
            MRUPasswordPatternMaxItem = 10;
            QuickConnectMaxItem = 10;

            LogOnOpenCommentsFilterMaxItem = 10;
            LogOnCloseCommentsFilterMaxItem = 10;

            QuickConnectPrefix = string.Empty;

            ScreenshotJpegQuality = 94;
            // Written as 10 * 1000, which is 10000, to match the [DefaultValue(10 * 1000)]
            // expression; both are compile-time constants, so they compare equal and an unchanged
            // interval is not written.
            OpenedConnectionAutoRefreshInterval = 10 * 1000;
            UpdateRepositoryUri = "https://daldevel.net/products.htm";
            DefaultMD5Hash = string.Empty;

            EnsureKeePassPresent = true;
            KeePassDelay = 60;
            KeePassNameFilteringMode = KeePassNameFilteringMode.StartWith;
            KeePassNameFilteringCaseSensitive = DefaultBoolean.False;
            KeePassFileChecking = TriStateBoolean.True;

            KeepDaldevelAccountLoggedIn = true;

            TreeViewFullRowSelect = true;

            CommandLineCodePage = 850;

            KeepOpenedOnDisconnectPingWait = 2000;

            PlayListConfirmationAtStartup = true;

            EmbeddedSplitterDistance = 310;

            TrayiconIncludeDataSources = true;
            TrayiconIncludeVaults = true;
            TrayiconIncludeFilter = true;
            TrayiconIncludeMaximize = true;
            TrayiconIncludeMRU = true;
            TrayiconIncludeOpenedSessions = true;
            TrayiconIncludePlayList = true;
            TrayiconIncludeRestore = true;
            TrayiconIncludeSessions = true;
            TrayiconIncludeQuickConnect = true;
            TrayiconIncludeExternalTools = true;

            GrabInput = true;
            QuickConnectSorted = true;
            QuickConnectType = "RDP";

            AutoCloseTabOnDisconnect = true;

            UseRDPGenericCredential = true;
            UseRDPGatewayGenericCredential = true;

            ResetNavigationPaneLayout = true;
            ResetFilterSettings = true;
            ResetQuickAccessToolBarLayout = true;
            ResetWindowsLayout = true;
            ResetTreeColumns = true;
            ResetFormsPlacement = true;

            ShowHeaderSectionPane = true;
            ShowFooterSectionPane = true;
            ShowSessionSectionPane = true;
            ShowAIAssistantSectionPane = false;
            ShowTabbedSectionPane = true;
            ShowTabbedGroupSectionPane = true;
            ShowTabbedGroupSectionBar = true;
            ShowDashboardSectionPane = true;
            ShowTopSectionPane = true;
            ShowStatusBar = true;

            SearchEverywhereInAdd = true;
            // The AutoLockTimeOut getter would return 5 even without this line, because the
            // backing field starts at 0 and any stored value below 1 reads as 5.
            AutoLockTimeOut = 5;

            UseSQLConnection = true;

            ShowTabTitleInApplicationBar = true;
            ApplicationNameOverride = String.Empty;

            EmbeddedDelay = 1200;

            UseBoldFontInTreeView = true;

            CheckOpenedConnectionOnClose = true;
            CheckCheckedOutConnectionOnClose = true;

            RDPScreenSizingMode = RDPScreenSizingMode.ResizeToCurrent;
            RDPVersion = RDPVersion.HighestAvailable;

            RDPLogOffMethod = RDPLogOffMethod.RDP;
            RDPKeyboardLayout = String.Empty;
            UseSmartReconnectAction = true;
            VPNExistingSessionWaitTime = 5;

            DetailsRefreshDelay = 300;

            DefaultProxy = new ProxySettings();

            VirtualMachineThumbnailHeight = 240;
            VirtualMachineThumbnailWidth = 320;

            DefaultMailToSubject = string.Empty;
            DefaultMailToBody = string.Empty;

            DefaultPlayList = string.Empty;

            TaskbarVisibility = UIElementVisibility.WhenRestore;
            TrayiconVisibility = UIElementVisibility.WhenRestore;

            // CreationDate gets today's date on every new object; a CreationDate read from the
            // file, if present, replaces it during a load.
            CreationDate = DateTime.Today;

            MultiOpenConnectionWarning = true;
            MultiOpenConnectionWarningCount = 1;

            TeamViewerManagerDatabaseInfo = string.Empty;
            TeamViewerIsIDAutoFormated = true;

            LoadSubConnectionInTreeView = true;
            ClearRDPPasswordOnDisconnect = true;
            GoogleAuthenticatorAccountNameOverride = string.Empty;
            RoboFormDevideId = string.Empty;

            AMTKVMDisplayMode = ConnectionDisplayMode.External;
            AMTKVMVNCType = VNCType.UltraVNC;
            AMTKVMRedirectionType = IntelAMTKVMRedirectionType.VNC;

            DefaultVNCSelectDisplayMode = VNCSelectDisplayMode.ExeThenActiveX;
            UseDirectXRenderingInVNC = true;
            UseOpenGLRenderingInVNC = true;

            AMTDisplayMode = ConnectionDisplayMode.External;
            AMTWebSecurityType = IntelAMTWebSecurityType.FullSecurity;
            AMTWebAuthMethodType = IntelAMTAuthMethodType.HTTP;

            ShareUsageData = true;
            DefaultAWSConsoleRegion = AmazonRegionEndpoint.USEast1;

            SynchronizerAutomaticRefreshTimer = 10;
            CheckForServerAvailabilityRefreshTimer = 10;

            SynchronizerEnableExecution = true;

            // HttpBrowserLinkerRDMPort has no [DefaultValue], so the port is written out on every
            // save.
            HttpBrowserLinkerRDMPort = 19443;
            WebBrowserExtensionMode = WebBrowserExtensionMode.SideBySide;

            ConfirmOnDragAndDropMove = true;

            WakeOnLanAutoCloseMessageSeconds = 10;
            WakeOnLanAutoCloseMessage = true;

            PortScanTimeout = 5;

            IntelAMTKVMRedirectionType = IntelAMTKVMRedirectionType.VNC;

            OpenSessionShortcutSilent = true;

            FilterInterval = 300;

            ClearClipboardDelay = 10;

            NotificationDelay = 7;
            NotificationDontShowExpiredAfterCount = 60;

            RibbonExpanded = true;

            DefaultOpenEmbedded = true;
            ShowCredentialInTrayIcon = true;
            DefaultDataEntryDisplayMode = ConnectionDisplayMode.Embedded;
            DataSourceLocation = DataSourceLocation.UserSpecificApplicationPath;
            RepositoryLocation = RepositoryLocation.UserSpecificApplicationPath;

            TreeViewItemHeight = 20;
            UseConnectionColorInTabText = true;

            ShowWelcomePage = true;
            ShowDataSourceNameInTreeView = true;

            LogGlobalDateUsed = true;
            LogGlobalGroupName = string.Empty;
            LogGlobalMachineName = string.Empty;
            LogGlobalMessage = string.Empty;
            LogGlobalOnOpenComments = string.Empty;
            LogGlobalOnCloseComments = string.Empty;
            LogGlobalUserName = string.Empty;

            ShowFilterDialogOnDoubleClick = true;
            IncludeKeywordInFilter = true;
            ClearFilterWhenOpeningPrivateVault = true;
            KeepSelectionOnClearFilter = true;

            LogMeInProcessTime = 400;

            DefaultCertificateCommonName = "localhost";
            DefaultCertificateKeySize = CertificateKeySize.Bits2048;

            TodoRefreshDelay = 2;

            AllowEmptyRDPPassword = true;

            DefaultRDPClientSpec = RDPClientSpec.Adaptive;

            RDPDisplayMode = ConnectionDisplayMode.Embedded;
            RDPDisplayMonitor = DisplayMonitor.FullScreen;
            RDPApplicationIntegrationMode = ApplicationIntegrationMode.OnlyForRemoteApp;
            RDPLoadAddOnsMode = DefaultBoolean.False;
            RDPReconnectOnWorkAreaMonitorChange = true;
            FreeRDPGatewayTransport = FreeRDPGatewayTransport.Auto;
            RDPSendInputAsUnicode = DefaultBoolean.False;
            AudioQualityMode = RDPAudioQualityMode.Dynamic;

            AzureBastionVPNMode = AzureBastionVPNMode.AzCopyThenKeep;

            NotificationExpiringDays = 30;
            NotificationExpiringPassportDays = 30;
            NotificationExpiringWarrantyDays = 30;
            NotificationExpiringSoftwareRenewalDays = 30;
            NotificationTodoDueDays = 7;

            EnablePluginsInEmbeddedChrome = true;

            GroupDashboardDisplayMode = GroupDashboardDisplayMode.AllSubConnections;
            GroupDashboardDisplayMax = 250;

            PowerShellBufferSizeRows = 4000;
            PowerShellBufferSizeCols = 192;
            PowerShellWindowSizeRows = 84;
            PowerShellWindowSizeCols = 192;
            PowerShellExecutionMode = PowerShellExecutionMode.ConsoleLess;

            TerminalFontSize = 12;

            UsePuttyActiveX = true;

            AgentConnectionTimeOut = 15;

            DuplicateEntrySuffix = " - Copy";
            DuplicateEntrySuffixMethod = DuplicateEntrySuffixMethod.Nothing;
            DuplicateEntryStartAtFormat = " - 000";

            NavBarDefaultOpenConnectionMode = OpenConnectionMode.Session;

            CapitalizeRibbonTitles = true;

            WebBrowserExtensionMode = WebBrowserExtensionMode.SideBySide;

            RemoteEventLog = RemoteEventLog.Application;
            RemoteEventType = RemoteEventType.All;
            RemoteEventDateFilter = DateFilter.Today;

            CheckForUpdateType = AutoUpdateType.Server;

            // Initialize() runs after most assignments. It resets the terminal colours through
            // SetDefaultSSHTerminalColor and sets RDPApplicationIntegrationMode to
            // OnlyForRemoteApp, the value already assigned earlier in this constructor. Anything
            // assigned after this call wins over what Initialize sets.
            Initialize();

            LoginAttemptDateFilter = DateFilter.Today;
            LoginAttemptDateUsed = true;

            Terminal = new TerminalOption();

            Inventory = new InventoryOption();

            VideoRecorderFrameSize = VideoRecorderFrameSize.Size1080p;
            VideoRecorderFrameRate = 5;
            VideoRecorderShowCursor = true;
            VideoRecorderOpenFileLocation = true;
            VideoRecorderSource = VideoRecorderSource.WholeScreen;
            VideoRecorderMonitor = DisplayMonitor.FullScreen;

            ContextMenuIncludeFavorite = true;
            ContextMenuIncludePlayList = true;
            ContextMenuIncludeImportExport = true;
            ContextMenuIncludeTreeView = true;
            ContextMenuIncludeProperties = true;

            // CopyOptionParameters is written only when its IsEmpty is false. If it is set to
            // null, nothing is written, and a reload gives back a new instance created here.
            CopyOptionParameters = new ConnectionCopyParameters();
            PasswordManagerProFilterMode = PasswordManagerProFilterMode.Prefer;
            LastPassIsDesktopMode = true;

            PromptForCredentialsOnEmptyPrivateVaultSearchResult = true;
            SearchForSimilarCredentialsOnEmptyPrivateVaultSearchResult = true;
            CloseAllConnectionAction = CloseAllConnectionAction.ALL;

            FavoriteListViewShowGroups = true;

            ErrorIncludeApplicationLogs = false;
            ErrorIncludeDiagnostic = true;

            ForceLocalhostWithDynamicPort = DefaultBoolean.False;

            NewTwoFactorUpgrade = false;

            DisableUserGravatar = true;

            BroadcastCopyMessage = true;
            CheckForServerCertificateRevocation = true;
            StartupFormState = StartupFormState.Restore;
            ResolvePMProURLIntoIPAddress = true;
        }

        /// <summary>
        /// Not assigned in the constructor: a bool starts false, which is its [DefaultValue], so
        /// like the other false-defaulted flags it is written only while true.
        /// </summary>
        [DefaultValue(false)]
        public bool AddAttachmentWithPrompt { get; set; }

        /// <summary>
        /// Exposes the add-on settings list to XmlSerializer as an array. The getter returns a
        /// copy, so editing the returned array does not change the stored settings;
        /// SaveGlobalAddOnSettings does that. The setter always clears first, so assigning null or
        /// an empty array leaves no add-on settings, and a non-empty array is appended as given,
        /// duplicate AddOnIds included; FindGlobalAddOnSettings then returns the first of any
        /// duplicates.
        /// </summary>
        public OptionGlobalAddOnSettings[] AddOnGlobalSettings
        {
            get => _addOnGlobalSettings.ToArray();
            set
            {
                _addOnGlobalSettings.Clear();

                if (!value.IsNullOrEmpty())
                {
                    _addOnGlobalSettings.AddRange(value);
                }
            }
        }

        [DefaultValue(false)]
        public bool AdvancedUIMode { get; set; }

        [DefaultValue(true)]
        public bool AllowEmptyRDPPassword { get; set; }

        [DefaultValue(false)]
        public bool AllowTreeViewcolumnSorting { get; set; }

        [DefaultValue(false)]
        public bool AlwaysOnTop { get; set; }

        [DefaultValue(false)]
        public bool AlwaysRestoreWhenOpeningExternal { get; set; }

        [DefaultValue(false)]
        public bool AlwaysRetrieveNewRegistration { get; set; }

        [DefaultValue(false)]
        public bool AlwaysShowGoOfflineButton { get; set; }

        [DefaultValue(ConnectionDisplayMode.External)]
        public ConnectionDisplayMode AMTDisplayMode { get; set; }

        [DefaultValue(ConnectionDisplayMode.External)]
        public ConnectionDisplayMode AMTKVMDisplayMode { get; set; }

        [DefaultValue(IntelAMTKVMRedirectionType.VNC)]
        public IntelAMTKVMRedirectionType AMTKVMRedirectionType { get; set; }

        [DefaultValue(VNCType.UltraVNC)]
        public VNCType AMTKVMVNCType { get; set; }

        [DefaultValue(IntelAMTAuthMethodType.HTTP)]
        public IntelAMTAuthMethodType AMTWebAuthMethodType { get; set; }

        [DefaultValue(IntelAMTWebSecurityType.FullSecurity)]
        public IntelAMTWebSecurityType AMTWebSecurityType { get; set; }

        [DefaultValue(true)]
        public bool AppActivateAutoFocus { get; set; }

        [DefaultValue("")]
        public string ApplicationLogPath { get; set; }

        [DefaultValue("")]
        public string ApplicationNameOverride { get; set; }

        [DefaultValue(RDPAudioQualityMode.Dynamic)]
        public RDPAudioQualityMode AudioQualityMode { get; set; }

        [DefaultValue(true)]
        public bool AutoCloseTabOnDisconnect { get; set; }

        [DefaultValue(true)]
        public bool AutoFocusDashboard { get; set; }

        [DefaultValue(true)]
        public bool AutoFocusItemOnTabSelect { get; set; }

        [DefaultValue(false)]
        public bool AutoHideWithMouseHover { get; set; }

        /// <summary>
        /// Not set in the constructor, so it starts null rather than the "" of its attribute. A
        /// null string is left out of the file and so is "", which equals the attribute, so both
        /// reload as null; ResetInstallationPaths sets "" instead.
        /// </summary>
        [DefaultValue("")]
        [SafeForExport]
        public string AutoHotKeyInstallationPath { get; set; }

        [DefaultValue("")]
        [SafeForExport]
        public string AutoIt3InstallationPath { get; set; }

        [DefaultValue(false)]
        public bool AutoLockOnIdle { get; set; }

        [DefaultValue(false)]
        public bool AutoLockOnMinimize { get; set; }

        [DefaultValue(false)]
        public bool AutoLockOnStandby { get; set; }

        [DefaultValue(false)]
        public bool AutoLockOnWindowsLock { get; set; }

        /// <summary>
        /// Reads of 0 or any negative value give 5, so callers never see a timeout below 1, while
        /// the setter stores the raw value. The serializer reads through the getter, so a stored 0
        /// or -2 is saved as 5, which equals [DefaultValue(5)] and is omitted. Setting 3 reads back
        /// and saves as 3.
        /// </summary>
        [DefaultValue(5)]
        public int AutoLockTimeOut
        {
            get => autoLockTimeOut < 1 ? 5 : autoLockTimeOut;
            set => autoLockTimeOut = value;
        }

        [DefaultValue(false)]
        public bool AutoRefreshAwsVirtualMachines { get; set; }

        [DefaultValue(60)]
        public int AutoRefreshStateInterval { get; set; }

        [DefaultValue(false)]
        public bool AutoRefreshTerminalSessions { get; set; }

        [DefaultValue(false)]
        public bool AutoRefreshVMwareHostSystem { get; set; }

        [DefaultValue(false)]
        public bool AutoRegisterSSHFingerprint { get; set; }

        [DefaultValue(false)]
        public bool AutoSelectQuickConnectText { get; set; }

        [DefaultValue("")]
        public string AutoUpdateSuffix { get; set; }

        [DefaultValue(true)]
        public bool BroadcastCopyMessage { get; set; }

        [DefaultValue(true)]
        public bool CapitalizeRibbonTitles { get; set; }

        [DefaultValue(false)]
        public bool CenterWindowsOnParent { get; set; }

        [DefaultValue(false)]
        public bool CheckForServerAvailabilityForceAutomaticRefresh { get; set; }

        [DefaultValue(10)]
        [SafeForExport]
        public int CheckForServerAvailabilityRefreshTimer { get; set; }

        [DefaultValue(false)]
        public bool CheckForUpdateIncludeBeta { get; set; }

        [DefaultValue("")]
        [SafeForExport]
        public string ChocolateyInstallationPath { get; set; }

        [DefaultValue("")]
        [SafeForExport]
        public string CiscoVPNClientInstallationPath { get; set; }

        [DefaultValue("")]
        [SafeForExport]
        public string CitrixInstallationPath { get; set; }

        [DefaultValue(10)]
        [SafeForExport]
        public int ClearClipboardDelay { get; set; }

        [DefaultValue(true)]
        public bool ClearFilterWhenOpeningPrivateVault { get; set; }

        [DefaultValue(false)]
        public bool ClearQuickConnectOnExit { get; set; }

        [DefaultValue(true)]
        public bool ClearRDPPasswordOnDisconnect { get; set; }

        [DefaultValue(100)]
        public int ClipboardSecureCopyDelay { get; set; }

        [DefaultValue(CloseAllConnectionAction.ALL)]
        public CloseAllConnectionAction CloseAllConnectionAction { get; set; }

        [DefaultValue(false)]
        public bool CollapseOnClose { get; set; }

        [DefaultValue(false)]
        public bool CollapseOnOpenEmbedded { get; set; }

        [DefaultValue(false)]
        public bool CollapseRoot { get; set; }

        [DefaultValue(850)]
        public int CommandLineCodePage { get; set; }

        [DefaultValue(false)]
        public bool CompatibleConsoleMode { get; set; }

        [DefaultValue(true)]
        public bool ConfirmOnDragAndDropMove { get; set; }

        [DefaultValue(ConnectionDetailMode.Short)]
        public ConnectionDetailMode ConnectionDetailMode { get; set; }

        [DefaultValue(0)]
        public int ConnectWhenAvailableSeconds { get; set; }

        [DefaultValue(true)]
        public bool ContextMenuIncludeFavorite { get; set; }

        [DefaultValue(true)]
        public bool ContextMenuIncludeImportExport { get; set; }

        [DefaultValue(true)]
        public bool ContextMenuIncludePlayList { get; set; }

        [DefaultValue(true)]
        public bool ContextMenuIncludeProperties { get; set; }

        [DefaultValue(true)]
        public bool ContextMenuIncludeTreeView { get; set; }

        /// <summary>
        /// Has no [DefaultValue]; whether it is written is decided by
        /// ShouldSerializeCopyOptionParameters.
        /// </summary>
        public ConnectionCopyParameters CopyOptionParameters { get; set; }

        [DefaultValue(false)]
        public bool CopyOptionResolveVariables { get; set; }

        [DefaultValue(CredentialCopyOptionMode.All)]
        public CredentialCopyOptionMode CredentialCopyOption { get; set; }

        /// <summary>
        /// Array form of the custom installation paths for XmlSerializer. The setter clears the
        /// list first and returns on null, leaving it empty; otherwise it skips each entry whose
        /// Path is null or empty. Example: entries with paths "a", "" and null keep only "a". The
        /// getter copies the list as it stands.
        /// </summary>
        [SafeForExport]
        public CustomInstallationPath[] CustomInstallationPathArray
        {
            get => customInstallationPathList.ToArray();
            set
            {
                customInstallationPathList.Clear();

                if (value == null)
                {
                    return;
                }

                foreach (var entry in value)
                {
                    if (!string.IsNullOrEmpty(entry.Path))
                    {
                        customInstallationPathList.Add(entry);
                    }
                }
            }
        }

        /// <summary>
        /// Live list shared with the array property above; [XmlIgnore] keeps it from being written
        /// a second time. Entries added through it are not checked for an empty Path, since that
        /// check runs only when the array is assigned.
        /// </summary>
        [XmlIgnore]
        public List<CustomInstallationPath> CustomInstallationPathList => customInstallationPathList;

        /// <summary>
        /// Hands out the readonly customToolList instance; [XmlIgnore] keeps XmlSerializer from
        /// writing it through this property.
        /// </summary>
        [XmlIgnore]
        public SortableBindingList<ApplicationToolCustom> CustomToolList => customToolList;

        [DefaultValue("")]
        [SafeForExport]
        public string DamewareInstallationPath { get; set; }

        [DefaultValue(DataSourceLocation.UserSpecificApplicationPath)]
        public DataSourceLocation DataSourceLocation { get; set; }

        [DefaultValue(AmazonRegionEndpoint.USEast1)]
        public AmazonRegionEndpoint DefaultAWSConsoleRegion { get; set; }

        [DefaultValue("localhost")]
        public string DefaultCertificateCommonName { get; set; }

        [DefaultValue(CertificateKeySize.Bits2048)]
        public CertificateKeySize DefaultCertificateKeySize { get; set; }

        [DefaultValue(DefaultBoolean.True)]
        public DefaultBoolean DefaultConnectionTabVisibility { get; set; }

        [DefaultValue(DefaultEntryAction.Default)]
        public DefaultEntryAction DefaultContactAction { get; set; }

        [DefaultValue(DefaultEntryAction.Default)]
        public DefaultEntryAction DefaultDataEntryAction { get; set; }

        [DefaultValue(ConnectionDisplayMode.Embedded)]
        public ConnectionDisplayMode DefaultDataEntryDisplayMode { get; set; }

        [DefaultValue(DefaultEntryAction.Default)]
        public DefaultEntryAction DefaultDocumentAction { get; set; }

        [DefaultValue(DisplayMonitor.Automatic)]
        public DisplayMonitor DefaultDisplayMonitor { get; set; }

        [DefaultValue("")]
        public string DefaultImagePath { get; set; }

        [DefaultValue(DefaultEntryAction.Default)]
        public DefaultEntryAction DefaultMacroAction { get; set; }

        [DefaultValue(PuttyApplication.SSHShell)]
        public PuttyApplication DefaultPuttyApplication { get; set; }

        [DefaultValue(RDPClientSpec.Adaptive)]
        public RDPClientSpec DefaultRDPClientSpec { get; set; }

        [DefaultValue(DefaultEntryAction.Default)]
        public DefaultEntryAction DefaultSessionAction { get; set; }

        [DefaultValue(RibbonTabType.Auto)]
        public RibbonTabType DefaultTabSelectedOnConnection { get; set; }

        [DefaultValue(RibbonTabType.Auto)]
        public RibbonTabType DefaultTabSelectedOnItemSelect { get; set; }

        [DefaultValue("")]
        public string DefaultTemplatePath { get; set; }

        [DefaultValue(VNCSelectDisplayMode.ExeThenActiveX)]
        public VNCSelectDisplayMode DefaultVNCSelectDisplayMode { get; set; }

        [DefaultValue(DefaultEntryAction.Default)]
        public DefaultEntryAction DefaultVPNAction { get; set; }

        [DefaultValue(WebBrowserApplication.InternetExplorer)]
        public WebBrowserApplication DefaultWebBrowserApplication { get; set; }

        [DefaultValue(300)]
        public int DetailsRefreshDelay { get; set; }

        [DefaultValue(false)]
        public bool DisableAutoUpdate { get; set; }

        [DefaultValue(false)]
        public bool DisableCustomImages { get; set; }

        [DefaultValue(DefaultBoolean.Default)]
        public DefaultBoolean EdgeAllowSingleSignOnUsingOSPrimaryAccount { get; set; }

        [DefaultValue(false)]
        public bool EnableOpenH264Decoding { get; set; }

        [DefaultValue(false)]
        public bool DisableEmbedded32ShellExecute { get; set; }

        [DefaultValue(false)]
        public bool DisableEmbeddedRDPErrorMessage { get; set; }

        [DefaultValue(false)]
        public bool DisableEscapeCloseHotKey { get; set; }

        [DefaultValue(false)]
        public bool DisableExecuteTypingMacroBalloon { get; set; }

        [DefaultValue(false)]
        public bool DisableFaviconCache { get; set; }

        [DefaultValue(false)]
        public bool DisableHDPIScaling { get; set; }

        [DefaultValue(false)]
        public bool DisableLockFileMenu { get; set; }

        [DefaultValue(false)]
        public bool DisableLockRibbonQuickToolBar { get; set; }

        [DefaultValue(false)]
        public bool DisableLogoffConfirmationMessage { get; set; }

        [DefaultValue(false)]
        public bool DisableOpenOnEnterKey { get; set; }

        [DefaultValue(false)]
        public bool DisableRDPLocalDevices { get; set; }
        [DefaultValue(false)]
        public bool DisableRDPVirtualChannel { get; set; }

        [DefaultValue(false)]
        public bool DisableRDPWinposstr { get; set; }

        [DefaultValue(false)]
        public bool DisableRibbonQuickToolBar { get; set; }

        [DefaultValue(false)]
        public bool DisableSmartAutoExpandFilter { get; set; }

        [DefaultValue(false)]
        public bool DisableTreeListHorizontalScrollBar { get; set; }

        [DefaultValue(false)]
        public bool DontShowVaultContentTypeSelection { get; set; }

        [DefaultValue(DoubleClickOnTabAction.None)]
        public DoubleClickOnTabAction DoubleClickOnTabAction { get; set; }

        [DefaultValue("")]
        public string DownloadRecordingPath { get; set; }

        [DefaultValue(DuoCapability.Callback)]
        public DuoCapability DuoAutoCapability { get; set; }

        /// <summary>
        /// Backed by a field that starts as a new configuration object rather than null.
        /// ShouldSerializeDuplicateEntryReportConfiguration reads IsEmpty on it, so it is written
        /// only when the configuration is not empty.
        /// </summary>
        public DuplicateEntryReportConfiguration DuplicateEntryReportConfiguration
        {
            get => duplicateEntryReportConfiguration;
            set => duplicateEntryReportConfiguration = value;
        }

        /// <summary>
        /// [XmlArray] writes this list under the element name DwlKeyArray, not the property name,
        /// so the property can be renamed without changing the file format as long as the attribute
        /// keeps that name. The setter clears the list and leaves it empty on null; entries are
        /// copied as given, with no trimming or filtering.
        /// </summary>
        [XmlArray("DwlKeyArray")]
        public string[] DwlKeyArrayLegacy
        {
            get => dwlKeys.ToArray();
            set
            {
                dwlKeys.Clear();
                if (value == null)
                {
                    return;
                }

                dwlKeys.AddRange(value);
            }
        }

        [DefaultValue(1200)]
        public int EmbeddedDelay { get; set; }

        [DefaultValue(310)]
        public int EmbeddedSplitterDistance { get; set; }

        [DefaultValue(true)]
        public bool EnablePluginsInEmbeddedChrome { get; set; }

        [DefaultValue(false)]
        public bool EnableRebexLogging { get; set; }

        [DefaultValue(true)]
        public bool EnsureKeePassPresent { get; set; }

        [DefaultValue(false)]
        public bool ExcludeDisabledAndExpired { get; set; }

        /// <summary>
        /// Like CustomInstallationPathArray but without filtering: the setter clears the override
        /// list, returns on null, and otherwise appends each entry, including ones whose Path is
        /// empty.
        /// </summary>
        [SafeForExport]
        public CustomInstallationPath[] ExecutableOverrideArray
        {
            get => ExecutableOverrideList.ToArray();
            set
            {
                ExecutableOverrideList.Clear();

                if (value == null)
                {
                    return;
                }

                ExecutableOverrideList.AddRange(value);
            }
        }

        /// <summary>
        /// Live list behind ExecutableOverrideArray, hidden from the serializer;
        /// ResetInstallationPaths clears it.
        /// </summary>
        [XmlIgnore]
        public List<CustomInstallationPath> ExecutableOverrideList => executableOverrideList;

        [DefaultValue(false)]
        public bool ExpandSelectionTreeView { get; set; }

        [DefaultValue(false)]
        public bool FavoriteApplyFilter { get; set; }

        [DefaultValue(true)]
        public bool FavoriteListViewShowGroups { get; set; }

        [DefaultValue("")]
        [SafeForExport]
        public string FilezillaInstallationPath { get; set; }

        /// <summary>
        /// The getter copies Filters but drops entries that are null, empty or only whitespace,
        /// using NullToEmpty and Trim for the test; surviving entries keep their own spacing.
        /// Example: [" web ", " ", null] saves as [" web "]. The setter stores incoming strings
        /// unchanged after clearing, so blanks can sit in the live list until the next save.
        /// Because ShouldSerializeFilterArray tests the filtered getter, a list holding only blanks
        /// is not written at all.
        /// </summary>
        public string[] FilterArray
        {
            get
            {
                var retVal = new List<string>();

                foreach (var filter in Filters)
                {
                    if (!string.IsNullOrEmpty(filter.NullToEmpty().Trim()))
                    {
                        retVal.Add(filter);
                    }
                }

                return retVal.ToArray();
            }
            set
            {
                filters.Clear();

                if (value == null)
                {
                    return;
                }

                foreach (var filter in value)
                {
                    filters.Add(filter);
                }
            }
        }

        [DefaultValue(300)]
        public int FilterInterval { get; set; }

        /// <summary>
        /// Live filter list used by the program; [XmlIgnore] keeps it out of the file, where
        /// FilterArray stands in for it.
        /// </summary>
        [XmlIgnore]
        public SortableBindingList<string> Filters => filters;

        [XmlIgnore]
        public SortableBindingList<string> LogMessageFilters => logMessageFilters;

        /// <summary>
        /// Files to delete at the next start.
        /// </summary>
        public List<string> DeleteOnStartUp => deleteOnStartUp;

        /// <summary>
        /// Array form of excludedTypes. The getter copies; the setter clears, then appends the
        /// incoming strings unless value is null. ShouldSerializeExcludedTypes omits it when the
        /// copy is empty.
        /// </summary>
        public string[] ExcludedTypes
        {
            get => excludedTypes.ToArray();
            set
            {
                excludedTypes.Clear();
                if (value != null)
                    excludedTypes.AddRange(value);
            }
        }

        [DefaultValue(false)]
        public bool FilterTreeListOnlyOnEnterKey { get; set; }

        [DefaultValue(false)]
        public bool FilterTreeListOnlyOnEnterKeySearchOption { get; set; }

        [DefaultValue("")]
        [SafeForExport]
        public string FirefoxInstallationPath { get; set; }

        [DefaultValue(false)]
        public bool FocusListByDefault { get; set; }

        [DefaultValue(true)]
        public bool ForceFullReconnectWithRDPGateway { get; set; }

        [DefaultValue(true)]
        public bool ForceRestoreWithDesktopShortcut { get; set; }

        [DefaultValue(false)]
        public bool ForceShowSessionListAtStartup { get; set; }

        [DefaultValue(ConnectionLogGridDateKind.DateCreated)]
        public ConnectionLogGridDateKind FreConnectionLogListGridDateKind { get; set; }

        [DefaultValue(FreeRDPGatewayTransport.Auto)]
        public FreeRDPGatewayTransport FreeRDPGatewayTransport { get; set; }

        [DefaultValue("")]
        [SafeForExport]
        public string GoogleChromeInstallationPath { get; set; }

        [DefaultValue(true)]
        public bool GrabInput { get; set; }

        [DefaultValue(250)]
        public int GroupDashboardDisplayMax { get; set; }

        [DefaultValue(GroupDashboardDisplayMode.AllSubConnections)]
        public GroupDashboardDisplayMode GroupDashboardDisplayMode { get; set; }

        [DefaultValue(false)]
        public bool HDPIForceScaleToolStrip { get; set; }

        [DefaultValue(false)]
        public bool HideConnectionAttachmentsPanel { get; set; }

        [DefaultValue(false)]
        public bool HideConnectionConfluencePanel { get; set; }

        [DefaultValue(false)]
        public bool HideConnectionDocumentationPanel { get; set; }

        [DefaultValue(false)]
        public bool HideConnectionInformationPanel { get; set; }

        [DefaultValue(false)]
        public bool HideConnectionLogsPanel { get; set; }

        [DefaultValue(false)]
        public bool HideConnectionMacroScriptPanel { get; set; }

        [DefaultValue(false)]
        public bool HideConnectionOverviewPanel { get; set; }

        [DefaultValue(false)]
        public bool HideConnectionPermissionsPanel { get; set; }

        [DefaultValue(false)]
        public bool HideConnectionRecordingsPanel { get; set; }

        [DefaultValue(false)]
        public bool HideConnectionRemoteManagementPanel { get; set; }

        [DefaultValue(false)]
        public bool HideContactConfluencePanel { get; set; }

        [DefaultValue(false)]
        public bool HideContactAttachmentsPanel { get; set; }

        [DefaultValue(false)]
        public bool HideContactDocumentationPanel { get; set; }

        [DefaultValue(false)]
        public bool HideContactOverviewPanel { get; set; }

        [DefaultValue(false)]
        public bool HideContactPermissionsPanel { get; set; }

        [DefaultValue(false)]
        public bool HideCredentialAttachmentsPanel { get; set; }

        [DefaultValue(false)]
        public bool HideCredentialConfluencePanel { get; set; }

        [DefaultValue(false)]
        public bool HideCredentialDocumentationPanel { get; set; }

        [DefaultValue(false)]
        public bool HideCredentialLogsPanel { get; set; }

        [DefaultValue(false)]
        public bool HideCredentialOverviewPanel { get; set; }

        [DefaultValue(false)]
        public bool HideCredentialPermissionsPanel { get; set; }

        [DefaultValue(false)]
        public bool HideCredentialReferencedByPanel { get; set; }

        [DefaultValue(false)]
        public bool HideDataEntryConfluencePanel { get; set; }

        [DefaultValue(false)]
        public bool HideDataEntryAttachmentsPanel { get; set; }

        [DefaultValue(false)]
        public bool HideDataEntryDocumentationPanel { get; set; }

        [DefaultValue(false)]
        public bool HideDataEntryInformationPanel { get; set; }

        [DefaultValue(false)]
        public bool HideDataEntryLogsPanel { get; set; }

        [DefaultValue(false)]
        public bool HideDataEntryOverviewPanel { get; set; }

        [DefaultValue(false)]
        public bool HideDataEntryPermissionsPanel { get; set; }

        [DefaultValue(false)]
        public bool HideDataEntrySummaryPanel { get; set; }

        [DefaultValue(false)]
        public bool HideDocumentAttachmentsPanel { get; set; }

        [DefaultValue(false)]
        public bool HideDocumentConfluencePanel { get; set; }

        [DefaultValue(false)]
        public bool HideDocumentDocumentationPanel { get; set; }

        [DefaultValue(false)]
        public bool HideDocumentOverviewPanel { get; set; }

        [DefaultValue(false)]
        public bool HideDocumentPermissionsPanel { get; set; }

        [DefaultValue(false)]
        public bool HideEntryCountLabel { get; set; }

        [DefaultValue(false)]
        public bool HideGroupConfluencePanel { get; set; }

        [DefaultValue(false)]
        public bool HideGroupAttachmentsPanel { get; set; }

        [DefaultValue(false)]
        public bool HideGroupDocumentationPanel { get; set; }

        [DefaultValue(false)]
        public bool HideGroupEntriesPanel { get; set; }

        [DefaultValue(false)]
        public bool HideGroupOverviewPanel { get; set; }

        [DefaultValue(false)]
        public bool HideGroupPermissionsPanel { get; set; }

        [DefaultValue(false)]
        public bool HideMacroScriptToolConfluencePanel { get; set; }

        [DefaultValue(false)]
        public bool HideMacroScriptToolDocumentationPanel { get; set; }

        [DefaultValue(false)]
        public bool HideMacroScriptToolOverviewPanel { get; set; }

        [DefaultValue(false)]
        public bool HideMacroScriptToolPermissionsPanel { get; set; }

        [DefaultValue(false)]
        public bool HideRootAdministrationPanel { get; set; }

        [DefaultValue(false)]
        public bool HideRootRecordingsPanel { get; set; }

        [DefaultValue(false)]
        public bool HideRootLogsPanel { get; set; }

        [DefaultValue(false)]
        public bool HideRootAttachmentsPanel { get; set; }

        [DefaultValue(false)]
        public bool HideRootDocumentationPanel { get; set; }

        [DefaultValue(false)]
        public bool HideRootOverviewPanel { get; set; }

        [DefaultValue(false)]
        public bool HideRootPermissionsPanel { get; set; }

        [DefaultValue(false)]
        public bool HideRootConfluencePanel { get; set; }

        [DefaultValue(false)]
        public bool HideSmartFolderEntriesPanel { get; set; }

        [DefaultValue(false)]
        public bool HideSmartFolderOverviewPanel { get; set; }

        [DefaultValue(false)]
        public bool HideTabStripPageIcons { get; set; }

        [DefaultValue(false)]
        public bool HideUsernameLabel { get; set; }

        [DefaultValue(false)]
        public bool HideVersionLabel { get; set; }

        [DefaultValue(false)]
        public bool HideVPNAttachmentsPanel { get; set; }

        [DefaultValue(false)]
        public bool HideVPNConfluencePanel { get; set; }

        [DefaultValue(false)]
        public bool HideVPNDocumentationPanel { get; set; }

        [DefaultValue(false)]
        public bool HideVPNLogsPanel { get; set; }

        [DefaultValue(false)]
        public bool HideVPNOverviewPanel { get; set; }

        [DefaultValue(false)]
        public bool HideVPNPermissionsPanel { get; set; }

        [DefaultValue(false)]
        public bool HideVPNReferencedByPanel { get; set; }

        [DefaultValue(false)]
        public bool HighlightActiveTab { get; set; }

        [DefaultValue("")]
        public string HpRGSInstallationPath { get; set; }

        [DefaultValue("")]
        [SafeForExport]
        public string HyperVInstallationPath { get; set; }

        [DefaultValue(true)]
        public bool CheckForServerCertificateRevocation { get; set; }

        [DefaultValue(IntelAMTKVMRedirectionType.VNC)]
        public IntelAMTKVMRedirectionType IntelAMTKVMRedirectionType { get; set; }

        [DefaultValue(3)]
        public int IsOnlineVPNPacketCount { get; set; }

        [DefaultValue(60)]
        public int KeePassDelay { get; set; }

        [DefaultValue("")]
        [SafeForExport]
        public string KeePassInstallationPath { get; set; }

        [DefaultValue(TriStateBoolean.False)]
        public TriStateBoolean KeePassOnlyFilterOnEnter { get; set; }

        [DefaultValue(2000)]
        public int KeepOpenedOnDisconnectPingWait { get; set; }

        [DefaultValue(true)]
        public bool KeepSelectionOnClearFilter { get; set; }

        [DefaultValue(false)]
        public bool LargeFont { get; set; }

        [DefaultValue(true)]
        public bool LastPassIsDesktopMode { get; set; }

        [DefaultValue(0)]
        public int LastSizeOfAddOnInfos { get; set; }

        [DefaultValue(true)]
        public bool LoadSessionToolInSessions { get; set; }

        [DefaultValue(DateFilter.All)]
        public DateFilter LocalLogDateFilter { get; set; }

        [DefaultValue(true)]
        public bool LocalLogDateUsed { get; set; }

        [DefaultValue(false)]
        public bool LocalLogErrorSilentUsed { get; set; }

        [DefaultValue(false)]
        public bool LocalLogErrorUsed { get; set; }

        [DefaultValue(false)]
        public bool LocalLogFatalErrorUsed { get; set; }

        [DefaultValue(false)]
        public bool LocalLogInfoUsed { get; set; }

        [DefaultValue("")]
        public string LocalLogMessage { get; set; }

        [DefaultValue(false)]
        public bool LocalLogMessageUsed { get; set; }

        [DefaultValue("")]
        public string LocalLogVersion { get; set; }

        [DefaultValue(false)]
        public bool LocalLogVersionUsed { get; set; }

        [DefaultValue(false)]
        public bool LockIntegratedSecurityForceCurrentlyLoggedOnUser { get; set; }

        [DefaultValue(DateFilter.All)]
        public DateFilter LogConnectionDateFilter { get; set; }

        [DefaultValue(false)]
        public bool LogConnectionDateFilterGetAll { get; set; }

        [DefaultValue(DateFilter.All)]
        public DateFilter LogGlobalDateFilter { get; set; }

        [DefaultValue(ConnectionLogGridDateKind.DateCreated)]
        public ConnectionLogGridDateKind LogGlobalDateKind { get; set; }

        [DefaultValue(true)]
        public bool LogGlobalDateUsed { get; set; }

        [DefaultValue("")]
        public string LogGlobalGroupName { get; set; }

        [DefaultValue("")]
        public string LogGlobalMachineName { get; set; }

        [DefaultValue("")]
        public string LogGlobalMessage { get; set; }

        [DefaultValue("")]
        public string LogGlobalOnCloseComments { get; set; }

        [DefaultValue("")]
        public string LogGlobalOnOpenComments { get; set; }

        [DefaultValue("")]
        public string LogGlobalUserName { get; set; }

        [DefaultValue(DateFilter.Today)]
        public DateFilter LoginAttemptDateFilter { get; set; }

        [DefaultValue(true)]
        public bool LoginAttemptDateUsed { get; set; }

        [DefaultValue("")]
        public string LoginAttemptFailType { get; set; }

        [DefaultValue("")]
        public string LoginAttemptIP { get; set; }

        [DefaultValue("")]
        public string LoginAttemptPlatform { get; set; }

        [DefaultValue("")]
        public string LoginAttemptSource { get; set; }

        [DefaultValue("")]
        public string LoginAttemptUserName { get; set; }

        [DefaultValue(400)]
        public int LogMeInProcessTime { get; set; }

        /// <summary>
        /// Same scheme as FilterArray, applied to logMessageFilters: null or blank entries are
        /// dropped only on the way out, and an all-blank list is not written.
        /// </summary>
        public string[] LogMessageFiltersArray
        {
            get
            {
                var retVal = new List<string>();

                foreach (var filter in LogMessageFilters)
                {
                    if (!string.IsNullOrEmpty(filter.NullToEmpty().Trim()))
                    {
                        retVal.Add(filter);
                    }
                }

                return retVal.ToArray();
            }
            set
            {
                logMessageFilters.Clear();

                if (value == null)
                {
                    return;
                }

                foreach (var filter in value)
                {
                    logMessageFilters.Add(filter);
                }
            }
        }

        [DefaultValue(10)]
        public int LogOnCloseCommentsFilterMaxItem { get; set; }

        /// <summary>
        /// Live list of close-comment filters, saved through LogOnCloseCommentsFiltersArray.
        /// LogOnCloseCommentsFilterMaxItem is a separate setting; nothing in this class trims the
        /// list to that count.
        /// </summary>
        [XmlIgnore]
        public SortableBindingList<string> LogOnCloseCommentsFilters => logOnCloseCommentsFilters;

        /// <summary>
        /// Drops null and whitespace-only comments when saving and stores loaded comments
        /// unchanged, the same as FilterArray.
        /// </summary>
        public string[] LogOnCloseCommentsFiltersArray
        {
            get
            {
                var retVal = new List<string>();

                foreach (var filter in LogOnCloseCommentsFilters)
                {
                    if (!string.IsNullOrEmpty(filter.NullToEmpty().Trim()))
                    {
                        retVal.Add(filter);
                    }
                }

                return retVal.ToArray();
            }
            set
            {
                logOnCloseCommentsFilters.Clear();

                if (value == null)
                {
                    return;
                }

                foreach (var comment in value)
                {
                    logOnCloseCommentsFilters.Add(comment);
                }
            }
        }

        [DefaultValue(10)]
        public int LogOnOpenCommentsFilterMaxItem { get; set; }

        [XmlIgnore]
        public SortableBindingList<string> LogOnOpenCommentsFilters => logOnOpenCommentsFilters;

        /// <summary>
        /// Open-comment counterpart of LogOnCloseCommentsFiltersArray, with the same save-time
        /// dropping of blank entries and the same clear-then-append load.
        /// </summary>
        public string[] LogOnOpenCommentsFiltersArray
        {
            get
            {
                var retVal = new List<string>();

                foreach (var filter in LogOnOpenCommentsFilters)
                {
                    if (!string.IsNullOrEmpty(filter.NullToEmpty().Trim()))
                    {
                        retVal.Add(filter);
                    }
                }

                return retVal.ToArray();
            }
            set
            {
                logOnOpenCommentsFilters.Clear();

                if (value == null)
                {
                    return;
                }

                foreach (var comment in value)
                {
                    logOnOpenCommentsFilters.Add(comment);
                }
            }
        }

        [DefaultValue(0)]
        public int MainFormMinimalHeight { get; set; }

        [DefaultValue(0)]
        public int MainFormMinimalWidth { get; set; }

        [DefaultValue(false)]
        public bool MinimizeOnClose { get; set; }

        [DefaultValue(false)]
        public bool MinimizeOnOpenExternal { get; set; }

        [DefaultValue(OpenConnectionMode.Session)]
        public OpenConnectionMode NavBarDefaultOpenConnectionMode { get; set; }

        [DefaultValue(false)]
        public bool NetworkScanEditImported { get; set; }

        [DefaultValue(false)]
        public bool NewTwoFactorUpgrade { get; set; }

        [DefaultValue(7)]
        public int NotificationDelay { get; set; }

        [DefaultValue(false)]
        public bool OfflineNtfsEncryption { get; set; }

        [DefaultValue(10 * 1000)]
        public int OpenedConnectionAutoRefreshInterval { get; set; }

        [DefaultValue(true)]
        public bool OpenSessionShortcutSilent { get; set; }

        /// <summary>
        /// OptionsLoaded has no [DefaultValue] and no ShouldSerialize method, so XmlSerializer
        /// writes it on every save and sets it from the file on load.
        /// </summary>
        public bool OptionsLoaded { get; set; }

        [DefaultValue(PasswordManagerProFilterMode.Prefer)]
        public PasswordManagerProFilterMode PasswordManagerProFilterMode { get; set; }

        [DefaultValue("")]
        public string PasswordVaultManagerInstallationPath { get; set; }

        [DefaultValue("")]
        public string PCAnywhereInstallationPath { get; set; }

        [DefaultValue("")]
        public string PCAnywherePath { get; set; }

        [DefaultValue(false)]
        public bool PersonalApplyFilter { get; set; }

        [DefaultValue(false)]
        public bool PingBeforeLoadFromInventory { get; set; }

        [DefaultValue(PingConnectionMode.IcmpOnly)]
        public PingConnectionMode PingConnectionMode { get; set; }

        [DefaultValue(false)]
        public bool PingContinuousUndocked { get; set; }

        [DefaultValue(500)]
        public int PingContinuousWaitTime { get; set; }

        [DefaultValue(true)]
        public bool PortGeneratorBoundaries { get; set; }

        [DefaultValue(1024)]
        public int PortGeneratorFromValue { get; set; }

        [DefaultValue(false)]
        public bool PortGeneratorIncludePortsUsedInSessions { get; set; }

        [DefaultValue(false)]
        public bool PortGeneratorIncludeRegisteredPorts { get; set; }

        [DefaultValue(false)]
        public bool PortGeneratorIncludeWellKnownPorts { get; set; }

        [DefaultValue(65535)]
        public int PortGeneratorToValue { get; set; }

        [DefaultValue(5)]
        public int PortScanTimeout { get; set; }

        [DefaultValue(192)]
        public int PowerShellBufferSizeCols { get; set; }

        [DefaultValue(4000)]
        public int PowerShellBufferSizeRows { get; set; }

        [DefaultValue(PowerShellExecutionMode.ConsoleLess)]
        public PowerShellExecutionMode PowerShellExecutionMode { get; set; }

        [DefaultValue("")]
        [SafeForExport]
        public string PowerShellInstallationPath { get; set; }

        [DefaultValue(192)]
        public int PowerShellWindowSizeCols { get; set; }

        [DefaultValue(84)]
        public int PowerShellWindowSizeRows { get; set; }

        [DefaultValue(true)]
        public bool ProfilerShowByThread { get; set; }

        [DefaultValue(true)]
        public bool PromptForCredentialsOnEmptyPrivateVaultSearchResult { get; set; }

        [DefaultValue("")]
        [SafeForExport]
        public string PSExecInstallationPath { get; set; }

        [DefaultValue("")]
        [SafeForExport]
        public string PuttyInstallationPath { get; set; }

        /// <summary>
        /// Live quick-connect history, saved through QuickConnectArray. QuickConnectMaxItem and
        /// QuickConnectSorted are not applied anywhere in this class; the list holds whatever
        /// callers add, in their order.
        /// </summary>
        [XmlIgnore]
        public SortableBindingList<string> QuickConnect => quickConnect;

        /// <summary>
        /// Saves only non-blank entries in their current order; loading appends each stored entry
        /// as-is after clearing. With ShouldSerializeQuickConnectArray, an empty or all-blank
        /// history leaves no element in the file, and a reload then starts from an empty list.
        /// </summary>
        public string[] QuickConnectArray
        {
            get
            {
                var retVal = new List<string>();

                foreach (var entry in QuickConnect)
                {
                    if (!string.IsNullOrEmpty(entry.NullToEmpty().Trim()))
                    {
                        retVal.Add(entry);
                    }
                }

                return retVal.ToArray();
            }
            set
            {
                quickConnect.Clear();

                if (value == null)
                {
                    return;
                }

                foreach (var entry in value)
                {
                    quickConnect.Add(entry);
                }
            }
        }

        [DefaultValue(10)]
        public int QuickConnectMaxItem { get; set; }

        [DefaultValue("")]
        public string QuickConnectPrefix { get; set; }

        [DefaultValue(true)]
        public bool QuickConnectSorted { get; set; }

        [DefaultValue("")]
        [SafeForExport]
        public string RadminInstallationPath { get; set; }

        [DefaultValue("")]
        public string RDClientAdditionalParameters { get; set; }

        [DefaultValue("")]
        [SafeForExport]
        public string RDClientInstallationPath { get; set; }

        [DefaultValue(ApplicationIntegrationMode.OnlyForRemoteApp)]
        public ApplicationIntegrationMode RDPApplicationIntegrationMode { get; set; }

        [DefaultValue(false)]
        public bool RDPDisableRunDialogCheck { get; set; }

        [DefaultValue("")]
        public string RDPKeyboardLayout { get; set; }

        [DefaultValue(DefaultBoolean.False)]
        public DefaultBoolean RDPLoadAddOnsMode { get; set; }

        [DefaultValue(false)]
        public bool RDPLogOffDisableOnMultipleSelection { get; set; }

        [DefaultValue(RDPLogOffMethod.RDP)]
        public RDPLogOffMethod RDPLogOffMethod { get; set; }

        [DefaultValue(ReconnectMode.Smart)]
        public ReconnectMode RDPReconnectMode { get; set; }

        [DefaultValue(true)]
        public bool RDPReconnectOnWorkAreaMonitorChange { get; set; }

        [DefaultValue(DefaultBoolean.False)]
        public DefaultBoolean RDPSendInputAsUnicode { get; set; }

        [DefaultValue(RDPVersion.HighestAvailable)]
        public RDPVersion RDPVersion { get; set; }

        [DefaultValue(false)]
        public bool ReconnectOnDoubleClick { get; set; }

        [DefaultValue(false)]
        public bool RedirectCrmToStaging { get; set; }

        [DefaultValue("")]
        public string RemoteAssistanceInstallationPath { get; set; }

        [DefaultValue(DateFilter.Today)]
        public DateFilter RemoteEventDateFilter { get; set; }

        [DefaultValue(RemoteEventLog.Application)]
        public RemoteEventLog RemoteEventLog { get; set; }

        [DefaultValue(RemoteEventType.All)]
        public RemoteEventType RemoteEventType { get; set; }

        /// <summary>
        /// Array form of the reports list. The getter copies and the setter clears, returns on
        /// null, and otherwise appends all reports as given. ShouldSerializeReportsArray checks
        /// reports.Count directly instead of building this copy.
        /// </summary>
        public OptionReport[] ReportsArray
        {
            get => reports.ToArray();
            set
            {
                reports.Clear();
                if (value == null)
                {
                    return;
                }

                reports.AddRange(value);
            }
        }

        [DefaultValue(RepositoryLocation.UserSpecificApplicationPath)]
        public RepositoryLocation RepositoryLocation { get; set; }

        [DefaultValue(true)]
        public bool ResetFilterSettings { get; set; }

        [DefaultValue(true)]
        public bool ResetFormsPlacement { get; set; }

        [DefaultValue(true)]
        public bool ResetNavigationPaneLayout { get; set; }

        [DefaultValue(true)]
        public bool ResetQuickAccessToolBarLayout { get; set; }

        [DefaultValue(true)]
        public bool ResetTreeColumns { get; set; }

        [DefaultValue(true)]
        public bool ResetWindowsLayout { get; set; }

        [DefaultValue("")]
        [SafeForExport]
        public string SafariInstallationPath { get; set; }

        [XmlIgnore]
        public List<LogFilter> SavedLogFilterList => savedLogFilterList;

        /// <summary>
        /// Only null filters are dropped when saving. On load each incoming filter, null included,
        /// is appended after the list is cleared, so a null can sit in SavedLogFilterList until the
        /// next save.
        /// </summary>
        public LogFilter[] SavedLogFilterArray
        {
            get
            {
                var retVal = new List<LogFilter>();

                foreach (var filter in SavedLogFilterList)
                {
                    if (filter != null)
                    {
                        retVal.Add(filter);
                    }
                }

                return retVal.ToArray();
            }
            set
            {
                savedLogFilterList.Clear();

                if (value == null)
                {
                    return;
                }

                foreach (var filter in value)
                {
                    savedLogFilterList.Add(filter);
                }
            }
        }

        [DefaultValue(94)]
        public int ScreenshotJpegQuality { get; set; }

        [DefaultValue(ConnectionCategory.Regular)]
        public ConnectionCategory SelectedNewEntryConnectionCategory { get; set; }

        [DefaultValue(false)]
        public bool TerminalSendOptionAsAlt { get; set; }

        [DefaultValue(WebBrowserApplication.InternetExplorer)]
        public WebBrowserApplication ServerRemoteManagementWebBrowserApplication { get; set; }

        [DefaultValue(true)]
        public bool ServerRemoteManagementWebBrowserEmbedded { get; set; }

        [DefaultValue(SessionRecordingVisualIndicatorMode.None)]
        public SessionRecordingVisualIndicatorMode SessionRecordingVisualIndicatorMode { get; set; }

        public ShortcutDefinition[] ShortcutDefinitions
        {
            get => shortcutDefinitions.ToArray();
            set
            {
                shortcutDefinitions.Clear();

                // Copy only if the value is not null or empty so that we don't destroy the default values.
                // The array will be empty if we only have default values and nothing was changed.
                if (!value.IsNullOrEmpty())
                {
                    shortcutDefinitions.AddRange(value);
                }
            }
        }

        [DefaultValue(false)]
        public bool ShowAdvancedPVMEntry { get; set; }

        /// <summary>
        /// Read-only and computed from DebugLevel, so XmlSerializer does not write it. It is true
        /// only when DebugLevel is exactly 10; 9 or 11 both give false.
        /// </summary>
        public bool ShowCommandLineParams => this.DebugLevel == 10;

        [DefaultValue(false)]
        public bool ShowCopyActionsInSessionDashboard { get; set; }

        [DefaultValue(false)]
        public bool ShowContactSubConnections { get; set; }

        [DefaultValue(true)]
        public bool ShowCredentialInTrayIcon { get; set; }

        [DefaultValue(false)]
        public bool ShowCredentialSubConnections { get; set; }

        [DefaultValue(true)]
        public bool ShowFilterDialogOnDoubleClick { get; set; }

        [DefaultValue(false)]
        public bool ShowFooterEmbedded { get; set; }

        [DefaultValue(true)]
        public bool ShowFooterSectionPane { get; set; }

        [DefaultValue(false)]
        public bool ShowGroupInTabTitle { get; set; }

        [DefaultValue(true)]
        public bool ShowHeaderSectionPane { get; set; }

        [DefaultValue(false)]
        public bool ShowLiveSession { get; set; }

        [DefaultValue(false)]
        public bool ShowOnlyFavoriteInTrayIcon { get; set; }

        [DefaultValue(false)]
        public bool ShowPingTimeStamps { get; set; }

        [DefaultValue(true)]
        public bool ShowSplashscreen { get; set; }

        [DefaultValue(true)]
        public bool ShowSubTemplateInAddEntry { get; set; }

        [DefaultValue(false)]
        public bool ShowSyncSubConnections { get; set; }

        [DefaultValue(true)]
        public bool ShowTabbedGroupSectionBar { get; set; }

        [DefaultValue(true)]
        public bool ShowTabbedGroupSectionPane { get; set; }

        [DefaultValue(true)]
        public bool ShowTabbedSectionPane { get; set; }

        [DefaultValue(false)]
        public bool ShowTabTitleGroupInApplicationBar { get; set; }

        [DefaultValue(true)]
        public bool ShowTabTitleInApplicationBar { get; set; }

        [DefaultValue(false)]
        public bool ShowTreeViewLines { get; set; }

        [DefaultValue(true)]
        public bool ShowWelcomePage { get; set; }

        [DefaultValue("")]
        [SafeForExport]
        public string SkypeInstallationPath { get; set; }

        [DefaultValue("")]
        [SafeForExport]
        public string SNMPInstallationPath { get; set; }

        [DefaultValue("")]
        [SafeForExport]
        public string SonicVPNClientInstallationPath { get; set; }

        [DefaultValue(0)]
        public int SplitterDistance { get; set; }

        /// <summary>
        /// Each terminal colour's [DefaultValue] is one of the COLOR_* constants at the end of the
        /// class, and SetDefaultSSHTerminalColor assigns those same constants, so a colour left at
        /// its default is not written to the file.
        /// </summary>
        [DefaultValue(COLOR_ANSI_BLACK_BOLD)]
        public string SSHTerminalColorBrightBlack { get; set; }

        [DefaultValue(COLOR_ANSI_BLUE_BOLD)]
        public string SSHTerminalColorBrightBlue { get; set; }

        [DefaultValue(COLOR_ANSI_CYAN_BOLD)]
        public string SSHTerminalColorBrightCyan { get; set; }

        [DefaultValue(COLOR_ANSI_GREEN_BOLD)]
        public string SSHTerminalColorBrightGreen { get; set; }

        [DefaultValue(COLOR_ANSI_MAGENTA_BOLD)]
        public string SSHTerminalColorBrightMagenta { get; set; }

        [DefaultValue(COLOR_ANSI_RED_BOLD)]
        public string SSHTerminalColorBrightRed { get; set; }

        [DefaultValue(COLOR_ANSI_WHITE_BOLD)]
        public string SSHTerminalColorBrightWhite { get; set; }

        [DefaultValue(COLOR_ANSI_YELLOW_BOLD)]
        public string SSHTerminalColorBrightYellow { get; set; }

        [DefaultValue(COLOR_CURSOR_COLOR)]
        public string SSHTerminalColorCursorBackground { get; set; }

        [DefaultValue(COLOR_CURSOR_TEXT)]
        public string SSHTerminalColorCursorForeground { get; set; }

        [DefaultValue(COLOR_DEFAULT_BACKGROUND)]
        public string SSHTerminalColorDefaultBackground { get; set; }

        [DefaultValue(COLOR_DEFAULT_FOREGROUND)]
        public string SSHTerminalColorDefaultForeground { get; set; }

        [DefaultValue(COLOR_ANSI_BLACK)]
        public string SSHTerminalColorNormalBlack { get; set; }

        [DefaultValue(COLOR_ANSI_BLUE)]
        public string SSHTerminalColorNormalBlue { get; set; }

        [DefaultValue(COLOR_ANSI_CYAN)]
        public string SSHTerminalColorNormalCyan { get; set; }

        [DefaultValue(COLOR_ANSI_GREEN)]
        public string SSHTerminalColorNormalGreen { get; set; }

        [DefaultValue(COLOR_ANSI_MAGENTA)]
        public string SSHTerminalColorNormalMagenta { get; set; }

        [DefaultValue(COLOR_ANSI_RED)]
        public string SSHTerminalColorNormalRed { get; set; }

        [DefaultValue(COLOR_ANSI_WHITE)]
        public string SSHTerminalColorNormalWhite { get; set; }

        [DefaultValue(COLOR_ANSI_YELLOW)]
        public string SSHTerminalColorNormalYellow { get; set; }

        /// <summary>
        /// The selection colours reuse the default pair swapped: selection background defaults to
        /// COLOR_DEFAULT_FOREGROUND and selection foreground to COLOR_DEFAULT_BACKGROUND, matching
        /// the assignments in SetDefaultSSHTerminalColor.
        /// </summary>
        [DefaultValue(COLOR_DEFAULT_FOREGROUND)]
        public string SSHTerminalColorSelectionBackground { get; set; }

        [DefaultValue(COLOR_DEFAULT_BACKGROUND)]
        public string SSHTerminalColorSelectionForeground { get; set; }

        [DefaultValue("")]
        public string StandardRegistrationDate { get; set; }

        [DefaultValue("")]
        public string StandardRegistrationEmail { get; set; }

        [DefaultValue("")]
        public string StandardRegistrationTag { get; set; }

        /// <summary>
        /// Derived from StartupFormState rather than stored. Setting true switches StartupFormState
        /// to Minimized; setting false does nothing, so it never moves the state away from
        /// Minimized. The serializer reads the getter, and with [DefaultValue(false)] the element
        /// appears only while the state is Minimized. Example: Restore saves no StartMinimized;
        /// Minimized saves StartMinimized true next to StartupFormState Minimized, and reading
        /// either element back yields Minimized.
        /// </summary>
        [DefaultValue(false)]
        public bool StartMinimized
        {
            get => StartupFormState == StartupFormState.Minimized;
            set
            {
                if (value)
                {
                    StartupFormState = StartupFormState.Minimized;
                }
            }
        }

        /// <summary>
        /// The stored startup state that StartMinimized reads and writes. The constructor sets
        /// Restore, matching the [DefaultValue], so Restore is not written.
        /// </summary>
        [DefaultValue(StartupFormState.Restore)]
        public StartupFormState StartupFormState { get; set; }

        [DefaultValue(StartupOnlineState.Restore)]
        public StartupOnlineState StartupOnlineState { get; set; }

        [DefaultValue(10)]
        public int SynchronizerAutomaticRefreshTimer { get; set; }

        [DefaultValue(true)]
        public bool SynchronizerEnableExecution { get; set; }

        [DefaultValue(false)]
        public bool SynchronizerForceAutomaticRefresh { get; set; }

        [DefaultValue(UIElementVisibility.WhenRestore)]
        public UIElementVisibility TaskbarVisibility { get; set; }

        [DefaultValue("")]
        [SafeForExport]
        public string TeamViewerInstallationPath { get; set; }

        [DefaultValue(true)]
        public bool TeamViewerIsIDAutoFormated { get; set; }

        [XmlIgnore]
        public string TeamViewerManagerDatabaseInfo
        {
            get => string.IsNullOrEmpty(TeamViewerManagerSafeDatabaseInfo) ? string.Empty : UnsafeEncryptionManager.Deobfuscate(TeamViewerManagerSafeDatabaseInfo, Key());
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    TeamViewerManagerSafeDatabaseInfo = string.Empty;
                }
                else
                {
                    TeamViewerManagerSafeDatabaseInfo = UnsafeEncryptionManager.Obfuscate(value, Key());
                }
            }
        }

        [DefaultValue(TeamViewerManagerDatabaseType.MsSql)]
        public TeamViewerManagerDatabaseType TeamViewerManagerDatabaseType { get; set; }

        [DefaultValue(false)]
        public bool TeamViewerManagerIgnoreExistingSession { get; set; }

        [DefaultValue("")]
        public string TeamViewerManagerSafeDatabaseInfo { get; set; }

        [DefaultValue(TerminalCursorType.Block)]
        public TerminalCursorType TerminalCursorType { get; set; }

        [DefaultValue(TerminalCursorBlink.On)]
        public TerminalCursorBlink TerminalCursorBlink { get; set; }

        [DefaultValue(12)]
        public int TerminalFontSize { get; set; }

        [DefaultValue("")]
        [SafeForExport]
        public string TightVNCInstallationPath { get; set; }

        [DefaultValue(false)]
        public bool TodoGlobalAutoRefreshChecked { get; set; }

        public string Token
        {
            get
            {
                var token = new SerialToken
                {
                    Serial = RegistrationManager.Serial,
                    SerialJwt = RegistrationManager.GetJwtForSerial(RegistrationManager.Serial),
                    DataSourceID = RegistrationManager.LicenseDatasourceID,
                };

                return UnsafeEncryptionManager.Obfuscate(SerializationUtils.SaveObjectToString(token), Key());
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                value = UnsafeEncryptionManager.Deobfuscate(value, Key());

                var token = SerializationUtils.LoadObjectFromString<SerialToken>(value, true);

                // Only Serial and DataSourceID are copied back; SerialJwt, which the getter
                // computes from the serial, is not read from the loaded token.
                RegistrationManager.Serial = token.Serial;
                RegistrationManager.LicenseDatasourceID = token.DataSourceID;
            }
        }

        [DefaultValue(false)]
        public bool TrayiconIncludeAdhocRDP { get; set; }

        [DefaultValue(true)]
        public bool TrayiconIncludeDataSources { get; set; }

        [DefaultValue(true)]
        public bool TrayiconIncludeExternalTools { get; set; }

        [DefaultValue(true)]
        public bool TrayiconIncludeFilter { get; set; }

        [DefaultValue(true)]
        public bool TrayiconIncludeMaximize { get; set; }

        [DefaultValue(true)]
        public bool TrayiconIncludeMRU { get; set; }

        [DefaultValue(true)]
        public bool TrayiconIncludeOpenedSessions { get; set; }

        [DefaultValue(true)]
        public bool TrayiconIncludePlayList { get; set; }

        [DefaultValue(true)]
        public bool TrayiconIncludeQuickConnect { get; set; }

        [DefaultValue(true)]
        public bool TrayiconIncludeRestore { get; set; }

        [DefaultValue(true)]
        public bool TrayiconIncludeSessions { get; set; }

        [DefaultValue(true)]
        public bool TrayiconIncludeVaults { get; set; }

        [DefaultValue(UIElementVisibility.WhenRestore)]
        public UIElementVisibility TrayiconVisibility { get; set; }

        [DefaultValue(true)]
        public bool TreeViewFullRowSelect { get; set; }

        [DefaultValue(20)]
        public int TreeViewItemHeight { get; set; }

        [DefaultValue(0)]
        public int TreeViewItemIndent { get; set; }

        [DefaultValue("")]
        public string TSXClientInstallationPath { get; set; }

        /// <summary>
        /// Has no [DefaultValue]; ShouldSerializeUILayoutOption writes it only when IsDefault() is
        /// false. The constructor creates a new OptionUILayout, so an omitted element reloads as
        /// that fresh instance.
        /// </summary>
        public OptionUILayout UILayoutOption { get; set; }

        [DefaultValue("")]
        [SafeForExport]
        public string UltraVNCInstallationPath { get; set; }

        /// <summary>
        /// The constructor assigns the same string as this attribute, so the address is written
        /// only after it has been changed.
        /// </summary>
        [DefaultValue("https://daldevel.net/products.htm")]
        public string UpdateRepositoryUri { get; set; }

        /// <summary>
        /// [XmlAnyElement] collects each element in the file that matches no member of this class,
        /// and the serializer writes those elements back on save. Settings this class has no member
        /// for, such as one whose property was renamed or removed, are carried through a load and
        /// save rather than dropped.
        /// </summary>
        [XmlAnyElement]
        public XmlElement[] UnknownProperties { get; set; }

        [DefaultValue(false)]
        public bool UseBasicUI { get; set; }

        [DefaultValue(true)]
        public bool UseBoldFontInTreeView { get; set; }

        [DefaultValue(false)]
        public bool UseClassicDashboard { get; set; }

        [DefaultValue(false)]
        public bool UseClassicTrayIcon { get; set; }

        [DefaultValue(true)]
        public bool UseConnectionColorInTabText { get; set; }

        [DefaultValue(true)]
        public bool UseConnectionLoaderManager { get; set; }

        [DefaultValue(false)]
        public bool UseCurrentDirectoryForFavoriteFolderList { get; set; }

        [DefaultValue(false)]
        public bool UseCurrentDirectoryForMruList { get; set; }

        [DefaultValue(false)]
        public bool UseCurrentDirectoryForOffline { get; set; }

        [DefaultValue(false)]
        public bool UseCurrentDirectoryForPlayList { get; set; }

        [DefaultValue(true)]
        public bool UseDefaultRegistration { get; set; }

        [DefaultValue(true)]
        public bool UseDirectXRenderingInVNC { get; set; }

        [DefaultValue(false)]
        public bool UseLegacyActiveDirectoryComputerLister { get; set; }

        [DefaultValue(false)]
        public bool UseLegacyFavorites { get; set; }

        [DefaultValue(false)]
        public bool UseLegacyFolderImage { get; set; }

        [DefaultValue(false)]
        public bool UseLegacyKeepAlive { get; set; }

        [DefaultValue(false)]
        public bool UseLegacyOpenedConnections { get; set; }

        [DefaultValue(false)]
        public bool UseOldPuttyIntegration { get; set; }

        [DefaultValue(false)]
        public bool UseOldRibbon { get; set; }

        [DefaultValue(false)]
        public bool UseOldWebBrowserEngine { get; set; }

        [DefaultValue(true)]
        public bool UseOpenGLRenderingInVNC { get; set; }

        [DefaultValue(true)]
        public bool UsePuttyActiveX { get; set; }

        [DefaultValue(true)]
        public bool UseRDPGatewayGenericCredential { get; set; }

        [DefaultValue(true)]
        public bool UseRDPGenericCredential { get; set; }

        [XmlIgnore]
        public SortableBindingList<UserInfoTemplate> UserTemplates => userTemplates;

        /// <summary>
        /// Array form of userTemplates: the getter copies, and the setter clears and then adds all
        /// incoming templates. ShouldSerializeUserTemplatesArray leaves the element out when there
        /// are none.
        /// </summary>
        public UserInfoTemplate[] UserTemplatesArray
        {
            get => UserTemplates.ToArray();
            set
            {
                userTemplates.Clear();
                userTemplates.AddRange(value);
            }
        }

        [DefaultValue(true)]
        public bool UseSmartReconnectAction { get; set; }

        [DefaultValue(false)]
        public bool UseSmartReconnectFullscreen { get; set; }

        [DefaultValue(true)]
        public bool UseSQLConnection { get; set; }

        [DefaultValue(true)]
        public bool UseTempFolder { get; set; }

        [DefaultValue(false)]
        public bool UseTouchUI { get; set; }

        [DefaultValue(false)]
        public bool UseWebPageTitleAsMainTabText { get; set; }

        [DefaultValue(VideoRecorderCaptureMethod.BitBlt)]
        public VideoRecorderCaptureMethod VideoRecorderCaptureMethod { get; set; }

        [DefaultValue(5)]
        public int VideoRecorderFrameRate { get; set; }

        [DefaultValue(VideoRecorderFrameSize.Size1080p)]
        public VideoRecorderFrameSize VideoRecorderFrameSize { get; set; }

        [DefaultValue(DisplayMonitor.FullScreen)]
        public DisplayMonitor VideoRecorderMonitor { get; set; }

        [DefaultValue(true)]
        public bool VideoRecorderOpenFileLocation { get; set; }

        [DefaultValue(true)]
        public bool VideoRecorderShowCursor { get; set; }

        [DefaultValue(VideoRecorderSource.WholeScreen)]
        public VideoRecorderSource VideoRecorderSource { get; set; }

        [DefaultValue("")]
        [SafeForExport]
        public string VirtualBoxInstallationPath { get; set; }

        [DefaultValue(240)]
        public int VirtualMachineThumbnailHeight { get; set; }

        [DefaultValue(320)]
        public int VirtualMachineThumbnailWidth { get; set; }

        [DefaultValue("")]
        public string VirtualPCInstallationPath { get; set; }

        [DefaultValue("")]
        [SafeForExport]
        public string VMRCInstallationPath { get; set; }

        [DefaultValue("")]
        [SafeForExport]
        public string VMwareInfrastructureInstallationPath { get; set; }

        [DefaultValue("")]
        [SafeForExport]
        public string VMwarePlayerInstallationPath { get; set; }

        [DefaultValue(false)]
        public bool VmWareUseLegacyPowerCli { get; set; }

        [DefaultValue("")]
        [SafeForExport]
        public string VMwareWorkstationInstallationPath { get; set; }

        [DefaultValue("")]
        [SafeForExport]
        public string VNCInstallationPath { get; set; }

        [DefaultValue("")]
        [SafeForExport]
        public string VNCPlusInstallationPath { get; set; }

        [DefaultValue(5)]
        public int VPNExistingSessionWaitTime { get; set; }

        [DefaultValue(WaitProgressMode.ModalForm)]
        public WaitProgressMode WaitProgressMode { get; set; }

        [DefaultValue(WebBrowserExtensionMode.SideBySide)]
        public WebBrowserExtensionMode WebBrowserExtensionMode { get; set; }

        [DefaultValue(false)]
        public bool WebBrowserScriptErrorsSuppressed { get; set; }

        [DefaultValue("")]
        public string WindowsVirtualPCInstallationPath { get; set; }

        [DefaultValue("")]
        [SafeForExport]
        public string WinSCPInstallationPath { get; set; }

        [DefaultValue("")]
        [SafeForExport]
        public string XenCenterInstallationPath { get; set; }

        [DefaultValue("")]
        [SafeForExport]
        public string XLaunchInstallationPath { get; set; }

        /// <summary>
        /// Linear search by AddOnId returning the first match, or null when no entry has that id.
        /// The returned object is the stored one, so changing its Data changes the saved settings.
        /// </summary>
        public OptionGlobalAddOnSettings FindGlobalAddOnSettings(Guid addOnId)
        {
            foreach (var addOnSetting in _addOnGlobalSettings)
            {
                if (addOnSetting.AddOnId == addOnId)
                    return addOnSetting;
            }

            return null;
        }

        /// <summary>
        /// Returns the stored Data string for the add-on, or null both when the add-on has no entry
        /// and when its entry holds null Data.
        /// </summary>
        public override string GetGlobalAddOnSettings(Guid addOnId)
        {
            return FindGlobalAddOnSettings(addOnId)?.Data;
        }

        /// <summary>
        /// Passes this object to BusinessHelper.GetProperty along with the container and property
        /// names and returns its result.
        /// </summary>
        public object GetProperty(string containerName, string propertyName)
        {
            return BusinessHelper.GetProperty(this, containerName, propertyName);
        }

        /// <summary>
        /// Copies the twenty-two terminal colour strings into a new TerminalColorList. Normal
        /// colours fill the plain ANSI slots and Bright colours the Bold slots, and the cursor pair
        /// maps Foreground to ColorCursorText and Background to ColorCursorColor. The list is a
        /// snapshot: later changes to these properties do not reach it.
        /// </summary>
        public TerminalColorList GetSSHTerminalColorList()
        {
            return new TerminalColorList
            {
                ColorDefaultForeground = this.SSHTerminalColorDefaultForeground,
                ColorDefaultBackground = this.SSHTerminalColorDefaultBackground,
                ColorSelectionForeground = this.SSHTerminalColorSelectionForeground,
                ColorSelectionBackground = this.SSHTerminalColorSelectionBackground,
                ColorCursorText = this.SSHTerminalColorCursorForeground,
                ColorCursorColor = this.SSHTerminalColorCursorBackground,
                ColorANSIBlack = this.SSHTerminalColorNormalBlack,
                ColorANSIBlackBold = this.SSHTerminalColorBrightBlack,
                ColorANSIRed = this.SSHTerminalColorNormalRed,
                ColorANSIRedBold = this.SSHTerminalColorBrightRed,
                ColorANSIGreen = this.SSHTerminalColorNormalGreen,
                ColorANSIGreenBold = this.SSHTerminalColorBrightGreen,
                ColorANSIYellow = this.SSHTerminalColorNormalYellow,
                ColorANSIYellowBold = this.SSHTerminalColorBrightYellow,
                ColorANSIBlue = this.SSHTerminalColorNormalBlue,
                ColorANSIBlueBold = this.SSHTerminalColorBrightBlue,
                ColorANSIMagenta = this.SSHTerminalColorNormalMagenta,
                ColorANSIMagentaBold = this.SSHTerminalColorBrightMagenta,
                ColorANSICyan = this.SSHTerminalColorNormalCyan,
                ColorANSICyanBold = this.SSHTerminalColorBrightCyan,
                ColorANSIWhite = this.SSHTerminalColorNormalWhite,
                ColorANSIWhiteBold = this.SSHTerminalColorBrightWhite,
            };
        }

        /// <summary>
        /// Clears both path lists and sets the installation-path properties listed here to an empty
        /// string. Each of them has [DefaultValue(""),] so none is written on the next save.
        /// CustomToolList is left as it is.
        /// </summary>
        public void ResetInstallationPaths()
        {
            CustomInstallationPathList.Clear();
            ExecutableOverrideList.Clear();

            AutoHotKeyInstallationPath = string.Empty;
            AutoIt3InstallationPath = string.Empty;
            ChocolateyInstallationPath = string.Empty;
            CiscoVPNClientInstallationPath = string.Empty;
            CitrixInstallationPath = string.Empty;
            DamewareInstallationPath = string.Empty;
            FilezillaInstallationPath = string.Empty;
            FirefoxInstallationPath = string.Empty;
            GoogleChromeInstallationPath = string.Empty;
            HpRGSInstallationPath = string.Empty;
            HyperVInstallationPath = string.Empty;
            KeePassInstallationPath = string.Empty;
            PCAnywhereInstallationPath = string.Empty;
            PCAnywherePath = string.Empty;
            PSExecInstallationPath = string.Empty;
            PasswordVaultManagerInstallationPath = string.Empty;
            PowerShellInstallationPath = string.Empty;
            PuttyInstallationPath = string.Empty;
            RDClientInstallationPath = string.Empty;
            RadminInstallationPath = string.Empty;
            RemoteAssistanceInstallationPath = string.Empty;
            SNMPInstallationPath = string.Empty;
            SafariInstallationPath = string.Empty;
            SkypeInstallationPath = string.Empty;
            SonicVPNClientInstallationPath = string.Empty;
            TSXClientInstallationPath = string.Empty;
            TeamViewerInstallationPath = string.Empty;
            TightVNCInstallationPath = string.Empty;
            UltraVNCInstallationPath = string.Empty;
            VMRCInstallationPath = string.Empty;
            VMwareInfrastructureInstallationPath = string.Empty;
            VMwarePlayerInstallationPath = string.Empty;
            VMwareWorkstationInstallationPath = string.Empty;
            VNCInstallationPath = string.Empty;
            VNCPlusInstallationPath = string.Empty;
            VirtualBoxInstallationPath = string.Empty;
            VirtualPCInstallationPath = string.Empty;
            WinSCPInstallationPath = string.Empty;
            WindowsVirtualPCInstallationPath = string.Empty;
            XLaunchInstallationPath = string.Empty;
            XenCenterInstallationPath = string.Empty;
        }

        /// <summary>
        /// Inserts or updates: a new OptionGlobalAddOnSettings is appended when the id is absent,
        /// otherwise only the Data of the first matching entry changes. It always returns true and
        /// does not write the options file itself; the change reaches disk with the next save.
        /// </summary>
        public override bool SaveGlobalAddOnSettings(Guid addOnId, string data)
        {
            var option = FindGlobalAddOnSettings(addOnId);
            if (option == null)
            {
                option = new OptionGlobalAddOnSettings(addOnId, data);
                _addOnGlobalSettings.Add(option);
            }
            else
            {
                option.Data = data;
            }

            return true;
        }

        /// <summary>
        /// XmlSerializer calls ShouldSerializeX before writing member X, and false leaves the
        /// element out. This check and the others below that test IsNullOrEmpty go through the
        /// array getter, so each call builds a fresh copy.
        /// </summary>
        public bool ShouldSerializeAddOnGlobalSettings()
        {
            return !AddOnGlobalSettings.IsNullOrEmpty();
        }

        /// <summary>
        /// With the null-conditional, a null CopyOptionParameters gives null, and null == false is
        /// false, so null is treated like empty and not written.
        /// </summary>
        public bool ShouldSerializeCopyOptionParameters()
        {
            return CopyOptionParameters?.IsEmpty == false;
        }

        /// <summary>
        /// The copy tested here is the whole list, because the empty-Path filter applies only in
        /// the setter.
        /// </summary>
        public bool ShouldSerializeCustomInstallationPathArray()
        {
            return !CustomInstallationPathArray.IsNullOrEmpty();
        }

        /// <summary>
        /// Always false, so the DisableAnalytics member is never written, whatever its value; an
        /// element in the file can still set it on load.
        /// </summary>
        public bool ShouldSerializeDisableAnalytics()
        {
            return false;
        }

        /// <summary>
        /// Writes the duplicate-entry report configuration only when it reports itself as not
        /// empty.
        /// </summary>
        public bool ShouldSerializeDuplicateEntryReportConfiguration()
        {
            return !this.DuplicateEntryReportConfiguration.IsEmpty;
        }

        public bool ShouldSerializeExcludedTypes()
        {
            return !ExcludedTypes.IsNullOrEmpty();
        }

        public bool ShouldSerializeExecutableOverrideArray()
        {
            return !ExecutableOverrideArray.IsNullOrEmpty();
        }

        /// <summary>
        /// Tests the filtered FilterArray, so a list holding only whitespace filters produces no
        /// element.
        /// </summary>
        public bool ShouldSerializeFilterArray()
        {
            return !FilterArray.IsNullOrEmpty();
        }

        public bool ShouldSerializeLogMessageFiltersArray()
        {
            return !LogMessageFiltersArray.IsNullOrEmpty();
        }

        public bool ShouldSerializeLogOnCloseCommentsFiltersArray()
        {
            return !LogOnCloseCommentsFiltersArray.IsNullOrEmpty();
        }

        public bool ShouldSerializeLogOnOpenCommentsFiltersArray()
        {
            return !LogOnOpenCommentsFiltersArray.IsNullOrEmpty();
        }

        public bool ShouldSerializeQuickConnectArray()
        {
            return !QuickConnectArray.IsNullOrEmpty();
        }

        /// <summary>
        /// Checks the backing list count directly, so unlike the IsNullOrEmpty checks it builds no
        /// copy.
        /// </summary>
        public bool ShouldSerializeReportsArray()
        {
            return reports.Count > 0;
        }

        public bool ShouldSerializeSavedLogFilterArray()
        {
            // Uses the getter, which drops nulls, so a list holding only nulls is not written.
            return !SavedLogFilterArray.IsNullOrEmpty();
        }

        public bool ShouldSerializeShortcutDefinitions()
        {
            return !ShortcutDefinitions.IsNullOrEmpty();
        }

        public bool ShouldSerializeToken()
        {
            return RegistrationManager.LicenseDatasourceID != Guid.Empty && !string.IsNullOrEmpty(Token);
        }

        /// <summary>
        /// Always false, so the plain Duo value never reaches the file; EncryptedTwoFactorDuo
        /// carries it instead.
        /// </summary>
        public bool ShouldSerializeTwoFactorDuo()
        {
            return false;
        }

        /// <summary>
        /// Same rule for the plain Google Authenticator value, carried by
        /// EncryptedTwoFactorGoogleAuthenticator.
        /// </summary>
        public bool ShouldSerializeTwoFactorGoogleAuthenticator()
        {
            return false;
        }

        /// <summary>
        /// Same rule for the plain YubiKey value, carried by EncryptedTwoFactorYubiKey.
        /// </summary>
        public bool ShouldSerializeTwoFactorYubiKey()
        {
            return false;
        }

        /// <summary>
        /// Expects UILayoutOption to be non-null, as the constructor leaves it.
        /// </summary>
        public bool ShouldSerializeUILayoutOption()
        {
            return !UILayoutOption.IsDefault();
        }

        public bool ShouldSerializeUserTemplatesArray()
        {
            return !UserTemplatesArray.IsNullOrEmpty();
        }

        /// <summary>
        /// Called once from the constructor; it touches only the terminal colours and
        /// RDPApplicationIntegrationMode, not any list.
        /// </summary>
        private void Initialize()
        {
            SetDefaultSSHTerminalColor();
            RDPApplicationIntegrationMode = ApplicationIntegrationMode.OnlyForRemoteApp;
        }

        /// <summary>
        /// Rebuilds sessionTools in place: it takes a snapshot, clears the list, and re-adds, in
        /// their old order, only items with a non-empty ID that pass the visibility test below.
        /// </summary>
        private void CleanDefaultSessionToolVisibility()
        {
            var sessionTools = this.sessionTools.ToArray();
            this.sessionTools.Clear();

            foreach (OptionSessionTool item in sessionTools)
            {
                if (string.IsNullOrEmpty(item.ID))
                {
                    continue;
                }

                // A visible item maps to its default visibility cast to int, a hidden item to 2,
                // and the item is kept when the result is not 0. Example: a visible item whose
                // default visibility casts to 0 is dropped, one whose default casts to 1 is kept,
                // and a hidden item is always kept.
                if ((item.Visible ? (int)SessionToolManager.GetDefaultVisibility(item.ID) : 2) != 0)
                {
                    this.sessionTools.Add(item);
                }
            }
        }

        /// <summary>
        /// Readonly certificate list; ApplicationKnownCertificates hands out this same instance,
        /// and ApplicationKnownCertificatesArray is its serialized form.
        /// </summary>
        private readonly SortableBindingList<string> applicationKnownCertificates = new SortableBindingList<string>();

        [XmlIgnore]
        public SortableBindingList<string> ApplicationKnownCertificates
        {
            get
            {
                return applicationKnownCertificates;
            }
        }
        /// <summary>
        /// The getter copies without filtering, so blank entries are saved as they are; the setter
        /// clears, returns on null, and appends each incoming entry, duplicates included.
        /// </summary>
        public string[] ApplicationKnownCertificatesArray
        {
            get
            {
                return applicationKnownCertificates.ToArray();
            }
            set
            {
                applicationKnownCertificates.Clear();
                if (value == null)
                {
                    return;
                }

                foreach (var thumbprint in value)
                {
                    applicationKnownCertificates.Add(thumbprint);
                }
            }
        }
        /// <summary>
        /// All backing collections are readonly and created here, so each property exposing one
        /// returns the same instance for the object's whole life, and the array setters clear and
        /// refill them instead of replacing them. Code that keeps a reference to one of these lists
        /// therefore sees the values put there by a later load.
        /// </summary>
        private readonly SortableBindingList<ApplicationToolCustom> customToolList = new SortableBindingList<ApplicationToolCustom>();
        private readonly List<LogFilter> savedLogFilterList = new List<LogFilter>();
        private readonly List<SearchItemParameters> savedSearchItemParameters = new List<SearchItemParameters>();
        private readonly List<string> connectionStatusReportSelectedStatusIDs = new List<string>();
        private readonly List<string> consultedFeedbackIDList = new List<string>();
        private readonly List<string> deleteOnStartUp = new List<string>();
        private readonly List<string> dwlKeys = new List<string>();
        private readonly List<string> excludedTypes = new List<string>();
        private readonly List<CustomInstallationPath> executableOverrideList = new List<CustomInstallationPath>();
        private readonly SortableBindingList<string> filters = new SortableBindingList<string>();
        private readonly SortableBindingList<string> logMessageFilters = new SortableBindingList<string>();
        private readonly SortableBindingList<string> logOnCloseCommentsFilters = new SortableBindingList<string>();
        private readonly SortableBindingList<string> logOnOpenCommentsFilters = new SortableBindingList<string>();
        private readonly SortableBindingList<string> quickConnect = new SortableBindingList<string>();
        private readonly List<OptionReport> reports = new List<OptionReport>();
        private readonly List<ShortcutDefinition> shortcutDefinitions = new List<ShortcutDefinition>();
        private readonly SortableBindingList<Connection> templates = new SortableBindingList<Connection>();
        private readonly SortableBindingList<UserInfoTemplate> userTemplates = new SortableBindingList<UserInfoTemplate>();
        private readonly List<OptionVariable> variables = new List<OptionVariable>();
        private readonly List<OptionGlobalAddOnSettings> _addOnGlobalSettings = new List<OptionGlobalAddOnSettings>();
        private readonly List<OptionSessionTool> sessionTools = new List<OptionSessionTool>();
        private readonly List<CustomInstallationPath> customInstallationPathList = new List<CustomInstallationPath>();

        /// <summary>
        /// Starts at 0; the AutoLockTimeOut getter turns that and any negative value into 5.
        /// </summary>
        private int autoLockTimeOut;

        private DuplicateEntryReportConfiguration duplicateEntryReportConfiguration = new DuplicateEntryReportConfiguration();

        private string customRegex = string.Empty;

        private List<PasswordConfiguration> passwordConfigurationTemplates = new List<PasswordConfiguration>();
        /// <summary>
        /// The password generator starts with each listed minimum at 1.
        /// </summary>
        private PasswordConfiguration passwordGenerator = new PasswordConfiguration()
        {
            BracketsMin = 1,
            UpperCaseMin = 1,
            LowerCaseMin = 1,
            DigitsMin = 1,
            MinusMin = 1,
            UnderlineMin = 1,
            SpaceMin = 1,
            SpecialCharMin = 1,
            HighAnsiMin = 1
        };

        /// <summary>
        /// Replaces the contents of templates with the migrated templates and, when any template
        /// needed migration, saves the options at once through OptionManager.SaveOptions so the
        /// migrated form is written back.
        /// </summary>
        private void MigrateAndAssignTemplates(Connection[] value)
        {
            templates.Clear();

            // needSave comes back true when MigrateTemplate returned a new object for at least one
            // template.
            templates.AddRange(MigrateLocalTemplates(value, out var needSave));

            if (needSave)
            {
                OptionManager.SaveOptions();
            }
        }

        /// <summary>
        /// Returns the input unchanged, with needSave false, for a null or empty array. Otherwise
        /// it sets LocalTemplate = true on each input template, changing the caller's objects in
        /// place, and takes the migrated copy when MigrateTemplate returns one. Example: for three
        /// templates where only the second migrates, the result is [first, migrated second, third]
        /// and needSave is true.
        /// </summary>
        private Connection[] MigrateLocalTemplates(Connection[] value, out bool needSave)
        {
            needSave = false;
            if (value.IsNullOrEmpty())
            {
                return value;
            }

            var migratedTemplates = new List<Connection>();
            needSave = false;
            foreach (Connection item in value)
            {
                item.LocalTemplate = true;
                // MigrateTemplate is called with null as its first argument; a null result means
                // the template is kept as it is.
                var migratedTemplate = MigrateSubConnectionsAction.MigrateTemplate(null, item);
                migratedTemplates.Add(migratedTemplate ?? item);
                needSave = needSave || migratedTemplate != null;
            }

            return migratedTemplates.ToArray();
        }

        /// <summary>
        /// From here on most defaults are set by property initializers instead of the constructor;
        /// each initializer value must match its [DefaultValue] for the same reason as the
        /// constructor assignments.
        /// </summary>
        [DefaultValue(EventMessagePromptMode.Default)]
        public EventMessagePromptMode BeforeConnectionEventMessagePromptMode { get; set; } = EventMessagePromptMode.Default;

        [DefaultValue(CyberArkFavoritesMode.PreferBatchWhenPossible)]
        public CyberArkFavoritesMode CyberArkFavoritesMode { get; set; } = CyberArkFavoritesMode.PreferBatchWhenPossible;

        [DefaultValue(false)]
        public bool AlwaysEmbedAssetsInHtml { get; set; }

        [DefaultValue(VNCEmbeddedType.Active)]
        public VNCEmbeddedType DefaultARDEmbeddedType { get; set; } = VNCEmbeddedType.Active;

        [DefaultValue(DisconnectAction.NeverClose)]
        public DisconnectAction DefaultPinEmbeddedMode { get; set; } = DisconnectAction.NeverClose;

        [DefaultValue(DefaultEntryAction.UpdateOnImportMergeRDM)]
        public DefaultEntryAction DefaultSynchronizerAction { get; set; } = DefaultEntryAction.UpdateOnImportMergeRDM;

        [DefaultValue(false)]
        public bool DisableDnsCachingForAuthentication { get; set; }

        [DefaultValue("")]
        public string EdgeSpellCheckLanguageCode { get; set; } = string.Empty;

        [DefaultValue(true)]
        public bool EnableParentUnparentDragAndDrop { get; set; } = true;

        [NoUIOption]
        [DefaultValue(false)]
        public bool DisableUserResetOnRefreshConnections { get; set; }

        [DefaultValue(1)]
        public int FrameRate { get; set; } = 1;

        [NoUIOption]
        [DefaultValue(false)]
        public bool EnableAutomaticRegionCoalescingForFreeRDP { get; set; }

        [NoUIOption]
        [DefaultValue(64)]
        public int CoalesceRegionUpdatesIntervalMs { get; set; } = 64;

        [NoUIOption]
        [DefaultValue(true)]
        public bool EnableNowProtoDvc { get; set; } = true;

        [NoUIOption]
        [DefaultValue(false)]
        public bool InspectableWebViews { get; set; }

        [DefaultValue(true)]
        public bool LastPassForceResetPasswordOnAlwaysAsk { get; set; } = true;

        [DefaultValue(8)]
        public int RDPMaximumMouseEventPollingFrequency { get; set; } = 8;

        /// <summary>
        /// 30 * 1000 appears in both the attribute and the initializer, so the two compare equal at
        /// 30000.
        /// </summary>
        [DefaultValue(30 * 1000)]
        [SafeForExport]
        public int RefreshOpenedConnectionInterval { get; set; } = 30 * 1000;

        [DefaultValue("")]
        public string SshAlgorithmCipherString { get; set; } = string.Empty;

        [DefaultValue("")]
        public string SshAlgorithmHostKeyString { get; set; } = string.Empty;

        [DefaultValue("")]
        public string SshAlgorithmKexString { get; set; } = string.Empty;

        [DefaultValue("")]
        public string SshAlgorithmMacString { get; set; } = string.Empty;

        [DefaultValue(false)]
        public bool ShowNetwrixPasswordSecureMyAccountSetting { get; set; }

        [NoUIOption]
        [DefaultValue(false)]
        public bool ShowPAMDashboardToolMenu { get; set; }

        [NoUIOption]
        [DefaultValue(false)]
        public bool ShowRootDashboardSaveAs { get; set; }

        /// <summary>
        /// Set to true both here and in the constructor; initializers run before the constructor
        /// body, so the constructor's assignment is the one that stands.
        /// </summary>
        [DefaultValue(true)]
        public bool SearchEverywhereInAdd { get; set; } = true;

        [DefaultValue(1000)]
        public int TypingDelay { get; set; } = 1000;

        [DefaultValue("")]
        public string TreeViewCultureInfo { get; set; } = string.Empty;

        [NoUIOption]
        public bool StartBringToFront { get; set; }

        /// <summary>
        /// The plain two-factor strings are what the program reads and writes; they start empty,
        /// and only their Encrypted* counterparts are saved.
        /// </summary>
        [DefaultValue("")]
        public string TwoFactorDuo { get; set; } = string.Empty;

        [DefaultValue("")]
        public string TwoFactorGoogleAuthenticator { get; set; } = string.Empty;

        [DefaultValue("")]
        public string TwoFactorYubiKey { get; set; } = string.Empty;

        [NoUIOption]
        [DefaultValue(false)]
        public bool UseLegacySecurityManagement { get; set; }

        [NoUIOption]
        [DefaultValue(false)]
        public bool UseLegacyVaultPopup { get; set; }

        /// <summary>
        /// Used for every two-factor encryption and decryption, in both layers. The count is a
        /// parameter of the password-based key step, so encryption and decryption must use the same
        /// value; with a different count, values already saved no longer decrypt and the setters
        /// park them.
        /// </summary>
        private const uint TwoFactorKdfIterations = 10000;

        /// <summary>
        /// The serialized form of TwoFactorDuo. The getter encrypts the live value on each save
        /// through EncryptTwoFactorValue, passing the parked ciphertext as the fallback, and the
        /// setter decrypts on load.
        /// </summary>
        [DefaultValue("")]
        public string EncryptedTwoFactorDuo
        {
            get => EncryptTwoFactorValue(TwoFactorDuo, EncryptedTwoFactorDuoPlain);
            set
            {
                // An empty or absent element leaves both TwoFactorDuo and the parked ciphertext as
                // they are.
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                // When the application password is required but not yet supplied, or decryption
                // fails, the ciphertext is parked as-is in EncryptedTwoFactorDuoPlain. While still
                // locked, or while TwoFactorDuo stays empty, the getter returns that parked text
                // unchanged, so saving does not lose the value.
                if (IsTwoFactorLocked() || !TryDecryptTwoFactorValue(value, out var decrypted))
                {
                    EncryptedTwoFactorDuoPlain = value;
                    return;
                }

                // On success the plain value becomes live and the parked copy is dropped, so the
                // next save encrypts the live value afresh.
                TwoFactorDuo = decrypted;
                EncryptedTwoFactorDuoPlain = null;
            }
        }

        /// <summary>
        /// Holds ciphertext that could not be opened at load time; [XmlIgnore] keeps it from being
        /// written under its own name. Null means nothing is parked.
        /// </summary>
        [XmlIgnore]
        public string EncryptedTwoFactorDuoPlain { get; set; }

        /// <summary>
        /// Same load and save rules as EncryptedTwoFactorDuo, applied to
        /// TwoFactorGoogleAuthenticator and its own parked ciphertext.
        /// </summary>
        [DefaultValue("")]
        public string EncryptedTwoFactorGoogleAuthenticator
        {
            get => EncryptTwoFactorValue(TwoFactorGoogleAuthenticator, EncryptedTwoFactorGoogleAuthenticatorPlain);
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                if (IsTwoFactorLocked() || !TryDecryptTwoFactorValue(value, out var decrypted))
                {
                    EncryptedTwoFactorGoogleAuthenticatorPlain = value;
                    return;
                }

                TwoFactorGoogleAuthenticator = decrypted;
                EncryptedTwoFactorGoogleAuthenticatorPlain = null;
            }
        }

        [XmlIgnore]
        public string EncryptedTwoFactorGoogleAuthenticatorPlain { get; set; }

        /// <summary>
        /// Same rules again, applied to TwoFactorYubiKey and its own parked ciphertext.
        /// </summary>
        [DefaultValue("")]
        public string EncryptedTwoFactorYubiKey
        {
            get => EncryptTwoFactorValue(TwoFactorYubiKey, EncryptedTwoFactorYubiKeyPlain);
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                if (IsTwoFactorLocked() || !TryDecryptTwoFactorValue(value, out var decrypted))
                {
                    EncryptedTwoFactorYubiKeyPlain = value;
                    return;
                }

                TwoFactorYubiKey = decrypted;
                EncryptedTwoFactorYubiKeyPlain = null;
            }
        }

        [XmlIgnore]
        public string EncryptedTwoFactorYubiKeyPlain { get; set; }

        /// <summary>
        /// Locked means password encryption is on but no application password has been supplied
        /// yet. Example: Encrypt true with ApplicationPassword null is locked; Encrypt false is
        /// never locked, whatever the password.
        /// </summary>
        private bool IsTwoFactorLocked()
        {
            return ApplicationPasswordEncrypt && ApplicationPassword == null;
        }

        /// <summary>
        /// Returns the ciphertext to save. It uses Key() first, then wraps that result with the
        /// master key when password encryption is on and a master key is loaded. When locked, when
        /// the live value is empty while a ciphertext that could not be opened is parked, or when
        /// encryption throws, it returns parkedCiphertext, the ciphertext parked at load (null if none).
        /// </summary>
        private string EncryptTwoFactorValue(string value, string parkedCiphertext)
        {
            // && binds tighter than ||, so this reads: locked, or (live value empty and something
            // parked). Example: unlocked, live value empty, nothing parked: the empty string is
            // encrypted. Unlocked, live value empty, text parked: the parked text is returned
            // unchanged. Unlocked with a live value: it is encrypted and any parked text is
            // ignored.
            if (IsTwoFactorLocked() || string.IsNullOrEmpty(value) && parkedCiphertext != null)
            {
                return parkedCiphertext;
            }

            try
            {
                // Inner layer: the value is encrypted with Key() and returned as Base64 text,
                // always with CipherTextVersion.Latest.
                var encrypted = Managed.EncryptWithPasswordAsBase64String(value, Key(), TwoFactorKdfIterations, null, CipherTextVersion.Latest);

                // Outer layer: when password encryption is on and a master key is loaded, the
                // Base64 result is encrypted again, using the master key bytes read as UTF-8 text
                // as the password. TryDecryptTwoFactorValue removes the layers in the opposite
                // order, and it removes the outer one only when this same condition holds at load.
                if (ApplicationPasswordEncrypt && UnsafeAdvancedEncryptionManager.Masterkey != null)
                {
                    encrypted = Managed.EncryptWithPasswordAsBase64String(encrypted, Encoding.UTF8.GetString(UnsafeAdvancedEncryptionManager.Masterkey), TwoFactorKdfIterations, null, CipherTextVersion.Latest);
                }

                return encrypted;
            }
            catch (DaldevelCryptoException ex)
            {
                // Only DaldevelCryptoException is caught. Other exceptions reach the caller of the
                // getter, which is the XML save.
                LogManager.LogDebug(ex, false, true);
                return parkedCiphertext;
            }
        }

        /// <summary>
        /// Reverses EncryptTwoFactorValue: it removes the master-key layer when password encryption
        /// is on and a master key is loaded, then the Key() layer. On a DaldevelCryptoException it
        /// logs and returns false, which the setters treat as the signal to park the input;
        /// decrypted then holds a partial result that the setters do not use.
        /// </summary>
        private bool TryDecryptTwoFactorValue(string value, out string decrypted)
        {
            // Starts as the input so that, when the outer layer is skipped, the Key() step below
            // decrypts the text as it came in.
            decrypted = value;

            try
            {
                if (ApplicationPasswordEncrypt && UnsafeAdvancedEncryptionManager.Masterkey != null)
                {
                    decrypted = Managed.DecryptWithPasswordAsUtf8String(value, Encoding.UTF8.GetString(UnsafeAdvancedEncryptionManager.Masterkey), TwoFactorKdfIterations, null);
                }

                // If a value was saved with the outer layer but no master key is loaded at load
                // time, this step receives the outer ciphertext and fails. The value is then
                // parked, and because the live value stays empty, the getter writes the parked
                // text back unchanged on the next save.
                decrypted = Managed.DecryptWithPasswordAsUtf8String(decrypted, Key(), TwoFactorKdfIterations, null);
                return true;
            }
            catch (DaldevelCryptoException ex)
            {
                LogManager.LogDebug(ex, false, true);
                return false;
            }
        }

        [DefaultValue("~")]
        public string LocalTerminalHomeDirectory { get; set; } = "~";

        [DefaultValue("/bin/sh")]
        public string LocalTerminalShell { get; set; } = "/bin/sh";

        /// <summary>
        /// The starting environment holds exactly TERM and SHELL. The array has no [DefaultValue];
        /// ShouldSerializeLocalTerminalEnv decides whether it is written, and a load assigns a
        /// whole new array in place of this one.
        /// </summary>
        public EnvironmentVariable[] LocalTerminalEnv { get; set; } = new EnvironmentVariable[]
        {
            new EnvironmentVariable()
            {
                Name = "TERM",
                Value = "xterm-256color"
            },
            new EnvironmentVariable()
            {
                Name = "SHELL",
                Value = "/bin/sh"
            },
        };
     
        [DefaultValue(true)]
        public bool NotificationDelayUseSystemDefault { get; set; } = true;

        [DefaultValue("")]
        public string OpenH264LibraryPath { get; set; } = string.Empty;

        /// <summary>
        /// Examples: TERM and SHELL with these values, in either order, is not written; changing
        /// TERM's value, or adding a third variable, makes the array written. Two entries that are
        /// both TERM fail the SHELL test and are written too.
        /// </summary>
        public bool ShouldSerializeLocalTerminalEnv()
        {
            // We need to serialize the local terminal env if we have more than the default settings TERM, SHELL
            return !(
                LocalTerminalEnv.Length == 2 &&
                LocalTerminalEnv.Any(variable => variable.Name == "TERM" && variable.Value == "xterm-256color") &&
                LocalTerminalEnv.Any(variable => variable.Name == "SHELL" && variable.Value == "/bin/sh")
             );
        }

        [DefaultValue(false)]
        public bool OverrideAvaloniaScaling { get; set; }
        [DefaultValue(false)]
        public bool OverrideGtkScaling { get; set; }

        [DefaultValue(0d)]
        public double UIScaleFactor { get; set; }

        [DefaultValue(0d)]
        public double UIAvaloniaScaleFactor { get; set; }

        [DefaultValue(0d)]
        public double UIGtkScaleFactor { get; set; }

        [DefaultValue(true)]
        public bool ShowHeaderTreeView { get; set; } = true;

        /// <summary>
        /// Unlike its neighbours this is a public field, not a property; XmlSerializer still reads
        /// and writes public fields and applies [DefaultValue] to them.
        /// </summary>
        [DefaultValue(false)]
        public bool UseLegacySFTPExplorer;

        [DefaultValue(false)]
        public bool WindowsStyleTreeNavigation { get; set; }

        [DefaultValue(false)]
        public bool IgnoreSystemProxy { get; set; }

        [DefaultValue(LinuxFormWindowState.Normalized)]
        public LinuxFormWindowState MainWindowState { get; set; }

        /// <summary>
        /// The getter always returns Dark, which equals [DefaultValue(LinuxUITheme.Dark)], so this
        /// member is never written. It acts only on load: a value in the file is translated into
        /// CommonUITheme, which is what holds the theme.
        /// </summary>
        [DefaultValue(LinuxUITheme.Dark)]
        public LinuxUITheme LinuxTheme
        {
            get => LinuxUITheme.Dark;
            // MacLight and MacDark both map to Mac, Light maps to Light, and Dark or any other
            // value, including numbers with no named member, maps to Dark.
            set => CommonUITheme = value switch
            {
                LinuxUITheme.MacLight or LinuxUITheme.MacDark => CommonUITheme.Mac,
                LinuxUITheme.Light => CommonUITheme.Light,
                _ => CommonUITheme.Dark,
            };
        }

        [DefaultValue(false)]
        public bool WebViewHardwareAcceleration { get; set; }

        [DefaultValue(RibbonTabType.Auto)]
        public RibbonTabType DefaultTabSelectedOnStart { get; set; }

        [DefaultValue(false)]
        public bool DisableMenuBarAccelKey { get; set; }

        [DefaultValue(false)]
        public bool EditionMigrationDisabled { get; set; }

        [DefaultValue(0)]
        public int DAgentVerboseLevel { get; set; }

        [DefaultValue(DisconnectedTabBehavior.AskUser)]
        public DisconnectedTabBehavior DisconnectedTabBehavior { get; set; }

        [DefaultValue(false)]
        public bool EnableSessionLogging { get; set; }

        [DefaultValue(false)]
        public bool EnableSessionRecording { get; set; }

        [DefaultValue(0)]
        public NotificationUrgency NotificationUrgency { get; set; }

        /// <summary>
        /// [DefaultValue(null)] keeps the element out of the file while no RDP client options are
        /// set, and such a file reloads with null, since the constructor does not assign this
        /// property.
        /// </summary>
        [DefaultValue(null)]
        public RDPClientOptions DefaultRDPClientOptions { get; set; }

        [DefaultValue(TerminalCopyMode.TrimWhiteSpace)]
        public TerminalCopyMode TerminalCopyMode { get; set; }

        [DefaultValue(true)]
        public bool ResolvePMProURLIntoIPAddress { get; set; }

        [DefaultValue(false)]
        public bool RDPDisableExternalSessionPasswordAutoFill { get; set; }

        [DefaultValue(false)]
        public bool RDPEnableExternalSessionCertificateValidation { get; set; }

        [DefaultValue("")]
        public string SSHKeyPath { get; set; }

        /// <summary>
        /// Resets all twenty-two terminal colours to the COLOR_* constants. These are the same
        /// values as the [DefaultValue] attributes, so after a reset none of the colours is saved.
        /// </summary>
        public void SetDefaultSSHTerminalColor()
        {
            // Called from Initialize in the constructor, so a new object starts with these
            // colours, and colours read from a file replace them afterwards.
            SSHTerminalColorDefaultBackground = COLOR_DEFAULT_BACKGROUND;
            SSHTerminalColorDefaultForeground = COLOR_DEFAULT_FOREGROUND;

            SSHTerminalColorCursorBackground = COLOR_CURSOR_COLOR;
            SSHTerminalColorCursorForeground = COLOR_CURSOR_TEXT;

            SSHTerminalColorNormalBlack = COLOR_ANSI_BLACK;
            SSHTerminalColorNormalRed = COLOR_ANSI_RED;
            SSHTerminalColorNormalGreen = COLOR_ANSI_GREEN;
            SSHTerminalColorNormalYellow = COLOR_ANSI_YELLOW;
            SSHTerminalColorNormalBlue = COLOR_ANSI_BLUE;
            SSHTerminalColorNormalMagenta = COLOR_ANSI_MAGENTA;
            SSHTerminalColorNormalCyan = COLOR_ANSI_CYAN;
            SSHTerminalColorNormalWhite = COLOR_ANSI_WHITE;

            SSHTerminalColorBrightBlack = COLOR_ANSI_BLACK_BOLD;
            SSHTerminalColorBrightRed = COLOR_ANSI_RED_BOLD;
            SSHTerminalColorBrightGreen = COLOR_ANSI_GREEN_BOLD;
            SSHTerminalColorBrightYellow = COLOR_ANSI_YELLOW_BOLD;
            SSHTerminalColorBrightBlue = COLOR_ANSI_BLUE_BOLD;
            SSHTerminalColorBrightMagenta = COLOR_ANSI_MAGENTA_BOLD;
            SSHTerminalColorBrightCyan = COLOR_ANSI_CYAN_BOLD;
            SSHTerminalColorBrightWhite = COLOR_ANSI_WHITE_BOLD;

            SSHTerminalColorSelectionBackground = COLOR_DEFAULT_FOREGROUND;
            SSHTerminalColorSelectionForeground = COLOR_DEFAULT_BACKGROUND;
        }


        /// <summary>
        /// These constants feed both the [DefaultValue] attributes and SetDefaultSSHTerminalColor.
        /// Changing one changes what was omitted: a colour saved while it equalled the old constant
        /// was left out of the file, so it now loads as the new constant, while colours that
        /// differed stay as saved.
        /// </summary>
        public const string COLOR_DEFAULT_FOREGROUND = "#FFFFFF";
        public const string COLOR_DEFAULT_BACKGROUND = "#000000";

        public const string COLOR_CURSOR_COLOR = "#FFFFFF";
        public const string COLOR_CURSOR_TEXT = "#000000";

        public const string COLOR_ANSI_BLACK = "#000000";
        public const string COLOR_ANSI_RED = "#FF0000";
        public const string COLOR_ANSI_GREEN = "#00FF00";
        public const string COLOR_ANSI_YELLOW = "#ADB006";
        public const string COLOR_ANSI_BLUE = "#2828FF";
        public const string COLOR_ANSI_MAGENTA = "#AA00AD";
        public const string COLOR_ANSI_CYAN = "#16AFAD";
        public const string COLOR_ANSI_WHITE = "#ADADAD";

        public const string COLOR_ANSI_BLACK_BOLD = "#555555";
        public const string COLOR_ANSI_RED_BOLD = "#FC3B44";
        public const string COLOR_ANSI_GREEN_BOLD = "#4DFF44";
        public const string COLOR_ANSI_YELLOW_BOLD = "#FFFFAD";
        public const string COLOR_ANSI_BLUE_BOLD = "#ADAAFF";
        public const string COLOR_ANSI_MAGENTA_BOLD = "#FC2BFF";
        public const string COLOR_ANSI_CYAN_BOLD = "#AFFFFF";
        public const string COLOR_ANSI_WHITE_BOLD = "#FFFFFF";
    }
}
