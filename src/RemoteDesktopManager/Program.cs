/*
 * Process entry point. Main runs a fixed sequence: mark the application as starting, set up
 * Avalonia, initialize GTK, apply any configured scale to the screen resolution, initialize
 * logging, then register and run the GTK App whose return value becomes the exit code. A DPI
 * notification keeps the resolution in step with the system when no scale is configured.
 * BuildAvaloniaApp wraps the shared builder and, only in design mode, initializes services and
 * global styles.
 */
using Daldevel.RemoteDesktopManager.AvaloniaUI;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
    using System;
    using System.Runtime.CompilerServices;
    using Gtk;
    using Avalonia;

    class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            ApplicationManager.StartingApplication();
            
            // Avalonia is set up before Gtk.Application.Init.
            AvaloniaProgram.Initialize();
            Gtk.Application.Init();

            // A positive scale fixes the resolution at 96 times the scale, so 1.5 gives 144; zero
            // or less leaves the system value.
            var gtkScale = OptionManager.EffectiveGtkScaleFactor;
            if (gtkScale > 0 && Gdk.Screen.Default != null)
                Gdk.Screen.Default.Resolution = 96.0 * gtkScale;

            if (Gtk.Settings.Default != null)
                Gtk.Settings.Default.AddNotification("gtk-xft-dpi", OnSystemXftDpiChanged);
            
            LogManager.Initialize();

            var flags = GLib.ApplicationFlags.HandlesOpen | GLib.ApplicationFlags.HandlesCommandLine;
            // NonUnique lets another process run its own instance instead of handing its command
            // line to the first one.
            if (OptionManager.AllowMultiInstance)
                flags |= GLib.ApplicationFlags.NonUnique;
            
            GLib.Application app = new Daldevel.RemoteDesktopManager.App("com.daldevel.remotedesktopmanager", flags);
            app.Register(GLib.Cancellable.Current);
            Environment.ExitCode = app.Run("RemoteDesktopManager", args);
         }

        private static void OnSystemXftDpiChanged(object o, GLib.NotifyArgs args)
        {
            // Acts only when no scale override is set, so a configured scale is never overwritten
            // by system DPI changes.
            if (OptionManager.EffectiveGtkScaleFactor <= 0 &&
                Gdk.Screen.Default != null)
            {
                var dpi = SystemManager.GetSystemDpi();
                Gdk.Screen.Default.Resolution = dpi;
                Gtk.StyleContext.ResetWidgets(Gdk.Screen.Default);
            }
        }

        private static AppBuilder BuildAvaloniaApp()
        {
            // Referencing these types makes sure the SVG assemblies are loaded before the builder
            // is configured.
            _ = typeof(Avalonia.Svg.Skia.SvgImageExtension).Assembly;
            _ = typeof(Avalonia.Svg.Skia.Svg).Assembly;
            
            var result =  AvaloniaProgram.BuildAvaloniaApp();

            result.AfterSetup(app =>
            {
                // Outside design mode the callback does nothing, so normal startup is unaffected.
                if (Avalonia.Controls.Design.IsDesignMode)
                {
                    // Initialize Core views & view models resolvers in design mode
                    Console.WriteLine("AvaloniaApp created for Design Mode, initializing ServiceInitializer...");
                    Daldevel.RemoteDesktopManager.Services.ServiceInitializer.Initialize();
                    ServiceInitializer.Initialize();
                    global::Services.Managers.LibraryManager.ServicesReady = true;

                    Console.WriteLine("INJECTING GLOBAL STYLES IN DESIGNER!");
                    var styles = AvaloniaProgram.LoadStyles("avares://Daldevel.AvaloniaUI/Assets/OSTheme/Styles.Global.axaml");


                    app.Instance?.Styles.Add(styles);
                }
            });

            return result;
        }
    }
}
