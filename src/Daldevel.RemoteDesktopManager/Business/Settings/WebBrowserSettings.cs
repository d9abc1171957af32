/*
 * One shared browser setting, Unknown until set (first enum value).
 */
namespace Daldevel.RemoteDesktopManager.Business.Settings
{
    public class WebBrowserSettings
    {
        public WebBrowserExtensionMode WebBrowserExtensionMode { get; set; }
    }
}
