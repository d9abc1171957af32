using System;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business
{
    // The parts of the option file that Option holds. They only carry what the options read and
    // write, and all of them can be saved through XmlSerializer.

    [AttributeUsage(AttributeTargets.Property)]
    public class SafeForExportAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class NoUIOptionAttribute : Attribute
    {
    }

    public class AIConfiguration
    {
        /// <summary>
        /// Kept in the sensitive options; ToAIConfiguration sets it on a clone.
        /// </summary>
        [XmlIgnore]
        public string APIKey { get; set; }

        public AIConfiguration Clone()
        {
            return (AIConfiguration)MemberwiseClone();
        }
    }

    public class ApplicationToolCustom
    {
        public string Name { get; set; }

        public string Command { get; set; }
    }

    /// <summary>
    /// Which parts of an entry a copy takes; nothing is chosen yet, so it is always empty.
    /// </summary>
    public class ConnectionCopyParameters
    {
        public bool IsEmpty => true;
    }

    public class CustomInstallationPath
    {
        public string Path { get; set; }
    }

    /// <summary>
    /// The settings of the duplicate entry report; none are held yet, so it is always empty.
    /// </summary>
    public class DuplicateEntryReportConfiguration
    {
        public bool IsEmpty => true;
    }

    public class EnvironmentVariable
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }

    public class InventoryOption
    {
    }

    public class LogFilter
    {
    }

    public class OptionGlobalAddOnSettings
    {
        public OptionGlobalAddOnSettings()
        {
        }

        public OptionGlobalAddOnSettings(Guid addOnId, string data)
        {
            AddOnId = addOnId;
            Data = data;
        }

        public Guid AddOnId { get; set; }

        public string Data { get; set; }
    }

    public class OptionReport
    {
    }

    public class OptionSessionTool
    {
        public string ID { get; set; }

        public bool Visible { get; set; }
    }

    /// <summary>
    /// The layout of the main window; it holds no choice yet, so it is always the default one.
    /// </summary>
    public class OptionUILayout
    {
        public bool IsDefault()
        {
            return true;
        }
    }

    public class OptionVariable
    {
    }

    public class PasswordConfiguration
    {
        public int BracketsMin { get; set; }

        public int UpperCaseMin { get; set; }

        public int LowerCaseMin { get; set; }

        public int DigitsMin { get; set; }

        public int MinusMin { get; set; }

        public int UnderlineMin { get; set; }

        public int SpaceMin { get; set; }

        public int SpecialCharMin { get; set; }

        public int HighAnsiMin { get; set; }
    }

    public class RDPClientOptions
    {
    }

    public class SearchItemParameters
    {
    }

    /// <summary>
    /// The registration kept in the option file: the serial and the data source it came from.
    /// </summary>
    public class SerialToken
    {
        public string Serial { get; set; }

        public string SerialJwt { get; set; }

        public Guid DataSourceID { get; set; }
    }

    public class ShortcutDefinition
    {
    }

    public class TerminalColorList
    {
        public string ColorDefaultForeground { get; set; }

        public string ColorDefaultBackground { get; set; }

        public string ColorSelectionForeground { get; set; }

        public string ColorSelectionBackground { get; set; }

        public string ColorCursorText { get; set; }

        public string ColorCursorColor { get; set; }

        public string ColorANSIBlack { get; set; }

        public string ColorANSIBlackBold { get; set; }

        public string ColorANSIRed { get; set; }

        public string ColorANSIRedBold { get; set; }

        public string ColorANSIGreen { get; set; }

        public string ColorANSIGreenBold { get; set; }

        public string ColorANSIYellow { get; set; }

        public string ColorANSIYellowBold { get; set; }

        public string ColorANSIBlue { get; set; }

        public string ColorANSIBlueBold { get; set; }

        public string ColorANSIMagenta { get; set; }

        public string ColorANSIMagentaBold { get; set; }

        public string ColorANSICyan { get; set; }

        public string ColorANSICyanBold { get; set; }

        public string ColorANSIWhite { get; set; }

        public string ColorANSIWhiteBold { get; set; }
    }

    public class TerminalOption
    {
    }

    public class TodoFilterOption
    {
    }

    public class UserInfoTemplate
    {
    }

    /// <summary>
    /// The proxy the program uses for its own web requests.
    /// </summary>
    public class ProxySettings
    {
        public ProxySettingType ProxySettingType { get; set; }

        public string Address { get; set; }

        public int Port { get; set; }

        /// <summary>
        /// Hosts that go without the proxy, separated by ';'.
        /// </summary>
        public string BypassList { get; set; }

        public bool BypassOnLocal { get; set; }

        public ProxyCredentialSettingType ProxyCredentialSettingType { get; set; }

        public bool UseSpecificCredential { get; set; }

        public string Domain { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }
    }
}
