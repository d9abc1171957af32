/*
 * Runs a port-knock sequence through one shared PortKnockClient and records its progress. Knock
 * turns the configured knocks into an ordered client sequence, starts it, and routes the client's
 * log and completion events back through ThreadManager.BeginInvoke. Log lines are appended to a
 * file in the application log folder, or in the option directory as a fallback. SequenceCompleted
 * is cleared when a sequence starts and set by EndSequence, which also disposes the current
 * client.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Daldevel.Protocols;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers;

public static class PortKnockManager
{
    private const string LOG_FILE_NAME = "PortKnocks.log";

    private static PortKnockClient client;

    public static bool SequenceCompleted { get; set; } = false;

    /// <summary>
    /// Uses the configured application log folder only when it is set and exists on disk; otherwise
    /// the log goes to FileManager.CurrentOptionDirectory.
    /// </summary>
    private static string LogPath
    {
        get
        {
            string dir;
            if (!string.IsNullOrEmpty(OptionManager.Options.ApplicationLogPath) && System.IO.Directory.Exists(OptionManager.Options.ApplicationLogPath))
                dir = OptionManager.Options.ApplicationLogPath;
            else
                dir = FileManager.CurrentOptionDirectory;

            return FileUtils.Combine(dir, LOG_FILE_NAME);
        }
    }

    public static void EndSequence()
    {
        SequenceCompleted = true;
        client?.Dispose();
    }

    /// <summary>
    /// Orders knocks by ascending SortPriority. OrderBy is stable, so knocks with equal priority
    /// keep their array order. The result is lazy, which is why Knock materializes it with ToArray.
    /// A null or empty array gives an empty sequence.
    /// </summary>
    public static IEnumerable<PortKnockClient.Knock> GenerateKnockSequence(Business.PortKnock[] knocks)
    {
        return knocks == null || knocks.IsNullOrEmpty()
            ? Array.Empty<PortKnockClient.Knock>()
            : knocks.OrderBy(x => x.SortPriority).Select(knock => new PortKnockClient.Knock(ToNativePortType(knock.ProtocolType), knock.Port));
    }

    public static void Knock(Business.PortKnockInfo knockInfo)
    {
        // A sequence still running is dropped with its handlers, so its completion cannot end
        // the new one.
        if (client != null)
        {
            client.Completed -= Client_OnCompleted;
            client.Log -= Client_OnLog;
            client.Dispose();
        }

        // The new client becomes the shared instance before it is started, so EndSequence and a
        // later Knock act on it.
        client = new PortKnockClient()
        {
            Host = knockInfo.Host,
            KnockSequence = GenerateKnockSequence(knockInfo.Knocks).ToArray(),
            VerboseLevel = knockInfo.VerboseLevel,
            Interval = knockInfo.Interval,
            InternetProtocol = ToNetworkFamilyHint(knockInfo.Protocol),
        };

        client.Completed += Client_OnCompleted;
        client.Log += Client_OnLog;

        // The flag is cleared before BeginKnock so a completion from this sequence is the one that
        // sets it back to true.
        SequenceCompleted = false;
        client.BeginKnock();
    }

    private static void Client_OnCompleted(object sender, EventArgs e)
    {
        // Completion is queued rather than handled inline, so SequenceCompleted turns true only
        // when the queued EndSequence runs.
        ThreadManager.BeginInvoke(EndSequence);
    }

    private static void Client_OnLog(object sender, LogType type, string message)
    {
        ThreadManager.BeginInvoke(() =>
        {
            // Adds CRLF when missing so each message lands on its own line in the log file.
            if (!message.EndsWith("\r\n"))
                message += "\r\n";

            LogManager.LogToFile(LogPath, message);
        });
    }

    /// <summary>
    /// Any protocol other than UDP, including values not listed here, maps to TCP.
    /// </summary>
    private static PortKnockClient.PortType ToNativePortType(PortKnockProtocolType type) =>
        type == PortKnockProtocolType.UDP
            ? PortKnockClient.PortType.UDP
            : PortKnockClient.PortType.TCP;

    private static NetworkFamilyHint ToNetworkFamilyHint(InternetProtocol protocol)
    {
        // Values other than IPv4 and IPv6 let the client choose the address family.
        return protocol switch
        {
            InternetProtocol.IPv4 => NetworkFamilyHint.IPv4,
            InternetProtocol.IPv6 => NetworkFamilyHint.IPv6,
            _ => NetworkFamilyHint.Unspecified,
        };
    }
}
