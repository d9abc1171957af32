/*
 * GTK application that drives startup, unlocking and command-line handling for the Linux client.
 * The constructor disables the GTK inspector keybinding and keeps it disabled. OnStartup installs
 * an assembly resolver, runs the first initialization phase, starts the Avalonia side, asks for
 * the application password if the app is locked, and only then adds the main window. OnCommandLine
 * passes the arguments to the console manager and brings an already-ready main window to the
 * front.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Daldevel.AvaloniaUI;
using Daldevel.RemoteDesktopManager.Managers;
using GLib;
using Gtk;
using File = System.IO.File;
using Path = System.IO.Path;

namespace Daldevel.RemoteDesktopManager;

public class App : Gtk.Application
{
    [DllImport("libgio-2.0.so.0", CallingConvention = CallingConvention.Cdecl)]
    private static extern nint g_application_command_line_get_arguments(IntPtr command_line, out int argc);

    public App(string applicationId, ApplicationFlags flags) : base(applicationId, flags)
    {
        Environment.SetEnvironmentVariable("GTK_DEBUG", "");

        // ReSharper disable once StringLiteralTypo
        if (GLib.Settings.ListSchemas().Any(s => s.Equals("org.gtk.Settings.Debug", StringComparison.Ordinal)))
        {
            var settings = new GLib.Settings("org.gtk.Settings.Debug");
            settings.SetBoolean("enable-inspector-keybinding", false);
            // Subscribing to Changed lets OnSettingChange put the key back to false whenever
            // something turns it on again.
            settings.Changed += OnSettingChange;
            settings.Apply();
        }
    }

    public bool IsValidInstance { get; private set; }

    protected override void OnStartup()
    {
        base.OnStartup();

        ExceptionManager.UnhandledException += LogManager.OnUnhandledException;

        // Strong Naming hack
        System.Runtime.Loader.AssemblyLoadContext.Default.Resolving += (loadContext, assemblyName) =>
        {
            var formattedAssemblyName = assemblyName.Name + ".dll";
            var cultureName = assemblyName.CultureName ?? string.Empty;
            if (string.IsNullOrEmpty(formattedAssemblyName))
                return null;

            // Probe order: first rootPath/runtimes/win-or-unix/lib/net6.0/Name.dll, then
            // rootPath/culture/Name.dll; for a neutral culture the empty culture name collapses
            // the fallback to rootPath/Name.dll. Returning null leaves the load failing as it
            // would without this handler.
            var rootPath = Path.GetDirectoryName(SystemManager.AssemblyExecutingLocation) ?? string.Empty;
            var runtime = System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows) ? "win" : "unix";
            var path = Path.Combine(rootPath, "runtimes", runtime, "lib", "net6.0", formattedAssemblyName);
            if (!File.Exists(path))
                path = Path.Combine(rootPath, cultureName, formattedAssemblyName);
            if (!File.Exists(path))
                return null;

            // Check if it's a .ni.dll (native image)
            return path.EndsWith(".ni.dll", StringComparison.OrdinalIgnoreCase) ? 
                loadContext.LoadFromNativeImagePath(path, null) : 
                loadContext.LoadFromAssemblyPath(path);
        };

        // The resolver is hooked before this call so assemblies loaded during initialization can
        // already be found; a failed phase leaves IsValidInstance false and no window is created.
        IsValidInstance = ApplicationHelper.InitializePhase1();
        if (!IsValidInstance) 
            return;

        AvaloniaProgram.OnStartup();

        if (Kernel.LockService.IsLocked)
        {
            if (!UnlockApplication())
            {
                // IsClosing is set before Shutdown so other code can tell the exit was deliberate.
                ApplicationManager.IsClosing = true;
                Services.Application.Shutdown();
                return;
            }
        }
        AddWindow(new Client.Windows.MainWindow(ApplicationHelper.FirstLaunch));
    }

    private static bool UnlockApplication()
    {
        // Without an application password there is nothing to prompt for, so the unlock is
        // attempted once with an empty password.
        if (!Kernel.LockService.CanLockWithApplicationPassword)
            return Kernel.LockService.EnsureApplicationUnlocked(string.Empty, false);

        // Loops until a password is accepted (true) or the dialog is closed with anything other
        // than OK (false); a wrong password shows a message and prompts again.
        while (true)
        {
            var prompt = AvaloniaUI.AvaloniaDialogHelper.ShowLoginPrompt(
                new AvaloniaUI.ViewModels.LoginPromptParameters(EngineCurrencyManager.CurrentUIEngine, Properties.UIResources.lblApplicationPassword)
                {
                    ShowPassword = true,
                    PasswordMustBeFilled = true,
                    OkButtonText = Properties.UIResources.lblUnlock
                });

            if (prompt.Item1 != System.Windows.Forms.DialogResult.OK)
                return false;

            if (Kernel.LockService.EnsureApplicationUnlocked(prompt.Item2.Password, false))
                return true;

            Kernel.UIService.ShowValidationMessage(Properties.MsgResources.InvalidPasswordEntered);
        }
    }
    
    private  void OnSettingChange(object sender, GLib.ChangedArgs args)
    {
        if (sender is not GLib.Settings settings)
            return;
        if (args.Key == "enable-inspector-keybinding")
            settings.SetBoolean(args.Key, false);
    }

    protected override int OnCommandLine(ApplicationCommandLine command_line)
    {
        try
        {
            // Slicing from 1 drops the first argument, the program name, so only real arguments
            // reach the console manager.
            var args = GLib.Marshaller.PtrToStringArrayGFree(g_application_command_line_get_arguments(command_line.Handle, out _))[1..];
            var exitCode = ConsoleManager.ProcessArguments(args);
            // Collapses the result to 0 or 1: null or 0 gives 0, while any other code, for example
            // 3, gives 1.
            int exitStatus = exitCode == null || exitCode == 0 ? 0 : 1;
            command_line.ExitStatus = exitStatus;
            command_line.Dispose();
            return exitStatus;
        }
        finally
        {
            // Runs even when argument processing throws, so auto-open and focus still happen once
            // the main form exists.
            if (Kernel.UIService.MainFormReady)
            {
               AutoOpenManager.Process(EngineCurrencyManager.CurrentUIEngine);
               InstanceManager.BringToFront();
            }
        }
    }
}
