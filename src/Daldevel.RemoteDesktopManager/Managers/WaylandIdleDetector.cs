using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Daldevel.RemoteDesktopManager.Managers;

/// <summary>
/// Detects user inactivity on Wayland through the <c>ext-idle-notify-v1</c>
/// Wayland protocol, speaking it natively over the display socket.
/// <c>wl_display@1.get_registry</c> binds <c>wl_seat</c> and <c>ext_idle_notifier_v1</c>;
/// an <c>ext_idle_notification_v1</c> then fires after the requested inactivity period, at which
/// point the idle callback runs. A compositor that does not advertise <c>ext_idle_notifier_v1</c> leaves the
/// detector inert, and close-on-idle stays unavailable on that session.
/// </summary>
internal sealed class WaylandIdleDetector : IIdleDetector
{
    /// <summary>
    /// Fixed client object ids: the display is always 1, and each new_id sent below must match the
    /// constant the read loops compare against.
    /// </summary>
    private const uint DISPLAY_ID = 1;
    private const uint REGISTRY_ID = 2;
    private const uint SYNC_CALLBACK_ID = 3;
    private const uint SEAT_ID = 4;
    private const uint NOTIFIER_ID = 5;
    private const uint NOTIFICATION_ID = 6;

    private readonly object gate = new();
    private Socket? socket;
    private Thread? thread;
    private Action? onIdle;
    private volatile bool running;
    private uint seatName;
    private uint seatVersion;
    private uint notifierName;
    private uint notifierVersion;

    /// <summary>
    /// Each call starts a new reader thread; the caller pairs it with Stop.
    /// </summary>
    public void Start(ulong timeoutMs, Action onIdleAction)
    {
        lock (gate)
        {
            onIdle = onIdleAction;
            running = true;
            thread = new Thread(() => Run(timeoutMs))
            {
                IsBackground = true,
                Name = "WaylandIdleDetector",
            };
            thread.Start();
        }
    }

    public void Stop()
    {
        lock (gate)
        {
            onIdle = null;
            running = false;
            try
            {
                socket?.Close();
            }
            catch
            {
                // Blocked reads unwind when the socket closes; a failed close is harmless.
            }
            socket = null;
        }
    }

    private void Run(ulong timeoutMs)
    {
        try
        {
            var runtimeDir = Environment.GetEnvironmentVariable("XDG_RUNTIME_DIR");
            var display = Environment.GetEnvironmentVariable("WAYLAND_DISPLAY") ?? "wayland-0";
            var socketPath = System.IO.Path.IsPathRooted(display)
                ? display
                : System.IO.Path.Combine(runtimeDir ?? string.Empty, display);

            // The connection is closed when this thread ends, also when Connect throws.
            using var connection = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
            connection.Connect(new UnixDomainSocketEndPoint(socketPath));
            // Stop may have run while Connect blocked, and Start again with a thread of its own;
            // checking both under the lock keeps a stopped detector from holding a socket.
            lock (gate)
            {
                if (!running || thread != Thread.CurrentThread)
                {
                    connection.Close();
                    return;
                }
                socket = connection;
            }

            // Bind the registry and take a sync barrier: the compositor delivers every
            // advertised global before the callback fires, so a single round trip
            // enumerates the globals the idle notifier can bind to.
            Send(DISPLAY_ID, 1, w => w.PutUInt(REGISTRY_ID));
            Send(DISPLAY_ID, 0, w => w.PutUInt(SYNC_CALLBACK_ID));

            var header = new byte[8];
            var doneEnumerating = false;
            while (running && !doneEnumerating)
            {
                if (!ReadMessage(connection, header, out var objectId, out var opcode, out var payload))
                {
                    return;
                }

                if (objectId == REGISTRY_ID && opcode == 0) // wl_registry.global
                {
                    HandleGlobal(payload);
                }
                else if (objectId == SYNC_CALLBACK_ID && opcode == 0) // wl_callback.done
                {
                    doneEnumerating = true;
                }
                else if (objectId == DISPLAY_ID && opcode == 0) // wl_display.error
                {
                    LogManager.LogInfo("Wayland idle: " + ReadError(payload));
                    return;
                }
            }

            // Zero doubles as "not seen", which assumes the compositor never advertises a global
            // with name 0.
            if (notifierName == 0 || seatName == 0)
            {
                LogManager.LogInfo("Wayland idle: ext_idle_notifier_v1 not advertised by the compositor; close-on-idle unavailable.");
                return;
            }

            Bind(seatName, "wl_seat", seatVersion, SEAT_ID);
            Bind(notifierName, "ext_idle_notifier_v1", notifierVersion, NOTIFIER_ID);

            // get_idle_notification is request 1 of ext_idle_notifier_v1 in every version (0 is
            // destroy).
            const ushort getIdleNotification = 1;
            Send(NOTIFIER_ID, getIdleNotification, w =>
            {
                w.PutUInt(NOTIFICATION_ID);
                // The protocol timeout is a uint32, so larger values clamp to uint.MaxValue ms
                // instead of wrapping.
                w.PutUInt((uint)Math.Min(timeoutMs, uint.MaxValue));
                w.PutUInt(SEAT_ID);
            });

            // Stop closes the socket, which makes the blocked read fail and exits this loop;
            // running alone cannot wake it.
            while (running)
            {
                if (!ReadMessage(connection, header, out var objectId, out var opcode, out var payload))
                {
                    return;
                }

                if (objectId == DISPLAY_ID && opcode == 0) // wl_display.error
                {
                    LogManager.LogInfo("Wayland idle: " + ReadError(payload));
                    return;
                }

                if (objectId == NOTIFICATION_ID && opcode == 0) // ext_idle_notification_v1.idled
                {
                    Action? handler;
                    lock (gate)
                    {
                        // The handler is taken under the lock and invoked outside it, so a
                        // callback that calls Stop cannot deadlock on gate.
                        handler = onIdle;
                    }
                    handler?.Invoke();
                }
            }
        }
        catch (Exception ex)
        {
            // Exceptions thrown because Stop closed the socket are expected and not logged.
            if (running)
            {
                LogManager.LogInfo("Wayland idle detector error: " + ex.Message);
            }
        }
    }

    private void HandleGlobal(byte[] payload)
    {
        var reader = new WaylandReader(payload);
        var name = reader.ReadUInt();
        var iface = reader.ReadString();
        var version = reader.ReadUInt();

        if (iface == "wl_seat" && seatName == 0)
        {
            seatName = name;
            // Capped at the highest version this class binds, so the bind never asks for more than
            // the compositor offered or than the code speaks.
            seatVersion = Math.Min(version, 1);
        }
        else if (iface == "ext_idle_notifier_v1" && notifierName == 0)
        {
            notifierName = name;
            // Capped at 2, the highest version this class binds.
            notifierVersion = Math.Min(version, 2);
        }
    }

    private static string ReadError(byte[] payload)
    {
        var reader = new WaylandReader(payload);
        var objectId = reader.ReadUInt();
        var code = reader.ReadUInt();
        var message = reader.ReadString();
        return $"protocol error obj={objectId} code={code} '{message}'";
    }

    /// <summary> wl_registry.bind, with the interface version negotiated down. </summary>
    private void Bind(uint name, string iface, uint version, uint newId)
    {
        Send(REGISTRY_ID, 0, w =>
        {
            w.PutUInt(name);
            w.PutString(iface);
            w.PutUInt(version);
            w.PutUInt(newId);
        });
    }

    private void Send(uint objectId, ushort opcode, Action<WaylandWriter> writeArgs)
    {
        var writer = new WaylandWriter();
        writeArgs(writer);
        var args = writer.ToArray();

        // Wayland framing: uint32 object, then uint32 holding the total size in the
        // high 16 bits and the opcode in the low 16 bits.
        var length = 8 + args.Length;
        var message = new byte[length];
        BitConverter.GetBytes(objectId).CopyTo(message, 0);
        // Example: a sync message with one uint argument is 12 bytes, so this word is (12 << 16) |
        // 0.
        BitConverter.GetBytes(((uint)length << 16) | opcode).CopyTo(message, 4);
        args.CopyTo(message, 8);

        Socket? connection;
        lock (gate)
        {
            connection = socket;
        }
        // Sends become no-ops once Stop has cleared the socket.
        connection?.Send(message);
    }

    private bool ReadMessage(Socket connection, byte[] header, out uint objectId, out ushort opcode, out byte[] payload)
    {
        objectId = 0;
        opcode = 0;
        payload = Array.Empty<byte>();

        if (!ReadExactly(connection, header, 0, 8))
        {
            return false;
        }

        objectId = BitConverter.ToUInt32(header, 0);
        var sizeAndOpcode = BitConverter.ToUInt32(header, 4);
        opcode = (ushort)(sizeAndOpcode & 0xffff);
        // The size field counts the 8-byte header, so a header-only message gives 0 and no payload
        // read.
        var size = (int)(sizeAndOpcode >> 16) - 8;
        if (size > 0)
        {
            payload = new byte[size];
            return ReadExactly(connection, payload, 0, size);
        }
        return true;
    }

    /// <summary> Blocks until <paramref name="count"/> bytes are read; false on EOF or error. </summary>
    private static bool ReadExactly(Socket connection, byte[] buffer, int offset, int count)
    {
        var total = 0;
        while (total < count)
        {
            var read = connection.Receive(buffer, offset + total, count - total, SocketFlags.None);
            if (read <= 0)
            {
                return false;
            }
            total += read;
        }
        return true;
    }

    private sealed class WaylandWriter
    {
        private readonly List<byte> buffer = new();

        public void PutUInt(uint value)
        {
            buffer.AddRange(BitConverter.GetBytes(value));
        }

        public void PutString(string value)
        {
            var bytes = Encoding.UTF8.GetBytes(value);
            var length = (uint)(bytes.Length + 1); // Length includes the terminating NUL.
            PutUInt(length);
            buffer.AddRange(bytes);
            buffer.Add(0);
            while (buffer.Count % 4 != 0)
            {
                buffer.Add(0);
            }
        }

        public byte[] ToArray() => buffer.ToArray();
    }

    private sealed class WaylandReader
    {
        private readonly byte[] buffer;
        private int position;

        public WaylandReader(byte[] data)
        {
            buffer = data;
        }

        public uint ReadUInt()
        {
            var value = BitConverter.ToUInt32(buffer, position);
            position += 4;
            return value;
        }

        public string ReadString()
        {
            var length = ReadUInt();
            if (length == 0)
            {
                return string.Empty;
            }
            var value = Encoding.UTF8.GetString(buffer, position, (int)length - 1);
            // Length includes the NUL; padding rounds up to 4, e.g. "wl_seat" has length 8 and
            // occupies 8 bytes, a 9-byte length occupies 12.
            var padded = ((int)length + 3) & ~3; // Strings are padded to 4-byte alignment.
            position += padded;
            return value;
        }
    }
}
