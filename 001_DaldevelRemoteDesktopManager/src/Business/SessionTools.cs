using System;
using System.Collections.Generic;
using System.Diagnostics;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Describes a type of entry that the program can create.
    /// </summary>
    public interface IConnectionTypeDescriptor
    {
    }

    /// <summary>
    /// The question asked before a quick script runs on entries.
    /// </summary>
    public class QuickScriptMessage
    {
        public QuickScriptMessage(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }

    public class ToolExecuteResult
    {
        public bool Success { get; set; }

        public int ExitCode { get; set; }

        public string Output { get; set; }

        public string Error { get; set; }

        public static ToolExecuteResult Failed(string error)
        {
            return new ToolExecuteResult { Success = false, ExitCode = -1, Output = string.Empty, Error = error };
        }
    }

    /// <summary>
    /// Runs a session tool's script with the program its type names, or answers why this build
    /// cannot run that type.
    /// </summary>
    public class BaseSessionToolRunner
    {
        private readonly string program;
        private readonly Func<Connection, Connection, IEnumerable<string>> arguments;
        private readonly string unavailableReason;

        public BaseSessionToolRunner(string program, Func<Connection, Connection, IEnumerable<string>> arguments)
        {
            this.program = program;
            this.arguments = arguments;
        }

        public BaseSessionToolRunner(string unavailableReason)
        {
            this.unavailableReason = unavailableReason;
        }

        /// <param name="sessionTool">The prepared tool, its variables already expanded.</param>
        /// <param name="currentConnection">The entry the tool runs against, or null.</param>
        public virtual ToolExecuteResult Execute(Connection sessionTool, Connection currentConnection)
        {
            if (unavailableReason != null)
                return ToolExecuteResult.Failed(unavailableReason);

            if (global::Services.Helpers.TerminalHelper.GetCommandPaths(program).Length == 0)
                return ToolExecuteResult.Failed($"'{program}' is not installed, so this session tool cannot run.");

            var startInfo = new ProcessStartInfo(program)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                RedirectStandardInput = true,
                CreateNoWindow = true
            };
            foreach (var argument in arguments(sessionTool, currentConnection))
            {
                startInfo.ArgumentList.Add(argument);
            }

            try
            {
                using var process = Process.Start(startInfo);
                process.StandardInput.Close();
                var error = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();

                return new ToolExecuteResult
                {
                    Success = process.ExitCode == 0,
                    ExitCode = process.ExitCode,
                    Output = output,
                    Error = error.Result
                };
            }
            catch (Exception ex) when (ex is System.ComponentModel.Win32Exception or InvalidOperationException)
            {
                LogManager.LogSilentError(ex);
                return ToolExecuteResult.Failed(ex.Message);
            }
        }
    }

    /// <summary>
    /// One type of session tool: how it is listed, and the runner that executes it.
    /// </summary>
    public abstract class SessionToolConnectionTypeDescriptor : IConnectionTypeDescriptor
    {
        public abstract SessionToolConnectionType ConnectionType { get; }

        public virtual string SubType => string.Empty;

        /// <summary>
        /// Whether the tool can run without an entry to run against.
        /// </summary>
        public virtual bool CanExecuteStandalone => true;

        public virtual MacroScriptToolVisibility DefaultVisibility => MacroScriptToolVisibility.All;

        public virtual bool IsQuickScriptSupported => false;

        /// <summary>
        /// The engine this instance belongs to; null for the registry's own instances.
        /// </summary>
        public ConnectionEngine Engine { get; private set; }

        public virtual QuickScriptMessage GetQuickScriptMessage(Connection connection)
        {
            return IsQuickScriptSupported ? new QuickScriptMessage($"Run \"{connection.Name}\" on each selected entry?") : null;
        }

        public SessionToolConnectionTypeDescriptor NewInstance(ConnectionEngine engine)
        {
            var instance = (SessionToolConnectionTypeDescriptor)MemberwiseClone();
            instance.Engine = engine;
            return instance;
        }

        public abstract BaseSessionToolRunner CreateRunner();
    }

    public class JavaScriptSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.JavaScript;

        public override BaseSessionToolRunner CreateRunner() => new BaseSessionToolRunner("node", (tool, _) => new[] { "-e", tool.Tools.Script ?? string.Empty });
    }

    public class CommandLineSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.CommandLine;

        public override bool IsQuickScriptSupported => true;

        public override BaseSessionToolRunner CreateRunner() => new BaseSessionToolRunner("sh", (tool, _) => new[] { "-c", tool.Tools.Script ?? string.Empty });
    }

    public class TemplateSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.Template;

        public override bool CanExecuteStandalone => false;

        public override BaseSessionToolRunner CreateRunner() => new BaseSessionToolRunner("Template session tools open a new session from the template, and this build holds no session windows.");
    }

    public class PowerShellSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.PowerShellScript;

        public override bool CanExecuteStandalone => false;

        public override bool IsQuickScriptSupported => true;

        /// <summary>
        /// Runs the script on the entry's host through PowerShell remoting over SSH; the host and
        /// the user name reach PowerShell as arguments, not as text of the command.
        /// </summary>
        public override BaseSessionToolRunner CreateRunner() => new BaseSessionToolRunner("pwsh", (tool, connection) => new[]
        {
            "-NoProfile", "-NonInteractive", "-CommandWithArgs",
            $"Invoke-Command -HostName $args[0] -UserName $args[1] -ScriptBlock {{ {tool.Tools.Script} }}",
            connection?.Host ?? string.Empty, connection?.UserName ?? string.Empty
        });
    }

    public class PowerShellLocalSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.PowerShellScriptLocal;

        public override bool IsQuickScriptSupported => true;

        public override BaseSessionToolRunner CreateRunner() => new BaseSessionToolRunner("pwsh", (tool, _) => new[] { "-NoProfile", "-NonInteractive", "-Command", tool.Tools.Script ?? string.Empty });
    }

    public class MacroSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.Macro;

        public override bool CanExecuteStandalone => false;

        public override BaseSessionToolRunner CreateRunner() => new BaseSessionToolRunner("Macro session tools type into an open session, and this build holds no session windows.");
    }

    public class DatabaseQuerySessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.DatabaseQuery;

        public override BaseSessionToolRunner CreateRunner() => new BaseSessionToolRunner("Database query session tools need a database connection, and this build holds none.");
    }

    public class AppleScriptSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.AppleScript;

        public override BaseSessionToolRunner CreateRunner() => new BaseSessionToolRunner("osascript", (tool, _) => new[] { "-e", tool.Tools.Script ?? string.Empty });
    }

    public class SSHCommandLineSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.SSHCommandLine;

        public override bool CanExecuteStandalone => false;

        public override bool IsQuickScriptSupported => true;

        /// <summary>
        /// Runs the command on the entry's host, as the entry's user, without asking for anything.
        /// </summary>
        public override BaseSessionToolRunner CreateRunner() => new BaseSessionToolRunner("ssh", (tool, connection) =>
        {
            var arguments = new List<string> { "-o", "BatchMode=yes" };
            if (!string.IsNullOrEmpty(connection?.UserName))
                arguments.AddRange(new[] { "-l", connection.UserName });
            arguments.Add(connection?.Host ?? string.Empty);
            arguments.Add(tool.Tools.Script ?? string.Empty);
            return arguments;
        });
    }

    public class ReportSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.Report;

        public override BaseSessionToolRunner CreateRunner() => new BaseSessionToolRunner("Report session tools show their report in a window of their own, and this build holds none.");
    }
}
