/*
 * Runs a session tool as a child process and gathers its exit code, output and error text into a
 * ToolExecuteResult. A runner built with a reason, instead of a program, starts nothing and fails
 * every call with that reason. Otherwise Execute first looks the program up on the path. It then
 * builds the argument list from the tool and the current entry through the delegate, starts the
 * process and waits for it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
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
            // This is set only by the one-argument constructor, which leaves program and arguments
            // null, so it must be checked before either is used.
            if (unavailableReason != null)
                return ToolExecuteResult.Failed(unavailableReason);

            // A program the path lookup cannot find gives a failure result here, before any
            // attempt to start it.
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
            // ArgumentList passes each item as a separate argument, so the script needs no
            // quoting: a script of echo a b reaches sh as one argument after -c.
            foreach (var argument in arguments(sessionTool, currentConnection))
            {
                startInfo.ArgumentList.Add(argument);
            }

            try
            {
                using var process = Process.Start(startInfo);
                // Closing standard input at once gives a script that reads input end-of-file
                // instead of leaving it waiting.
                process.StandardInput.Close();
                // Error is drained in the background while output is read to the end, so a child
                // writing much to either pipe does not block on the other.
                var error = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();

                // Only exit code 0 counts as success; a non-zero exit still returns the output and
                // error text it produced.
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
}
