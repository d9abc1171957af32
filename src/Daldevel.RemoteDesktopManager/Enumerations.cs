/*
 * Declares the enumerations shared by options, managers and descriptors. Members are numbered from
 * zero in declaration order, so moving or inserting one changes their integer values and which
 * member comes first.
 */
namespace Daldevel.RemoteDesktopManager
{
    // Enumerations of the option file and of the managers. The first value of each is the one an
    // unset property holds, so it is the value the option file's [DefaultValue] names where the
    // property has no initializer.

    public enum AmazonRegionEndpoint
    {
        /// <summary>
        /// With a single member, the unset value and the only named value are the same.
        /// </summary>
        USEast1
    }

    public enum ApplicationIntegrationMode
    {
        Both,
        External,
        OnlyForRemoteApp
    }

    public enum ApplicationType
    {
        Native,
        Agent,
        RemoteDesktopManager
    }

    public enum AutoDisconnectState
    {
        ApplicationClose
    }

    public enum AutoUpdateType
    {
        Server
    }

    public enum AzureBastionVPNMode
    {
        AzCopyThenKeep
    }

    public enum CertificateKeySize
    {
        Bits2048
    }

    public enum ClipboardCopyMethod
    {
        OnlySecureCopyAction
    }

    public enum CloseAllConnectionAction
    {
        ALL
    }

    public enum CommonUITheme
    {
        /// <summary>
        /// UIService.SetUITheme takes this type; an unset property holds Mac.
        /// </summary>
        Mac,
        Light,
        Dark
    }

    public enum ConnectionCategory
    {
        Regular
    }

    public enum ConnectionDetailMode
    {
        Short
    }

    public enum ConnectionDisplayMode
    {
        External,
        Embedded
    }

    public enum ConnectionLogGridDateKind
    {
        DateCreated
    }

    public enum ConnectionType
    {
        /// <summary>
        /// Undefined is 0, so an unset connection type reads as Undefined rather than Tool.
        /// </summary>
        Undefined,
        Tool
    }

    public enum CredentialCopyOptionMode
    {
        All
    }

    public enum CredentialResolveMode
    {
        /// <summary>
        /// ConnectionManager.ExtractPassword takes this mode; Original is the only member, so any
        /// mode passed is Original.
        /// </summary>
        Original
    }

    public enum CyberArkFavoritesMode
    {
        PreferBatchWhenPossible
    }

    public enum DataSourceLocation
    {
        UserSpecificApplicationPath
    }

    public enum DateFilter
    {
        All,
        Today
    }

    public enum DebugLevel
    {
        /// <summary>
        /// None is 0, so an unset debug level is None.
        /// </summary>
        None,
        Debug
    }

    public enum DefaultBoolean
    {
        /// <summary>
        /// Default is 0, so an unset DefaultBoolean is neither True nor False.
        /// </summary>
        Default,
        True,
        False
    }

    public enum DefaultEntryAction
    {
        /// <summary>
        /// Default is 0 and None is 2, so an unset value is Default, not None.
        /// </summary>
        Default,
        UpdateOnImportMergeRDM,
        None,
        SessionTab,
        External,
        Edit
    }

    public enum DisconnectAction
    {
        NeverClose
    }

    public enum DisconnectedTabBehavior
    {
        AskUser
    }

    public enum DisplayMonitor
    {
        Automatic,
        FullScreen
    }

    public enum DoubleClickOnTabAction
    {
        None
    }

    public enum DuoCapability
    {
        Callback
    }

    public enum DuplicateEntrySuffixMethod
    {
        Nothing
    }

    public enum EventMessagePromptMode
    {
        Default
    }

    public enum FreeRDPGatewayTransport
    {
        Auto
    }

    public enum GroupDashboardDisplayMode
    {
        AllSubConnections
    }

    public enum IntelAMTAuthMethodType
    {
        HTTP
    }

    public enum IntelAMTKVMRedirectionType
    {
        VNC
    }

    public enum IntelAMTWebSecurityType
    {
        FullSecurity
    }

    public enum KeePassNameFilteringMode
    {
        StartWith
    }

    public enum LinuxFormWindowState
    {
        Normalized
    }

    public enum LinuxUITheme
    {
        /// <summary>
        /// Dark comes first, so an unset Linux theme is Dark, while an unset CommonUITheme is Mac
        /// and an unset Theme is Light.
        /// </summary>
        Dark,
        MacLight,
        MacDark,
        Light
    }

    public enum LogConnectionType
    {
        DatabaseAndText
    }

    public enum MacroScriptToolVisibility
    {
        /// <summary>
        /// SessionToolConnectionTypeDescriptor.DefaultVisibility returns All, the only member.
        /// </summary>
        All
    }

    public enum NotificationUrgency
    {
        Normal
    }

    public enum OpenConnectionMode
    {
        /// <summary>
        /// None is 0, so an unset open mode is None.
        /// </summary>
        None,
        Session,
        NewTab,
        Direct,
        Edit
    }

    public enum PasswordManagerProFilterMode
    {
        Prefer
    }

    public enum PingConnectionMethod
    {
        All
    }

    public enum PingConnectionMode
    {
        IcmpOnly
    }

    public enum PowerShellExecutionMode
    {
        ConsoleLess
    }

    public enum ProfilerLevel
    {
        None,
        Normal
    }

    public enum ProxyCredentialSettingType
    {
        System,
        UserDefined,
        Current
    }

    public enum ProxySettingType
    {
        SystemSetting,
        NoProxy,
        Custom
    }

    public enum PuttyApplication
    {
        SSHShell
    }

    public enum RDPAudioQualityMode
    {
        Dynamic
    }

    public enum RDPClientSpec
    {
        Adaptive
    }

    public enum RDPLogOffMethod
    {
        RDP
    }

    public enum RDPScreenSizingMode
    {
        ResizeToCurrent
    }

    public enum RDPVersion
    {
        HighestAvailable
    }

    public enum ReconnectMode
    {
        Smart
    }

    public enum RemoteEventLog
    {
        Application
    }

    public enum RemoteEventType
    {
        All
    }

    public enum RepositoryLocation
    {
        UserSpecificApplicationPath
    }

    public enum RibbonTabType
    {
        Auto
    }

    public enum SessionRecordingVisualIndicatorMode
    {
        None
    }

    public enum SessionToolConnectionType
    {
        /// <summary>
        /// Each descriptor's ConnectionType returns one of these; for example, the PowerShell, SSH,
        /// template and report descriptors return PowerShellScript, PowerShellScriptLocal,
        /// SSHCommandLine, Template and Report. JavaScript is 0, so an unset
        /// ToolConnection.ConnectionType reads as JavaScript.
        /// </summary>
        JavaScript,
        CommandLine,
        Template,
        PowerShellScript,
        PowerShellScriptLocal,
        Macro,
        DatabaseQuery,
        AppleScript,
        SSHCommandLine,
        Report
    }

    public enum StartupFormState
    {
        /// <summary>
        /// Minimized comes first, so an unset startup state is Minimized, not Restore.
        /// </summary>
        Minimized,
        Restore
    }

    public enum StartupOnlineState
    {
        Restore
    }

    public enum TeamViewerManagerDatabaseType
    {
        MsSql
    }

    public enum TerminalCopyMode
    {
        TrimWhiteSpace
    }

    public enum TerminalCursorBlink
    {
        On
    }

    public enum TerminalCursorType
    {
        Block
    }

    public enum Theme
    {
        /// <summary>
        /// UIService.Theme falls back to Light when no interface is registered, and Light is also
        /// the unset value.
        /// </summary>
        Light,
        Dark
    }

    public enum TriStateBoolean
    {
        /// <summary>
        /// False is 0 and so the unset value; True is 1.
        /// </summary>
        False,
        True
    }

    public enum UIElementVisibility
    {
        WhenRestore
    }

    public enum VNCEmbeddedType
    {
        Active
    }

    public enum VNCSelectDisplayMode
    {
        ExeThenActiveX
    }

    public enum VNCType
    {
        UltraVNC
    }

    public enum VideoRecorderCaptureMethod
    {
        BitBlt
    }

    public enum VideoRecorderFrameSize
    {
        Size1080p
    }

    public enum VideoRecorderSource
    {
        WholeScreen
    }

    public enum WaitProgressMode
    {
        ModalForm
    }

    public enum WebBrowserApplication
    {
        InternetExplorer
    }

    public enum WebBrowserExtensionMode
    {
        /// <summary>
        /// Unknown is 0, so WebBrowserSettings.WebBrowserExtensionMode starts as Unknown until it
        /// is assigned.
        /// </summary>
        Unknown,
        LaunchExternal,
        SideBySide
    }
}
