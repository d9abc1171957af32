// Stand-in for a Wayland compositor's ext_idle_notifier_v1 support, written for the tests and the
// README try-out of WaylandIdleDetector. It is not a compositor: there are no surfaces and no
// rendering, only the wl_display, wl_registry, wl_seat and ext-idle-notify-v1 messages the detector
// exchanges. User activity is simulated by "input" lines on standard input.
//
// Usage: WaylandCompositor [--socket <name>] [--no-idle-notifier] [--notifier-version 1|2]
// The socket is $XDG_RUNTIME_DIR/<name>, <name> being --socket, else $WAYLAND_DISPLAY, else
// wayland-0 (an absolute <name> is used as is, as the detector does).

using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;

namespace Daldevel.Stubs.WaylandCompositor;

internal static class Program
{
    private static int Main(string[] args)
    {
        var name = Environment.GetEnvironmentVariable("WAYLAND_DISPLAY");
        var advertiseNotifier = true;
        uint notifierVersion = 1;
        for (var i = 0; i < args.Length; i++)
        {
            if (args[i] == "--socket" && i + 1 < args.Length)
            {
                name = args[++i];
            }
            else if (args[i] == "--no-idle-notifier")
            {
                advertiseNotifier = false;
            }
            else if (args[i] == "--notifier-version" && i + 1 < args.Length
                && uint.TryParse(args[i + 1], out notifierVersion) && notifierVersion is 1 or 2)
            {
                i++;
            }
            else
            {
                Console.Error.WriteLine("usage: WaylandCompositor [--socket <name>] [--no-idle-notifier] [--notifier-version 1|2]");
                return 2;
            }
        }
        if (string.IsNullOrEmpty(name))
        {
            name = "wayland-0";
        }

        var runtimeDir = Environment.GetEnvironmentVariable("XDG_RUNTIME_DIR");
        if (!Path.IsPathRooted(name) && string.IsNullOrEmpty(runtimeDir))
        {
            Console.Error.WriteLine("XDG_RUNTIME_DIR is not set");
            return 2;
        }
        var path = Path.IsPathRooted(name) ? name : Path.Combine(runtimeDir, name);

        // Global names start at 1: the detector treats name 0 as "not advertised".
        var globals = new List<Global> { new Global(1, "wl_seat", 7) };
        if (advertiseNotifier)
        {
            globals.Add(new Global(2, "ext_idle_notifier_v1", notifierVersion));
        }

        // A socket file left by a killed run would make Bind fail.
        File.Delete(path);
        var listener = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
        listener.Bind(new UnixDomainSocketEndPoint(path));
        listener.Listen(16);

        using var stop = new ManualResetEventSlim();
        using var sigint = PosixSignalRegistration.Create(PosixSignal.SIGINT, context =>
        {
            context.Cancel = true;
            stop.Set();
        });
        using var sigterm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, context =>
        {
            context.Cancel = true;
            stop.Set();
        });

        new Thread(() => AcceptClients(listener, globals)) { IsBackground = true, Name = "accept" }.Start();
        new Thread(ReadInput) { IsBackground = true, Name = "stdin" }.Start();

        Console.WriteLine("listening " + path);
        stop.Wait();

        listener.Close();
        File.Delete(path);
        Console.Error.WriteLine("stopped");
        return 0;
    }

    private static void AcceptClients(Socket listener, List<Global> globals)
    {
        while (true)
        {
            Socket client;
            try
            {
                client = listener.Accept();
            }
            catch (Exception)
            {
                // The listener was closed at shutdown.
                return;
            }
            var session = new ClientSession(client, globals);
            new Thread(session.Run) { IsBackground = true, Name = "client" }.Start();
        }
    }

    /// <summary>
    /// Each "input" line counts as user activity. End of input only ends the simulation; the server
    /// keeps running until it is signalled.
    /// </summary>
    private static void ReadInput()
    {
        string line;
        while ((line = Console.In.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "input")
            {
                ClientSession.UserActivity();
            }
            else if (line.Length > 0)
            {
                Console.Error.WriteLine("unknown stdin command: " + line);
            }
        }
    }
}
