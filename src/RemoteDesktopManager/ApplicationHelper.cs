/*
 * Startup helper whose first phase initializes the shared Linux client and, only when that
 * succeeds, installs the SVG converter for image resources.
 */
using Client;
using Daldevel.RemoteDesktopManager.Managers;
using GLib;
using Gtk;
using Pango;

namespace Daldevel.RemoteDesktopManager;

public static class ApplicationHelper
{
    public static bool FirstLaunch => LinuxClient.Instance.FirstLaunch;
    public static bool InitializePhase1()
    {
        if (!LinuxClient.Instance.Initialize())
            return false;

        ImageResources.SvgConverterService = new ImageManager.SvgConverterService();
        
        return true;
    }
}
