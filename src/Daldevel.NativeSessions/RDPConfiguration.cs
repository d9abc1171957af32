/*
 * Holds the settings for one remote desktop session as a mutable property bag. It covers host and
 * credentials, display size and colour, device redirection, shell and program launch options,
 * visual and performance flags, gateway, Hyper-V, codec and monitor settings. The class has no
 * logic: every member is an auto-implemented public get/set property, so values are stored exactly
 * as assigned, with no validation and no checks between related flags. A new instance leaves each
 * property at its type's default, except for the two scaling levels.
 */
namespace Daldevel.NativeSessions
{
    public class RDPConfiguration
    {
        public string Host { get; set; }
        /// <summary>
        /// Port is a plain int and nothing here limits it to a valid port range, whereas
        /// GatewayPort is a uint and so cannot go negative.
        /// </summary>
        public int Port { get; set; }
        public string Username { get; set; }
        public string Domain { get; set; }
        public string Password { get; set; }
        public string UserSpecifiedServerName { get; set; }
        public string AuthenticationPackageList { get; set; }
        public int CodecLevel { get; set; }
        public int ScreenColor { get; set; }
        public bool UseNLA { get; set; }
        public bool UseTLS { get; set; }
        public bool UseRDP { get; set; }
        public bool PromptCredentialOnce { get; set; }
        public Daldevel.RemoteDesktopManager.RDPScreenSizingMode ScreenSizingMode { get; set; }
        public Daldevel.RemoteDesktopManager.ScreenSize ScreenSize { get; set; }
        /// <summary>
        /// Height and Width start at 0 and are not tied to ScreenSize or ScreenSizingMode in this
        /// class; keeping them consistent is up to whoever fills the object.
        /// </summary>
        public int Height { get; set; }
        public int Width { get; set; }
        public int SSPIAuthPackage { get; set; }
        public int SSPIModule { get; set; }
        public string SSPIModulePath { get; set; }
        public bool SmartSizing { get; set; }
        public bool AlwaysPromptCredential { get; set; }
        public bool UseConsoleMode { get; set; }
        public bool UseRestrictAdminMode { get; set; }
        public bool RedirectAudioCapture { get; set; }
        /// <summary>
        /// RedirectAudio is an int rather than a bool like the other redirection settings, so it
        /// can carry more than an on/off choice.
        /// </summary>
        public int RedirectAudio { get; set; }
        public string PreConnectionBlob { get; set; }
        public bool RedirectPrinters { get; set; }
        public bool RedirectSerialPorts { get; set; }
        public bool RedirectHardDrives { get; set; }
        public bool RedirectAllDrives { get; set; }
        public bool RedirectHomeFolder { get; set; }
        public bool RedirectSpecificFolders { get; set; }
        /// <summary>
        /// The setter keeps the array reference it is given, so later changes to that array are
        /// visible through this property; it is null until assigned, so readers must handle null.
        /// </summary>
        public string[] RedirectedDrives { get; set; }
        public bool RedirectClipboard { get; set; }
        public bool RedirectSmartCards { get; set; }
        public bool RedirectCameras { get; set; }
        public bool RedirectWebAuthn { get; set; }
        public string KerberosKdcUrl { get; set; }
        public uint KeyboardLayoutID { get; set; }
        public bool SendUnicode { get; set; }
        public uint TcpAckTimeout { get; set; }
        public bool UseAlternateShell { get; set; }
        public bool UseSeamlessMode { get; set; }
        public bool UseExecuteAfterLogin { get; set; }
        public string AlternateShell { get; set; }
        public string ShellWorkingDirectory { get; set; }
        public string RemoteApplicationProgram { get; set; }
        public string RemoteApplicationCmdLine { get; set; }
        public string AfterLoginProgram { get; set; }
        public int AfterLoginDelay { get; set; }
        public bool DisableWallpaper { get; set; }
        public bool AllowFontSmoothing { get; set; }
        public bool AllowDesktopComposition { get; set; }
        public bool EnableBitmapCache { get; set; }
        public bool DisableFullWindowDrag { get; set; }
        public bool DisableMenuAnims { get; set; }
        public bool DisableThemes { get; set; }
        public string LoadBalancingInfo { get; set; }
        public Daldevel.RemoteDesktopManager.AuthentificationLevel AuthentificationLevel { get; set; }
        public string GatewayHostname { get; set; }
        public uint GatewayPort { get; set; }
        public string GatewayUsername { get; set; }
        public string GatewayPassword { get; set; }
        public string GatewayDomain { get; set; }
        public bool GatewayBypassLocal { get; set; }
        public bool OpenGatewayIfNoPing { get; set; }
        public bool OptimizeForXRDP { get; set; }
        public Daldevel.RemoteDesktopManager.RDPGatewayProfileUsageMethod GatewayProfileUsageMethod { get; set; }
        public Daldevel.RemoteDesktopManager.RDPGatewayUsageMethod GatewayUsageMethod { get; set; }
        public string HyperVInstance { get; set; }
        public bool UseEnhancedMode { get; set; }
        public Daldevel.RemoteDesktopManager.RDPType RDPType { get; set; }
        public bool EnableMSTSCCredentialParsing { get; set; }
        public bool IgnoreSystemProxy { get; set; }
        public string NowAgentDvcPipeName { get; set; }
        public bool EnableOpenH264Decoding { get; set; }
        public string OpenH264LibraryPath { get; set; }
        public ushort AudioQualityMode { get; set; }
        public bool CompressionEnabled { get; set; }
        public int CompressionLevel { get; set; }
        public Daldevel.Rdp.Native.CoalesceRegionUpdatesMode CoalesceRegionUpdates { get; set; }
        public int CoalesceMaxIntervalMs { get; set; }
        public uint NetworkConnectionType { get; set; }
        public string GatewayAccessToken { get; set; }
        /// <summary>
        /// Starts at 100 rather than 0, so a configuration that never sets it still carries 100;
        /// DeviceScalingLevel below behaves the same. These two are the only properties with
        /// initial values.
        /// </summary>
        public int DesktopScalingLevel { get; set; } = 100;
        public int DeviceScalingLevel { get; set; } = 100;
        public ushort TlsMaxVersion { get; set; }
        public bool MultiMonitors { get; set; }
        public bool SpanMonitors { get; set; }
        /// <summary>
        /// Null until assigned, like RedirectedDrives, and stored by reference. Nothing here links
        /// it to MultiMonitors or SpanMonitors.
        /// </summary>
        public uint[] MonitorIds { get; set; }
    }
}
