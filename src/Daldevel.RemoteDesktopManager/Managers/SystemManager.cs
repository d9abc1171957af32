using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
  /// <summary>
  /// Fournit des fonctionnalité pour le système de basse que les logiciels installé dessus.
  /// </summary>
  public static class SystemManager
  {
    /// <summary>
    /// Null means the value has not been read yet. An empty string is a real cached result for a
    /// missing attribute.
    /// </summary>
    private static string assemblyCompany;
    private static string assemblyCopyright;
    private static string assemblyProduct;
    private static Version assemblyVersion;
    private static Process process;

    /// <summary>
    /// Indicates if the application is online (connected to the internet).
    /// </summary>
    public static bool AllowInternetAccess => !OptionManager.Options.NoInternetConnection && !PolicyManager.Policy.NoInternetConnection && IsInternetConnected;

    public static string AssemblyCompany
    {
      get
      {
        if (assemblyCompany == null)
        {
          object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
          if (attributes.Length == 0)
          {
            assemblyCompany = string.Empty;
          }
          else
          {
            assemblyCompany = ((AssemblyCompanyAttribute)attributes[0]).Company;
          }
        }
        return assemblyCompany;
      }
    }

    public static string AssemblyCopyright
    {
      get
      {
        if (assemblyCopyright == null)
        {
          object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
          if (attributes.Length == 0)
          {
            assemblyCopyright = string.Format(UIResources.lblCopyrightX, "2006-" + Assembly.GetEntryAssembly().GetName().Version.Major);
          }
          else
          {
            assemblyCopyright = ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
          }
        }

        return assemblyCopyright;
      }
    }

    /// <summary>
    /// Return le répertoire courant contenant le fichier exécutable en exécution.
    /// </summary>
    public static string AssemblyExecutingDirectory
    {
      get
      {
        string location = AssemblyExecutingLocation;
        if (string.IsNullOrEmpty(location))
        {
          return string.Empty;
        }
        return Path.GetDirectoryName(location);
      }
    }

    /// <summary>
    /// Return le chemin complet vers le fichier exécutable en exécution (.exe).
    /// </summary>
    public static string AssemblyExecutingLocation
    {
      get
      {
        // Location can be empty, so the code tries FileManager.ExecutablePath next and then the
        // entry assembly's location. The result may still be empty, and AssemblyExecutingDirectory
        // returns string.Empty in that case.
        string result = Assembly.GetExecutingAssembly().Location;
        if (string.IsNullOrEmpty(result))
        {
          result = FileManager.ExecutablePath;
        }
        if (string.IsNullOrEmpty(result))
        {
          result = Assembly.GetEntryAssembly().Location;
        }
        return result;
      }
    }

    public static string AssemblyProduct
    {
      get
      {
        if (assemblyProduct == null)
        {
          object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
          if (attributes.Length == 0)
          {
            assemblyProduct = string.Empty;
          }
          else
          {
            assemblyProduct = ((AssemblyProductAttribute)attributes[0]).Product;
          }
        }
        return assemblyProduct;
      }
    }

    public static Version AssemblyVersion
    {
      get
      {
        // The override is checked on every read and never cached. Setting or clearing it takes
        // effect at once, while the reflected version stays cached separately.
        if (VersionOverride != null)
        {
          return VersionOverride;
        }

        if (assemblyVersion == null)
        {
          assemblyVersion = GetAssemblyVersion();
        }

        return assemblyVersion;
      }
    }

    /// <summary>
    /// GetTotalMemory(false) returns bytes without forcing a collection first. Dividing by
    /// 1,048,576 truncates to whole MiB, so 157,286,400 bytes gives 150.
    /// </summary>
    public static int CurrentMemoryUsage => (int)(GC.GetTotalMemory(false) / (1024 * 1024));

    /// <summary>
    /// Name of the runtime folder where the dotnet framework DLL are located (where mscorlib.dll is for example).
    /// </summary>
    public static string DotNetRunTime => Path.GetFileName(Path.GetDirectoryName(typeof(object).Assembly.Location));

    /// <summary>
    /// ToUpper makes the match case-insensitive for any casing of the machine name.
    /// </summary>
    public static bool IsDevelopmentComputer => Environment.MachineName.ToUpper().Contains("DALDEVEL");
    
    /// <summary>
    /// AllowInternetAccess reads this property last. Because of short-circuit evaluation, it is
    /// read only when neither the options nor the policy disable internet access.
    /// </summary>
    [Obsolete("Don't call directly, use SystemManager.AllowInternetAccess")]
    public static bool IsInternetConnected => ApplicationService.IsInternetConnected;

    public static Process Process
    {
      get
      {
        if (process == null)
        {
          // The same Process object is returned after the first call, so its cached property
          // values are not refreshed automatically.
          process = Process.GetCurrentProcess();
        }
        return process;
      }
    }

    /// <summary>
    /// Return the architecture type
    /// </summary>
    public static string RunningArchitectureBit => !SystemUtils.RunningInX86 ? "64-bit" : string.Empty;
    
    public static Version VersionOverride { get; set; }

    public static event EventHandler UIScaleFactorChanged;

    /// <summary>
    /// The event is static and is raised with a null sender. Subscribers must not rely on the
    /// sender to find the source.
    /// </summary>
    public static void NotifyUIScaleFactorChanged()
    {
      UIScaleFactorChanged?.Invoke(null, EventArgs.Empty);
    }

    public static double GetSystemDpi()
    {
      // Any failure while reading the GTK setting is swallowed, and the method falls back to 96.
      try
      {
        if (Gtk.Settings.Default != null)
        {
          using (var value = Gtk.Settings.Default.GetProperty("gtk-xft-dpi"))
          {
            var dpi = (int)value.Val;
            if (dpi > 0)
            {
              // GTK stores gtk-xft-dpi as DPI multiplied by 1024, so 98304 / 1024.0 gives 96.0. A
              // zero or negative value skips this return.
              return dpi / 1024.0;
            }
          }
        }
      }
      catch (Exception)
      {
        /* ignored */
      }

      // Default DPI
      return 96.0;
    }

    private static Version GetAssemblyVersion()
    {
      // The entry assembly is used, not the executing assembly, so this is the version of the
      // launched application.
      return Assembly.GetEntryAssembly().GetName().Version;
    }
  }
}
