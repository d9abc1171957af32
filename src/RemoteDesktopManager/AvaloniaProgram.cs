using Avalonia;
using Avalonia.Input;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Media;
using Avalonia.OpenGL;
using Avalonia.Platform;
using Avalonia.Styling;
using Avalonia.Svg;
using Avalonia.X11;
using System;
using System.Reflection;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.AvaloniaUI;
using Daldevel.RemoteDesktopManager.AvaloniaUI.Interfaces;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Modules;
using Gdk;
using Gtk;
using Application = Avalonia.Application;
using Color = Avalonia.Media.Color;
using Key = Avalonia.Input.Key;

namespace Daldevel.RemoteDesktopManager
{
    internal class AvaloniaProgram
    {
        private static AppBuilder appBuilder;

        internal static AppBuilder BuildAvaloniaApp()
        {
            // Uses the GLib main loop so Avalonia shares GTK's loop instead of running a second
            // one.
            return AppBuilder.Configure<Daldevel.AvaloniaUI.AvaloniaApp>()
                .UseSkia()
                // When you are painting them with the same Avalonia control with the same property values twice (you are painting it transparent and then solid on top) replace it with a single solid draw operation.
                .With(new SkiaOptions { UseOpacitySaveLayer =  true} )
                .RegisterActiproLicense("Daldevel Inc.", "YOUR-ACTIPRO-LICENSE-KEY")
                .With(new X11PlatformOptions
                {
                    UseGLibMainLoop = true,
                    ExterinalGLibMainLoopExceptionLogger = e => Console.WriteLine(e.ToString())
                })
                .UseX11();
        }

        /// <summary>
        /// Modules must be loaded before view location is initialized, since the locator scans
        /// their assemblies.
        /// </summary>
        internal static void Initialize()
        {
            HarfbuzzWorkaround.Apply();
            var discovered = ModuleLoader.LoadAll("Daldevel.Avalonia.", null);
            Daldevel.AvaloniaUI.ViewLocatorInitializer.Initialize(new AvaloniaViewPresenter(), discovered.Assemblies);
            foreach (var module in discovered.Modules)
                module.Register();
            
            appBuilder = BuildAvaloniaApp();
            // Sets up Avalonia without starting its own loop; GTK's Run drives it later.
            appBuilder.SetupWithoutStarting();
        }

        internal static StyleInclude LoadStyles(string url, string assembly = "Daldevel.AvaloniaUI")
        {
            return new StyleInclude(new Uri("resm:Styles?assembly=" + assembly))
            {
                Source = new Uri(url)
            };
        }
        

        /// <summary>
        /// Theme and font hooks run once: appBuilder is cleared after the first call, so a repeat
        /// call only resets the theme and adds the gesture.
        /// </summary>
        internal static void OnStartup()
        {
            if(Application.Current != null)
            {
             Kernel.UIService.SetUITheme(OptionManager.Options.CommonUITheme);
             
             if (appBuilder != null)
             {
                
                HookThemeDetection(appBuilder);
                HookFontDetection(appBuilder);
                appBuilder = null;
             }
             
             // Adds Shift+F10 as an extra context-menu shortcut.
             Application.Current.PlatformSettings?.HotkeyConfiguration.OpenContextMenu.Add(new KeyGesture(Key.F10,  KeyModifiers.Shift));
            }
            
        }

        #region Global Theme & Font detection
        
        // This is a bad pattern, but this is the only way to get call back when the theme are changing on Linux. The others signal are not behavior on all Gnome version (they are present in RDM .Net 3.1, but not anymore in .Net 6)
        private static void HookThemeDetection(AppBuilder appBuilder)
        {
            try
            {
                var avaloniaApp = appBuilder.Instance;
                if (avaloniaApp == null)
                    return;

                var internalPlatformSettings = avaloniaApp.PlatformSettings;
                var platformSettingsType = internalPlatformSettings?.GetType();
                // Workaround for a potential Avalonia bug that is causing text to be not readable
                // - GTK passes `Tree.SelectedItemBackgroundBrush` as the system accent color, but it isn't correctly registered in Avalonia, causing black text on highlighted elements (e.g. selected item in `WindowTabControl`)
                var accentField = platformSettingsType?.GetField("_accentColor", BindingFlags.NonPublic | BindingFlags.Instance);
                // Reads a private Avalonia field by reflection; if the field is absent or null,
                // the accent color is supplied here instead.
                var hasAccent = accentField?.GetValue(internalPlatformSettings) != null;
                
                if (!hasAccent)
                {
                    var gtkSettings = Gtk.Settings.Default;
                    
                    var detectedAccent = DetectSystemAccentColor(gtkSettings);
                    // Used when neither GTK nor the theme name yields a color.
                    var accent = detectedAccent ?? Color.Parse("#0067c0");

                    SetAvaloniaAccentColor(avaloniaApp, accent);
                    
                    // WARNING: Register a callback that retrieves the value after the desktop theme is completely loaded, and RE-SET AVALONIA's accent color. Sadly, if we poll the value too soon, it won't be loaded correctly yet. Not sure of a better way to handle this...
                    if (gtkSettings != null)
                    {
                        try
                        {
                            gtkSettings.AddNotification("gtk-theme-name", (_, _) =>
                            {
                                var color = DetectSystemAccentColor(gtkSettings) ?? Color.Parse("#0067c0");
                                SetAvaloniaAccentColor(avaloniaApp, color);
                            });
                        }
                        catch (Exception ex)
                        {
                            LogManager.LogDebug(ex);
                        }

                    }
                }
            }
            catch (Exception e)
            {
                LogManager.LogDebug(e);
            }

        }

        private static void HookFontDetection(AppBuilder appBuilder)
        {
            try
            {
                var avaloniaApp = appBuilder?.Instance;
                if (avaloniaApp == null)
                    return;
                
                // Re-detects fonts on light or dark switches and on GTK DPI changes, then once
                // immediately.
                avaloniaApp.ActualThemeVariantChanged += (_, _) =>
                {
                    PerformFontDetection(avaloniaApp);
                };
                
                try
                {
                    // Need to listen for font update (scaling system is already listen by Avalonia)
                    Gtk.Settings.Default.AddNotification("gtk-xft-dpi", (_, _) =>
                    {
                        PerformFontDetection(avaloniaApp);
                    });
                }
                catch (Exception ex)
                {
                    LogManager.LogDebug(ex);
                }
                
                PerformFontDetection(avaloniaApp);
            }
            catch (Exception e)
            {
                LogManager.LogDebug(e);
            }
        }
        
        /// <summary>
        /// A completely heuristics way to detect the system accenting color on Linux GTK, as it's not defined by any theming logic and us unable to detect it at runtime. 
        /// We use GTK's `theme_selected_bg_color` property, if available.
        /// If it fails, we try to match the theme with the Ubuntu one, providing nice immediate color compatibility, and update when we receive the GTK notify event
        /// </summary>
        /// <param name="gtkSettings"></param>
        /// <returns></returns>
        private static Color? DetectSystemAccentColor(Settings? gtkSettings)
        {
            if(new StyleContext().LookupColor("theme_selected_bg_color", out var accentColor))
            {
                // GTK channels are 0..1 doubles; values outside that range are rejected so the
                // byte cast cannot wrap. For example, 0.5 becomes 127.
                if(accentColor.Alpha is >= 0 and <= 1 &&
                   accentColor.Red is >= 0 and <= 1 &&
                   accentColor.Green is >= 0 and <= 1 &&
                   accentColor.Blue is >= 0 and <= 1)
                {
                
                    return  Color.FromArgb(
                        (byte)(accentColor.Alpha * 255),
                        (byte)(accentColor.Red * 255),
                        (byte)(accentColor.Green * 255),
                        (byte)(accentColor.Blue * 255)
                    );
                
                }
            }
            
             if (gtkSettings != null)
             {
                var detectedAccentColor = DetectUbuntu2404FakeAccentColor(gtkSettings);
                if(detectedAccentColor != null)
                    return detectedAccentColor;
             }
            
            return null;
        }

        /// <summary>
        /// Need to imitate the Ubuntu theme since they don't define accenting color anywhere in GTK css.
        /// </summary>
        private static Color? DetectUbuntu2404FakeAccentColor(Settings settings)
        {
            // Match is case- and whitespace-insensitive; the light and dark variants of each theme
            // share one accent.
            return settings.ThemeName.Trim().ToLowerInvariant() switch
            {
                "yaru" or "yaru-dark" => Color.Parse("#e15300"),
                "yaru-bark" or "yaru-bark-dark" => Color.Parse("#787956"),
                "yaru-sage" or "yaru-sage-dark" => Color.Parse("#677c68"),
                "yaru-olive" or "yaru-olive-dark" => Color.Parse("#508600"),
                "yaru-viridian" or "yaru-viridian-dark" => Color.Parse("#278859"),
                "yaru-prussiangreen" or "yaru-prussiangreen-dark" => Color.Parse("#3b8382"),
                "yaru-blue" or "yaru-blue-dark" => Color.Parse("#2c73ea"),
                "yaru-purple" or "yaru-purple-dark" => Color.Parse("#7963dd"),
                "yaru-magenta" or "yaru-magenta-dark" => Color.Parse("#af4ab7"),
                "yaru-red-dark" or "yaru-red" => Color.Parse("#d2304c"),
                _ => (Color?)null
            };
        }
        
        private static void SetAvaloniaDefaultFont(Application avaloniaApp, string fontFamily, double fontSize)
        {
            avaloniaApp.Resources["DefaultFontSize"] = fontSize;
            foreach (var systemFont in FontManager.Current.SystemFonts)
            {
                // Prefers an explicit "<family> Regular" name when the family has a normal
                // stretch, style and weight face; otherwise it falls through to the plain family
                // name.
                if (systemFont.Name == fontFamily)
                {
                    foreach (var typeface in systemFont.FamilyTypefaces)
                    {
                        // Avalonia don't support italic/bold font, hacky way to select the right font with XAML it is.
                        // https://github.com/AvaloniaUI/Avalonia/blob/4a73003c85622ba1c5c1abe16e50b08f05f28c19/src/Avalonia.Base/Media/FontFamily.cs#L144
                        if (typeface.Stretch == FontStretch.Normal && 
                            typeface.Style == FontStyle.Normal && 
                            typeface.Weight == FontWeight.Normal)
                        {
                            // Open Sans and sans-serif follow as fallbacks if the system family
                            // cannot render.
                            avaloniaApp.Resources["DefaultFontFamily"] = new FontFamily(fontFamily + " Regular, " + fontFamily + ", avares://Daldevel.Avalonia.Core/Assets/Fonts#Open Sans, sans-serif");
                            return;
                        }
                    }

                    break;
                }
            }
            
            avaloniaApp.Resources["DefaultFontFamily"] = new FontFamily(fontFamily + ", avares://Daldevel.Avalonia.Core/Assets/Fonts#Open Sans, sans-serif");
        }
        
        #endregion
        private static void PerformFontDetection(Application avaloniaApp)
        {
            var fontDescription =  new Gtk.Style().FontDesc;
            // XftDpi is in 1/1024 dpi units, so 98304 / 1024 / 96 gives a ratio of 1.0.
            var dpiRatio = (double)Gtk.Settings.Default.XftDpi  / 1024 / 96;
            
            var hasFontFamily = fontDescription != null && !string.IsNullOrEmpty(fontDescription.Family);
            double fontSize = 0;
            
            if(hasFontFamily)
                fontSize = fontDescription.Size / Pango.Scale.PangoScale * 1.333333333d * dpiRatio;
        
            // The bundled font is forced when the safe-font option is set or no usable system font
            // is found; a detected size is still applied.
            if(!OptionManager.Options.UseSafeFontForAvalonia && hasFontFamily && fontSize > 0)
                SetAvaloniaDefaultFont(avaloniaApp, fontDescription.Family, fontSize);
            else
            {
                if(fontSize > 0)
                    avaloniaApp.Resources["DefaultFontSize"] = fontSize;
    
                avaloniaApp.Resources["DefaultFontFamily"] = new FontFamily( "avares://Daldevel.Avalonia.Core/Assets/Fonts#Open Sans, sans-serif");
          
            }
        }

        private static void SetAvaloniaAccentColor(Application avaloniaApp, Color accentColor)
        {
            // The Dark1..3 and Light1..3 variants are derived from the base accent so the whole
            // palette changes together.
            avaloniaApp.Resources["SystemAccentColor"] = accentColor;
            avaloniaApp.Resources["SystemAccentColorDark1"] = ChangeColorLuminosity(accentColor, -0.075);
            avaloniaApp.Resources["SystemAccentColorDark2"] = ChangeColorLuminosity(accentColor, -0.15);
            avaloniaApp.Resources["SystemAccentColorDark3"] = ChangeColorLuminosity(accentColor, -0.225);
            avaloniaApp.Resources["SystemAccentColorLight1"] =ChangeColorLuminosity(accentColor, 0.05);
            avaloniaApp.Resources["SystemAccentColorLight2"] =  ChangeColorLuminosity(accentColor, 0.1);
            avaloniaApp.Resources["SystemAccentColorLight3"] =  ChangeColorLuminosity(accentColor, 0.15);
        }

        private static Color ChangeColorLuminosity(Color color, double luminosity)
        {
            var hslColor = color.ToHsl();
            // Lightness is clamped to 0..1. For example, L of 0.1 with -0.15 becomes 0, not
            // negative.
            var result = HslColor.FromHsl(hslColor.H, hslColor.S, Math.Clamp(hslColor.L + luminosity,0,1));
            return result.ToRgb();
        }
    }
}
