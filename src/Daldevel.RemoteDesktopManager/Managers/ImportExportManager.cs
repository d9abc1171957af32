/*
 * Imports a Remmina connection profile, an INI file with a "remmina" section, into an existing
 * Connection. The protocol value selects RDP, VNC, SSH shell, SFTP, external tool or web browser
 * settings, and shared fields such as name, group and commands are applied afterwards. When the
 * profile enables an SSH tunnel, a second terminal Connection is built, and the main connection
 * points to it through its VPN settings using the tunnel's ID. SSH entries can pull terminal
 * colors from a Remmina theme file. The file also exports connections to UTF-16 .rdp files and
 * imports RDP content from a path or a byte array through a StreamReader-based overload.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Importers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Utils;
using Daldevel.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Microsoft.Win32;
using System.Text.Json;
using System.Security.Cryptography;
using Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors;
using Evaluation = Daldevel.RemoteDesktopManager.Business.NotesTemplates.Templates.Evaluation;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ImportExportManager
    {
        /// <summary>
        /// Returns false without touching the connection when the file cannot be parsed, lacks a
        /// "remmina" section, or names an unsupported protocol, because every assignment happens
        /// after those checks. On success, tunnelConnection is non-null only when a tunnel was
        /// requested, and it is a new, separate entry that the caller receives alongside the filled
        /// connection.
        /// </summary>
        public static bool ImportFromRemminaFile(Connection connection, string fileName, out Connection tunnelConnection)
        {
            // The out parameter has to be assigned on every return path, so it is cleared first;
            // this covers each false return and every success without a tunnel.
            tunnelConnection = null;

            IniParser iniParser;
            try
            {
                iniParser = new IniParser(fileName);

                // The section name is compared case-insensitively. Throwing here reuses the catch
                // below, so a missing section is logged and shown to the user the same way as an
                // unreadable file.
                if (!iniParser.GetSections().Any(s => s.Equals("remmina", StringComparison.CurrentCultureIgnoreCase)))
                {
                    throw new Exception(MsgResources.ImportOperationFailedMakeSureTheFileIsValid);
                }
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex, false);
                UIService.ShowErrorDetailMessage(ex);
                return false;
            }

            // Only the RDP, VNC, SSH and SFTP branches fill this. EXEC and WWW leave it empty, but
            // those types are excluded from tunnel creation further down, so the empty value is
            // never used.
            var hostWithoutPort = string.Empty;

            // The protocol value is matched case-sensitively. A missing key (null) or any other
            // value falls to the default arm, which reports the entry as unsupported and returns
            // false.
            switch (iniParser.GetSetting("remmina", "protocol"))
            {
                case "RDP":
                    {
                        // The settings from here through the hard-drive flag are fixed defaults
                        // for every imported RDP entry and are not read from the profile.
                        connection.ConnectionType = ConnectionType.RDP;
                        connection.KeyboardHook = KeyboardHook.FullScreenOnly;
                        connection.DisableWallpaper = true;
                        connection.DisableFullWindowDrag = true;
                        connection.DisableMenuAnims = true;
                        connection.AuthentificationLevel = AuthentificationLevel.NoAuthentification;
                        connection.PromptCredentials = true;

                        connection.RDP.GatewayUsageMethod = RDPGatewayUsageMethod.UseDetectSettings;
                        connection.RDP.PromptCredentialOnce = true;

                        connection.UsesHardDrives = false;
                        // Url keeps any ":port" suffix from the server value, while hostWithoutPort
                        // gets the trimmed host used for a possible tunnel.
                        connection.Url = iniParser.GetSetting("remmina", "server") ?? string.Empty;
                        hostWithoutPort = BusinessHelper.TrimPort(connection.Url);
                        connection.RDP.UserName = iniParser.GetSetting("remmina", "username") ?? string.Empty;

                        connection.RDP.Domain = iniParser.GetSetting("remmina", "domain") ?? string.Empty;

                        // Mode "2" maps to full screen and "1" to the current screen size. Any
                        // other value, including a missing key, falls through to the explicit
                        // width and height below.
                        var resolutionMode = iniParser.GetSetting("remmina", "resolution_mode");
                        switch (resolutionMode)
                        {
                            case "2":
                                connection.ScreenSize = ScreenSize.FullScreen;
                                break;
                            case "1":
                                connection.ScreenSize = ScreenSize.CurrentScreenSize;
                                break;
                            case "0":
                            default:
                                {
                                    // The window_* keys win over the resolution_* keys, and "0" is
                                    // used when both are absent. A non-numeric value also leaves 0
                                    // after TryParse, which ends in ScreenSize.Default. Example:
                                    // with no window keys, resolution_width "1920" and
                                    // resolution_height "1080" give width 1920 and height 1080, so
                                    // the size becomes FHD.
                                    var s = iniParser.GetSetting("remmina", "window_width") ?? iniParser.GetSetting("remmina", "resolution_width") ?? "0";
                                    int.TryParse(s, out var width);
                                    s = iniParser.GetSetting("remmina", "window_height") ?? iniParser.GetSetting("remmina", "resolution_height") ?? "0";
                                    int.TryParse(s, out var height);

                                    // Only exact width/height pairs map to a named size. A known
                                    // width with any other height, or an unlisted width, yields
                                    // ScreenSize.Default; for example, 1024x600 gives Default.
                                    switch (width)
                                    {
                                        case 640:
                                            if (height == 480)
                                            {
                                                connection.ScreenSize = ScreenSize.SVGA;
                                            }
                                            else
                                            {
                                                connection.ScreenSize = ScreenSize.Default;
                                            }
                                            break;
                                        case 800:
                                            if (height == 600)
                                            {
                                                connection.ScreenSize = ScreenSize.XGA;
                                            }
                                            else
                                            {
                                                connection.ScreenSize = ScreenSize.Default;
                                            }
                                            break;
                                        case 1024:
                                            if (height == 768)
                                            {
                                                connection.ScreenSize = ScreenSize.XVGA;
                                            }
                                            else
                                            {
                                                connection.ScreenSize = ScreenSize.Default;
                                            }
                                            break;
                                        case 1152:
                                            if (height == 864)
                                            {
                                                connection.ScreenSize = ScreenSize.CWUXGA;
                                            }
                                            else
                                            {
                                                connection.ScreenSize = ScreenSize.Default;
                                            }
                                            break;
                                        case 1280:
                                            if (height == 1024)
                                            {
                                                connection.ScreenSize = ScreenSize.CWUXGA;
                                            }
                                            else
                                            {
                                                connection.ScreenSize = ScreenSize.Default;
                                            }
                                            break;
                                        case 1440:
                                            if (height == 900)
                                            {
                                                connection.ScreenSize = ScreenSize.CWSXGAPlus;
                                            }
                                            else
                                            {
                                                connection.ScreenSize = ScreenSize.Default;
                                            }
                                            break;
                                        case 1600:
                                            if (height == 1200)
                                            {
                                                connection.ScreenSize = ScreenSize.UXGA;
                                            }
                                            else
                                            {
                                                connection.ScreenSize = ScreenSize.Default;
                                            }
                                            break;
                                        case 1680:
                                            if (height == 1050)
                                            {
                                                connection.ScreenSize = ScreenSize.WSXGAPlus;
                                            }
                                            else
                                            {
                                                connection.ScreenSize = ScreenSize.Default;
                                            }
                                            break;
                                        case 1920:
                                            if (height == 1200)
                                            {
                                                connection.ScreenSize = ScreenSize.WUXGA;
                                            }
                                            else if (height == 1080)
                                            {
                                                connection.ScreenSize = ScreenSize.FHD;
                                            }
                                            else
                                            {
                                                connection.ScreenSize = ScreenSize.Default;
                                            }
                                            break;
                                        default:
                                            connection.ScreenSize = ScreenSize.Default;
                                            break;
                                    }
                                }

                                break;
                        }

                        connection.AlternateShell = iniParser.GetSetting("remmina", "exec") ?? string.Empty;
                        connection.ShellWorkingDirectory = iniParser.GetSetting("remmina", "execpath") ?? string.Empty;
                        connection.RDP.GatewayHostname = iniParser.GetSetting("remmina", "gateway_server") ?? string.Empty;

                        // A missing or non-numeric colordepth is treated as 8, which gives 256
                        // colors. Numeric values other than 8, 15, 16 or 24 (for example 32)
                        // become Automatic.
                        if (!int.TryParse(iniParser.GetSetting("remmina", "colordepth"), out var colordepth))
                        {
                            colordepth = 8;
                        }

                        connection.ScreenColor = colordepth switch
                        {
                            8 => ScreenColor.Color256Colors,
                            15 => ScreenColor.HighColor15Bit,
                            16 => ScreenColor.HighColor16Bit,
                            24 => ScreenColor.TrueColor,
                            _ => ScreenColor.Automatic,
                        };

                        // Only the exact strings "local" and "remote" enable sound; any other
                        // value or a missing key disables it.
                        var sound = iniParser.GetSetting("remmina", "sound");
                        connection.SoundHook = sound switch
                        {
                            "local" => SoundHook.RunOnServer,
                            "remote" => SoundHook.RunOnClient,
                            _ => SoundHook.Disabled,
                        };

                        // A missing key or an empty value leaves capture redirection off.
                        connection.RDP.AudioCaptureRedirectionMode = !String.IsNullOrEmpty(iniParser.GetSetting("remmina", "microphone"));
                        // Printer and smart card sharing are enabled only by the literal value
                        // "1"; "true", "yes" or a missing key leave them off.
                        connection.UsesPrinters = iniParser.GetSetting("remmina", "shareprinter") == "1";
                        connection.UsesSmartDevices = iniParser.GetSetting("remmina", "sharesmartcard") == "1";
                    }
                    break;
                case "GVNC":
                    {
                        connection.ConnectionType = ConnectionType.VNC;
                        // Host and port come from the same server value. The chained assignment
                        // also records the trimmed host for a possible tunnel.
                        connection.VNC.Host = hostWithoutPort = BusinessHelper.TrimPort(iniParser.GetSetting("remmina", "server"));
                        connection.VNC.Port = BusinessHelper.ExtractPort(iniParser.GetSetting("remmina", "server"));
                        connection.VNC.DisableClipboard = iniParser.GetSetting("remmina", "disableclipboard") == "1";
                        // Lossy encoding "1" maps to JPEG compression level 6; any other value,
                        // including a missing key, gives level 1.
                        connection.VNC.JPEGCompressionLevel = iniParser.GetSetting("remmina", "lossy_encoding") == "1" ? 6 : 1;
                        var depthProfile = iniParser.GetSetting("remmina", "depth_profile");
                        // Profile "1" gives 64K colors, "2" and "3" both give 256 colors, and "4"
                        // gives 4 colors. A missing key or any other value leaves the depth on
                        // Auto.
                        connection.VNC.ScreenColorDepth = depthProfile switch
                        {
                            "1" => VNCColorDepth.Color64K,
                            "2" or "3" => VNCColorDepth.Color256Colors,
                            "4" => VNCColorDepth.Color4,
                            _ => VNCColorDepth.Auto,
                        };
                        connection.VNC.ViewOnly = iniParser.GetSetting("remmina", "viewonly") == "1";
                        connection.VNC.RequestSharedSession = iniParser.GetSetting("remmina", "shared") == "1";
                    }
                    break;
                case "SSH":
                    connection.ConnectionType = ConnectionType.SSHShell;
                    connection.Terminal.Host = hostWithoutPort = BusinessHelper.TrimPort(iniParser.GetSetting("remmina", "server") ?? string.Empty);
                    connection.Terminal.HostPort = BusinessHelper.ExtractPort(iniParser.GetSetting("remmina", "server"));

                    // Auth code "1" selects a key file, "2" the agent and "4" GSSAPI. Any other
                    // code, including a missing key, changes no authentication setting and relies
                    // on the password prompt set below.
                    switch (iniParser.GetSetting("remmina", "ssh_auth"))
                    {
                        case "1":
                            connection.Terminal.PrivateKeyType = PrivateKeyType.UseFile;
                            break;
                        case "2":
                            connection.Terminal.TryAgent = true;
                            break;
                        case "4":
                            connection.Terminal.GssApiAuthentication = true;
                            break;
                    }

                    connection.Terminal.Username = iniParser.GetSetting("remmina", "username") ?? string.Empty;
                    connection.Terminal.PrivateKeyFileName = iniParser.GetSetting("remmina", "ssh_privatekey") ?? string.Empty;
                    connection.Terminal.PrivateKeyCertificateFileName = iniParser.GetSetting("remmina", "ssh_certfile") ?? string.Empty;
                    if (!string.IsNullOrEmpty(connection.Terminal.PrivateKeyCertificateFileName))
                    {
                        connection.Terminal.PrivateKeyCertificateType = PrivateKeyCertificateType.UseCertificateFile;
                    }

                    // The profile's password is never read here, so both the password and the key
                    // passphrase are always prompted at connect time.
                    connection.Terminal.AlwaysAskForPassword = true;
                    connection.Terminal.PrivateKeyPromptForPassPhrase = true;
                    
                    // A non-blank run_line becomes the single after-connect macro and replaces any
                    // macros already on the connection.
                    var runLine = iniParser.GetSetting("remmina", "run_line");
                    if (!string.IsNullOrWhiteSpace(runLine))
                    {
                        connection.Terminal.AfterConnectMacros = new[] { runLine };
                    }

                    var schemeName = iniParser.GetSetting("remmina", "ssh_color_scheme"); //The theme name (e.g. Classic)
                    if (!string.IsNullOrWhiteSpace(schemeName))
                    {
                        // Themes are looked up only under this fixed directory as "<name>.colors".
                        // If the directory or file is missing, the terminal colors are left alone.
                        // Color mode switches to Remote whenever the file exists, even if no color
                        // list could be built from it.
                        var remminaThemesPath = "/usr/share/remmina/theme";
                        if (Directory.Exists(remminaThemesPath))
                        {
                            var schemePath = Path.Join(remminaThemesPath, schemeName + ".colors");
                            if (File.Exists(schemePath))
                            {
                                var colorList = GetRemminaConnectionTerminalColors(schemePath);
                                if (colorList != null)
                                {
                                    connection.Terminal.SetColorList(colorList);
                                }

                                connection.Terminal.ColorMode = TerminalColorMode.Remote;
                            }
                        }
                    }
                    connection.Terminal.Encoding = iniParser.GetSetting("remmina", "ssh_charset") switch
                    {
                        _ => TerminalEncoding.Acsii
                    };

                    // A non-empty proxy command switches the terminal to a local-command proxy. An
                    // empty value leaves the proxy mode and type as they were.
                    connection.Terminal.ProxyLocalCommand = iniParser.GetSetting("remmina", "ssh_proxycommand") ?? string.Empty;
                    if (!string.IsNullOrEmpty(connection.Terminal.ProxyLocalCommand))
                    {
                        connection.Terminal.ProxyMode = ProxyMode.LocalCommand;
                        connection.Terminal.ProxyType = TelnetTerminalProxyType.ExtraPutty;
                    }

                    // Logging is enabled when either the folder or the file name is present. Both
                    // values are stored as read, so a missing key stores null.
                    connection.Terminal.LogPath = iniParser.GetSetting("remmina", "sshlogfolder");
                    connection.Terminal.LogFilename = iniParser.GetSetting("remmina", "sshlogname");
                    connection.Terminal.EnableLogging = !string.IsNullOrEmpty(connection.Terminal.LogPath) || !string.IsNullOrEmpty(connection.Terminal.LogFilename);

                    // This is a three-state mapping: only "0" and "1" force X11 forwarding off or
                    // on; anything else keeps the default behavior.
                    connection.Terminal.EnableX11Forwarding = iniParser.GetSetting("remmina", "ssh_forward_x11") switch
                    {
                        "0" => DefaultBoolean.False,
                        "1" => DefaultBoolean.True,
                        _ => DefaultBoolean.Default,
                    };

                    // Only "0" disables the bell and "1" uses the system bell. A missing key or
                    // any other value falls to the Sound mode.
                    connection.Terminal.BellMode = iniParser.GetSetting("remmina", "audiblebell") switch
                    {
                        "0" => TerminalBellMode.Disabled,
                        "1" => TerminalBellMode.System,
                        _ => TerminalBellMode.Sound,
                    };
                    break;
                case "SFTP":
                    connection.ConnectionType = ConnectionType.SFTP;
                    connection.Ftp.Host = hostWithoutPort = BusinessHelper.TrimPort(iniParser.GetSetting("remmina", "server") ?? string.Empty);
                    // SFTP runs over SSH, so 22 is the fallback port when the server value has no
                    // port.
                    connection.Ftp.Port = BusinessHelper.ExtractPort(iniParser.GetSetting("remmina", "server"), 22);
                    connection.Ftp.UserName = iniParser.GetSetting("remmina", "username") ?? string.Empty;
                    connection.Ftp.AlwaysAskForPassword = true;
                    // Unlike the SSH branch, only codes "1" (key file) and "2" (agent) are mapped
                    // here; code "4" has no effect for SFTP.
                    switch (iniParser.GetSetting("remmina", "ssh_auth"))
                    {
                        case "1":
                            connection.Ftp.PrivateKeyType = PrivateKeyType.UseFile;
                            break;
                        case "2":
                            connection.Ftp.UseSshAuthenticationAgent = true;
                            break;
                    }
                    connection.Ftp.PrivateKeyFileName = iniParser.GetSetting("remmina", "ssh_privatekey") ?? string.Empty;
                    connection.Ftp.PrivateKeyPromptForPassPhrase = true;
                    break;
                case "EXEC":
                    connection.ConnectionType = ConnectionType.ExternalTool;
                    // The command is trimmed and split at its first space. Example: "
                    // /usr/bin/xterm -e top " trims to "/usr/bin/xterm -e top"; the first space is
                    // at index 14, so CommandLine is "/usr/bin/xterm" and Arguments is "-e top". A
                    // value with no space becomes the whole command with empty arguments. A quoted
                    // path containing spaces is also cut at its first space.
                    string cmdLine = iniParser.GetSetting("remmina", "execcommand") ?? string.Empty;
                    cmdLine = cmdLine.Trim();
                    string arguments = "";
                    var index = cmdLine.IndexOf(' ');
                    if (index > 0)
                    {
                        arguments = cmdLine.Substring(index + 1);
                        cmdLine = cmdLine.Remove(index);
                    }

                    connection.CommandLine = cmdLine;
                    connection.Cmd.Arguments = arguments;
                    break;
                case "WWW":
                    connection.ConnectionType = ConnectionType.WebBrowser;
                    // For WWW entries the server value is used as the URL exactly as written, with
                    // no port trimming.
                    connection.WebBrowserUrl = iniParser.GetSetting("remmina", "server") ?? string.Empty;
                    connection.Web.UserName = iniParser.GetSetting("remmina", "username") ?? string.Empty;
                    connection.Web.Domain = iniParser.GetSetting("remmina", "domain") ?? string.Empty;
                    connection.Web.ProxyUrl = iniParser.GetSetting("remmina", "proxy-url") ?? string.Empty;
                    break;
                default:
                    UIService.ShowErrorMessage(MsgResources.ThisEntryTypeIsNotSupported, false);
                    return false;
            }

            // These fields apply to every supported protocol and run after the type-specific
            // branch, so a later value here overwrites nothing set above.
            connection.Name = iniParser.GetSetting("remmina", "name") ?? string.Empty;
            // Slashes become backslashes, so a Remmina group "Lab/Linux" is stored as "Lab\Linux".
            connection.Group = (iniParser.GetSetting("remmina", "group") ?? string.Empty).Replace('/', '\\');
            connection.MetaInformation.Keywords = iniParser.GetSetting("remmina", "labels") ?? string.Empty;
            connection.MetaInformation.Notes = iniParser.GetSetting("remmina", "notes_text") ?? string.Empty;
            // Pre- and post-connection commands are attached only when non-blank. A
            // whitespace-only value leaves the existing event settings unchanged.
            string precommand = iniParser.GetSetting("remmina", "precommand");
            if (!string.IsNullOrWhiteSpace(precommand))
            {
                connection.Events.BeforeConnectionEvent = ConnectionEventType.RunCommand;
                connection.Events.BeforeConnectionCommandLine = precommand;
            }
            string postCommand = iniParser.GetSetting("remmina", "postcommand");
            if (!string.IsNullOrWhiteSpace(postCommand))
            {
                connection.Events.AfterConnectionEvent = ConnectionEventType.RunCommand;
                connection.Events.AfterConnectionCommandLine = postCommand;
            }

            // A tunnel is built only for the RDP, VNC, SSH and SFTP types, and only when
            // ssh_tunnel_enabled is exactly "1". These are the types that set hostWithoutPort.
            if (connection.ConnectionType is not ConnectionType.ExternalTool and not ConnectionType.WebBrowser && iniParser.GetSetting("remmina", "ssh_tunnel_enabled") == "1")
            {
                // The tunnel shares the connection's group and takes a derived name; for example,
                // "db01" becomes "db01_Tunnel". Its ID is what links the two entries at the end of
                // this block.
                tunnelConnection = new Connection
                {
                    ConnectionType = ConnectionType.Terminal,
                    Group = connection.Group,
                    Name = connection.Name + "_Tunnel",
                };

                // Without a tunnel server, the tunnel goes to the target's own host on port 22.
                // Otherwise -1 marks "no port in the value" and is replaced by 22. Example:
                // "jump.example:2222" gives host "jump.example" and port 2222, while
                // "jump.example" gives port 22.
                var sshTunnelServer = iniParser.GetSetting("remmina", "ssh_tunnel_server");
                if (string.IsNullOrEmpty(sshTunnelServer))
                {
                    tunnelConnection.Terminal.Host = hostWithoutPort;
                    tunnelConnection.Terminal.HostPort = 22;
                }
                else
                {
                    var port = BusinessHelper.ExtractPort(sshTunnelServer, -1);
                    if (port == -1)
                    {
                        port = 22;
                    }

                    tunnelConnection.Terminal.Host = BusinessHelper.TrimPort(sshTunnelServer);
                    tunnelConnection.Terminal.HostPort = port;
                }

                if (iniParser.GetSetting("remmina", "ssh_tunnel_loopback") == "1")
                {
                    tunnelConnection.Terminal.PortForwards = new[]
                    {
                        new PortForward()
                        {
                            Mode = PortForwardMode.Dynamic,
                            Source = "127.0.0.1",
                            SourcePort = 3390,
                        }
                    };
                }
                tunnelConnection.Terminal.Username = iniParser.GetSetting("remmina", "ssh_tunnel_username");
                // Tunnel auth codes use the same meanings as ssh_auth above: "1" key file, "2"
                // agent, "4" GSSAPI; other codes set nothing.
                switch (iniParser.GetSetting("remmina", "ssh_tunnel_auth"))
                {
                    case "1":
                        tunnelConnection.Terminal.PrivateKeyType = PrivateKeyType.UseFile;
                        break;
                    case "2":
                        tunnelConnection.Terminal.TryAgent = true;
                        break;
                    case "4":
                        tunnelConnection.Terminal.GssApiAuthentication = true;
                        break;
                }
                tunnelConnection.Terminal.PrivateKeyFileName = iniParser.GetSetting("remmina", "ssh_tunnel_privatekey") ?? string.Empty;
                tunnelConnection.Terminal.PrivateKeyCertificateFileName = iniParser.GetSetting("remmina", "ssh_tunnel_certfile") ?? string.Empty;
                if (!string.IsNullOrEmpty(tunnelConnection.Terminal.PrivateKeyCertificateFileName))
                {
                    tunnelConnection.Terminal.PrivateKeyCertificateType = PrivateKeyCertificateType.UseCertificateFile;
                }

                // The main connection's VPN is switched to an existing-session SSH type. The only
                // link to the tunnel is the tunnel's ID stored as a string, so the tunnel entry
                // has to be kept together with this connection for that reference to be
                // meaningful.
                var application = new ExistingSSHVPNTypeDescriptor();
                connection.VPN.Application = application.Application;
                connection.VPN.ApplicationSubType = application.ApplicationSubType;
                connection.VPN.Mode = VPNMode.ExistingSession;

                connection.VPN.ExistingSessionID = tunnelConnection.ID.ToString();
            }

            return true;
        }

        /// <summary>
        /// Builds a terminal color list from the "ssh_colors" section of a Remmina theme file. It
        /// returns null when the file cannot be parsed (after logging and showing the error), when
        /// the section is missing, or when the section has no keys. Otherwise, only recognized keys
        /// with non-empty values are set on the list, and unknown keys are ignored.
        /// </summary>
        private static TerminalColorList GetRemminaConnectionTerminalColors(string themePath)
        {
            IniParser iniParser;
            try
            {
                iniParser = new IniParser(themePath);
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex, false);
                UIService.ShowErrorDetailMessage(ex);
                return null;
            }

            // The section check is case-insensitive, but the reads below use the exact name
            // "ssh_colors".
            if (!iniParser.GetSections().Any(s => s.Equals("ssh_colors", StringComparison.CurrentCultureIgnoreCase)))
            {
                return null;
            }

            var colors = iniParser.EnumSection("ssh_colors");
            if (colors == null || colors.Length <= 0)
            {
                return null;
            }

            var colorList = new TerminalColorList();
            foreach(var colorEntry in colors)
            {
                var color = iniParser.GetSetting("ssh_colors", colorEntry);
                // Empty values are skipped, so the list keeps its own default for that slot
                // instead of receiving an empty string.
                if (!string.IsNullOrEmpty(color))
                {
                    // Key names are matched case-sensitively. color0 to color7 fill the normal
                    // ANSI slots and color8 to color15 fill the matching bold slots; for example,
                    // "color9" sets the bold red slot.
                    switch(colorEntry)
                    {
                        case "background":
                            {
                                colorList.ColorDefaultBackground = color;
                            }
                            break;
                        case "cursor":
                            {
                                colorList.ColorCursorColor = color;
                            }
                            break;
                        case "cursor_foreground":
                            {
                                colorList.ColorCursorText = color;
                            }
                            break;
                        case "foreground":
                            {
                                colorList.ColorDefaultForeground = color;
                            }
                            break;
                        case "highlight":
                            {
                                colorList.ColorSelectionBackground = color;
                            }
                            break;
                        case "highlight_foreground":
                            {
                                colorList.ColorSelectionForeground = color;
                            }
                            break;
                        case "color0":
                            {
                                colorList.ColorANSIBlack = color;
                            }
                            break;
                        case "color1":
                            {
                                colorList.ColorANSIRed = color;
                            }
                            break;
                        case "color2":
                            {
                                colorList.ColorANSIGreen = color;
                            }
                            break;
                        case "color3":
                            {
                                colorList.ColorANSIYellow = color;
                            }
                            break;
                        case "color4":
                            {
                                colorList.ColorANSIBlue = color;
                            }
                            break;
                        case "color5":
                            {
                                colorList.ColorANSIMagenta = color;
                            }
                            break;
                        case "color6":
                            {
                                colorList.ColorANSICyan = color;
                            }
                            break;
                        case "color7":
                            {
                                colorList.ColorANSIWhite = color;
                            }
                            break;
                        case "color8":
                            {
                                colorList.ColorANSIBlackBold = color;
                            }
                            break;
                        case "color9":
                            {
                                colorList.ColorANSIRedBold = color;
                            }
                            break;
                        case "color10":
                            {
                                colorList.ColorANSIGreenBold = color;
                            }
                            break;
                        case "color11":
                            {
                                colorList.ColorANSIYellowBold = color;
                            }
                            break;
                        case "color12":
                            {
                                colorList.ColorANSIBlueBold = color;
                            }
                            break;
                        case "color13":
                            {
                                colorList.ColorANSIMagentaBold = color;
                            }
                            break;
                        case "color14":
                            {
                                colorList.ColorANSICyanBold = color;
                            }
                            break;
                        case "color15":
                            {
                                colorList.ColorANSIWhiteBold = color;
                            }
                            break;
                    }
                }
            }

            return colorList;
        }

        /// <summary>
        /// Builds a single XML element as text. The tag name goes through XmlConvert.EncodeName, so
        /// characters that are invalid in names are escaped; for example, "Host Name" becomes
        /// "Host_x0020_Name" in both the opening and closing tags. The value is escaped by
        /// StringUtils.XmlEncode.
        /// </summary>
        public static string GetXmlNode(string name, string value)
        {
            return string.Format("<{0}>{1}</{0}>", XmlConvert.EncodeName(name), StringUtils.XmlEncode(value));
        }

        private static void ProcessRTFSecureNote(Connection importedConnection)
        {
            // Clears the clear-text secure note on the imported entry and changes nothing else.
            importedConnection.DataEntry.ClearTextSecureNote = string.Empty;
        }

        private static void SaveImportedConnections(ConnectionEngine engine, RDMImport rdmImport)
        {
            // Passes the engine and the import result to the UI's session-selection step, with
            // null as the third argument.
            UIService.SelectImportSessionList(engine, rdmImport, null);
        }
        #region import

        /// <summary>
        /// Sensitive values and passwords are resolved for all connections once, before any file is
        /// written. fileNames is indexed in parallel with connections, so it needs at least as many
        /// entries. Each file is written as UTF-16 (Encoding.Unicode).
        /// </summary>
        public static void ExportToRDPFile(ConnectionEngine engine, Connection[] connections, List<string> fileNames, OpenConnectionMode openConnectionMode)
        {
            ActionService.ResolveSensitivesAndPasswords(engine, connections);
            for (int i = 0; i < connections.Length; i++)
            {
                var connection = connections[i];
                var rdpFile = WriteToRDP(engine, connection, openConnectionMode);

                var fileName = fileNames[i];
                var baseName = FileUtils.GetFileNameWithoutExtension(fileName);
                var extension = FileUtils.GetExtension(fileName);

                // Collision handling: if "report.rdp" exists, "report (1).rdp", "report (2).rdp"
                // and so on are tried. Each name is built from the original base name, so suffixes
                // never stack. After "report (99).rdp" also exists, index reaches 100 and the loop
                // stops with that name, so "report (99).rdp" is overwritten.
                var index = 0;
                while (File.Exists(fileName))
                {
                    index++;
                    if (index > 99)
                        break;
                    fileName = FileUtils.Combine(FileUtils.GetDirectoryName(fileName),
                        $"{baseName} ({index}){extension}");
                }

                File.WriteAllText(FileManager.GetFullPath(fileName), rdpFile, Encoding.Unicode);
            }
        }

        public static void ExportToRDPFile(ConnectionEngine engine, Connection connection, string fileName, OpenConnectionMode openConnectionMode)
        {
            // Unlike the multi-file overload, there is no collision check here, so an existing
            // file at this path is overwritten.
            var rdpFile = WriteToRDP(engine, connection, openConnectionMode);
            File.WriteAllText(FileManager.GetFullPath(fileName), rdpFile, Encoding.Unicode);
        }

        /// <summary>
        /// The bytes are decoded as UTF-8 before parsing. Any exception from decoding or parsing
        /// produces the invalid-session message and a false result. The connection type and name
        /// are not set here, unlike in the path-based overload.
        /// </summary>
        public static bool ImportFromRDPBytes(Connection connection, byte[] bytes)
        {
            try
            {
                using (var s = new Business.StringStream(Encoding.UTF8.GetString(bytes)))
                {
                    using (var sr = new StreamReader(s))
                    {
                        return ImportFromRDPFile(connection, sr);
                    }
                }
            }
            catch
            {
                UIService.ShowErrorMessage(MsgResources.InvalidRemoteDesktopSession, false);
            }

            return false;
        }

        /// <summary>
        /// The type is forced to RDP, and an empty name defaults to the file name with its
        /// extension (for example "server.rdp") before parsing. These changes stay on the
        /// connection even if parsing later fails. A missing file, an access error or a parse error
        /// all end in the same invalid-session message and a false result.
        /// </summary>
        public static bool ImportFromRDPFile(Connection connection, string fileName)
        {
            try
            {
                var info = new FileInfo(FileManager.GetFullPath(fileName));
                using (var fs = info.OpenRead())
                {
                    connection.ConnectionType = ConnectionType.RDP;
                    if (string.IsNullOrEmpty(connection.Name))
                    {
                        connection.Name = Path.GetFileName(fileName);
                    }

                    // StreamReader detects the encoding from a byte-order mark, so UTF-16 files
                    // written by the export methods above can be read back.
                    using (var sr = new StreamReader(fs))
                    {
                        return ImportFromRDPFile(connection, sr);
                    }
                }
            }
            catch
            {
                UIService.ShowErrorMessage(MsgResources.InvalidRemoteDesktopSession, false);
            }

            return false;
        }

        #endregion
    }
}
