// Stand-in for a Wayland compositor's ext_idle_notifier_v1 support, written for the tests and the
// README try-out of WaylandIdleDetector. It is not a compositor (no surfaces, no rendering): this
// file serves one client connection, speaking the Wayland wire format (little-endian 32-bit words;
// object id, then size << 16 | opcode, size counting the 8-byte header) for the few requests the
// detector sends, and runs the idle timers of its ext_idle_notification_v1 objects.

using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Daldevel.Stubs.WaylandCompositor;

internal sealed class ClientSession
{
    private const uint DISPLAY_ID = 1;

    private static readonly object liveGate = new();
    private static readonly List<ClientSession> live = new();
    private static int clientCount;
    private static int serial;

    private readonly Socket socket;
    private readonly List<Global> globals;
    private readonly int number = Interlocked.Increment(ref clientCount);

    // Guards everything below and every send: the client thread, timer callbacks and the stdin
    // thread all touch this session.
    private readonly object gate = new();
    private readonly Dictionary<uint, string> objects = new() { [DISPLAY_ID] = "wl_display" };
    private readonly Dictionary<uint, Notification> notifications = new();
    private bool closed;

    public ClientSession(Socket socket, List<Global> globals)
    {
        this.socket = socket;
        this.globals = globals;
    }

    /// <summary> User activity for every notification of every client. </summary>
    public static void UserActivity()
    {
        ClientSession[] sessions;
        lock (liveGate)
        {
            sessions = live.ToArray();
        }
        foreach (var session in sessions)
        {
            session.OnUserActivity();
        }
    }

    public void Run()
    {
        lock (liveGate)
        {
            live.Add(this);
        }
        Log("connected");
        try
        {
            using var stream = new NetworkStream(socket, ownsSocket: false);
            var header = new byte[8];
            while (stream.ReadAtLeast(header, 8, throwOnEndOfStream: false) == 8)
            {
                var objectId = BinaryPrimitives.ReadUInt32LittleEndian(header);
                var word = BinaryPrimitives.ReadUInt32LittleEndian(header.AsSpan(4));
                var size = (int)(word >> 16);
                var opcode = (ushort)(word & 0xffff);
                if (size < 8 || size % 4 != 0)
                {
                    Log($"bad message size {size}; dropping client");
                    break;
                }
                var payload = new byte[size - 8];
                if (stream.ReadAtLeast(payload, payload.Length, throwOnEndOfStream: false) < payload.Length)
                {
                    break;
                }
                lock (gate)
                {
                    Dispatch(objectId, opcode, new WireReader(payload));
                }
            }
        }
        catch (IOException)
        {
            // The client closed with events still unread (connection reset): an ordinary disconnect.
        }
        catch (Exception ex)
        {
            Log("dropping client: " + ex.Message);
        }
        finally
        {
            lock (liveGate)
            {
                live.Remove(this);
            }
            lock (gate)
            {
                closed = true;
                foreach (var notification in notifications.Values)
                {
                    notification.Timer.Dispose();
                }
                notifications.Clear();
            }
            socket.Dispose();
            Log("disconnected");
        }
    }

    private void Dispatch(uint objectId, ushort opcode, WireReader args)
    {
        objects.TryGetValue(objectId, out var iface);
        switch (iface, opcode)
        {
            case ("wl_display", 0): // sync(callback: new_id)
            {
                var callback = args.ReadUInt();
                Send(callback, 0, w => w.PutUInt((uint)Interlocked.Increment(ref serial))); // wl_callback.done
                Send(DISPLAY_ID, 1, w => w.PutUInt(callback)); // wl_display.delete_id
                break;
            }
            case ("wl_display", 1): // get_registry(registry: new_id)
            {
                var registry = args.ReadUInt();
                objects[registry] = "wl_registry";
                foreach (var global in globals)
                {
                    Send(registry, 0, w => // wl_registry.global
                    {
                        w.PutUInt(global.Name);
                        w.PutString(global.Interface);
                        w.PutUInt(global.Version);
                    });
                }
                break;
            }
            case ("wl_registry", 0): // bind(name: uint, id: new_id as interface string, version, id)
            {
                var name = args.ReadUInt();
                var bound = args.ReadString();
                var version = args.ReadUInt();
                var id = args.ReadUInt();
                var global = globals.Find(g => g.Name == name);
                if (global == null || global.Interface != bound || version == 0 || version > global.Version)
                {
                    Log($"ignored bind of global {name} as {bound} v{version}: not advertised that way");
                    break;
                }
                // wl_seat gets no capabilities event: the detector does not read one.
                objects[id] = bound;
                Log($"bound {bound} v{version} as object {id}");
                break;
            }
            case ("ext_idle_notifier_v1", 1): // get_idle_notification(id: new_id, timeout: uint, seat: object)
            {
                var id = args.ReadUInt();
                var timeoutMs = args.ReadUInt();
                var seat = args.ReadUInt();
                var notification = new Notification { Id = id, TimeoutMs = timeoutMs };
                objects[id] = "ext_idle_notification_v1";
                notifications[id] = notification;
                Arm(notification);
                Log($"notification {id}: timeout {timeoutMs} ms, seat {seat}");
                break;
            }
            default:
                Log($"ignored request: object {objectId} ({iface ?? "unknown"}) opcode {opcode}");
                break;
        }
    }

    private void OnUserActivity()
    {
        lock (gate)
        {
            foreach (var notification in notifications.Values)
            {
                if (notification.Idle)
                {
                    notification.Idle = false;
                    Send(notification.Id, 1, _ => { }); // ext_idle_notification_v1.resumed
                    Log($"notification {notification.Id}: resumed");
                }
                Arm(notification);
            }
        }
    }

    /// <summary> Restarts the countdown; a callback of an earlier countdown sees a stale generation. </summary>
    private void Arm(Notification notification)
    {
        notification.Timer?.Dispose();
        var generation = ++notification.Generation;
        // Timer accepts at most 0xfffffffe ms; the protocol allows up to uint.MaxValue.
        var dueMs = Math.Min(notification.TimeoutMs, 0xfffffffeL);
        notification.Timer = new Timer(_ => OnTimeout(notification, generation), null, dueMs, Timeout.Infinite);
    }

    private void OnTimeout(Notification notification, int generation)
    {
        lock (gate)
        {
            if (closed || notification.Idle || generation != notification.Generation
                || !notifications.ContainsKey(notification.Id))
            {
                return;
            }
            notification.Idle = true;
            Send(notification.Id, 0, _ => { }); // ext_idle_notification_v1.idled
            Log($"notification {notification.Id}: idled");
        }
    }

    /// <summary> Sends one event; callers hold gate. A failed send marks the client closed. </summary>
    private void Send(uint objectId, ushort opcode, Action<WireWriter> writeArgs)
    {
        if (closed)
        {
            return;
        }
        var writer = new WireWriter();
        writer.PutUInt(objectId);
        writer.PutUInt(0); // size and opcode, filled in below
        writeArgs(writer);
        var message = writer.ToArray();
        BinaryPrimitives.WriteUInt32LittleEndian(message.AsSpan(4), ((uint)message.Length << 16) | opcode);
        try
        {
            socket.Send(message);
        }
        catch (Exception ex) when (ex is SocketException or ObjectDisposedException)
        {
            closed = true;
        }
    }

    private void Log(string message)
    {
        Console.Error.WriteLine($"client {number}: {message}");
    }

    private sealed class Notification
    {
        public uint Id;
        public uint TimeoutMs;
        public Timer Timer;
        public int Generation;
        public bool Idle;
    }

    private sealed class WireWriter
    {
        private readonly MemoryStream buffer = new();

        public void PutUInt(uint value)
        {
            Span<byte> bytes = stackalloc byte[4];
            BinaryPrimitives.WriteUInt32LittleEndian(bytes, value);
            buffer.Write(bytes);
        }

        /// <summary> Length counts the terminating NUL; the bytes are padded to 4. </summary>
        public void PutString(string value)
        {
            var bytes = Encoding.UTF8.GetBytes(value);
            PutUInt((uint)bytes.Length + 1);
            buffer.Write(bytes);
            buffer.WriteByte(0);
            while (buffer.Length % 4 != 0)
            {
                buffer.WriteByte(0);
            }
        }

        public byte[] ToArray() => buffer.ToArray();
    }

    private sealed class WireReader
    {
        private readonly byte[] buffer;
        private int position;

        public WireReader(byte[] buffer)
        {
            this.buffer = buffer;
        }

        public uint ReadUInt()
        {
            var value = BinaryPrimitives.ReadUInt32LittleEndian(buffer.AsSpan(position, 4));
            position += 4;
            return value;
        }

        public string ReadString()
        {
            var length = (int)ReadUInt();
            var value = length == 0 ? string.Empty : Encoding.UTF8.GetString(buffer, position, length - 1);
            position += (length + 3) & ~3;
            return value;
        }
    }
}
