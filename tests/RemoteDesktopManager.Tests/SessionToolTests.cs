/*
 * Checks how session tools are prepared and run against an entry. Prepare should put the entry's
 * values into the tool's script, and Execute should run it and report its output, exit code and
 * error. The tests also cover how a tool's type and sub type select a descriptor bound to the
 * engine, the IDs built from them, PowerShell detection and the default open action. Each test
 * builds its tool with Tool and passes the shared engine field to every SessionToolTypeManager
 * call.
 */
using System;
using System.IO;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace Daldevel.RemoteDesktopManager.Tests
{
    public class SessionToolTests
    {
        /// <summary>
        /// xUnit creates a new class instance for each test and each theory row, so the Context
        /// change made in one row does not reach the next.
        /// </summary>
        private readonly ConnectionEngine engine = new ConnectionEngine(new BaseConnectionDataSource());

        /// <summary>
        /// Makes a ConnectionType.Tool connection whose Tools settings hold the given tool type and
        /// script; each test then sets only the fields it varies.
        /// </summary>
        private static Connection Tool(SessionToolConnectionType type, string script)
        {
            var tool = new Connection { Name = "tool", ConnectionType = ConnectionType.Tool };
            tool.Tools.ConnectionType = type;
            tool.Tools.Script = script;
            return tool;
        }

        [Fact]
        public void PreparedCommandLineToolRunsWithTheEntrysValues()
        {
            // The user name holds a quote, an ampersand and angle brackets. It ends up inside the
            // double-quoted echo argument, where the shell prints them as plain text, so the
            // expected output shows them unchanged.
            var entry = new Connection { Name = "web", Host = "web01.example", UserName = "o'neil & <co>" };
            var tool = Tool(SessionToolConnectionType.CommandLine, "echo \"$HOST$ as $USERNAME$\"");
            // The tool's own credential fields also hold macros, but the later asserts expect
            // Prepare to substitute only the script and leave these as written.
            tool.Tools.UserName = "$USERNAME$";
            tool.Tools.Password = "$PASSWORD$";

            var prepared = SessionToolTypeManager.Prepare(engine, tool, entry);

            Assert.Equal("echo \"web01.example as o'neil & <co>\"", prepared.Tools.Script);
            Assert.Equal("$USERNAME$", prepared.Tools.UserName);
            Assert.Equal("$PASSWORD$", prepared.Tools.Password);

            // Execute gets the entry again; the trailing newline in the expected output comes from
            // echo.
            var result = SessionToolTypeManager.Execute(engine, prepared, entry);

            Assert.True(result.Success, result.Error);
            Assert.Equal(0, result.ExitCode);
            Assert.Equal("web01.example as o'neil & <co>\n", result.Output);
        }

        /// <summary>
        /// The password is filled in only when both the entry and the engine allow it. A shortcut
        /// macro fills in credentials only, so $HOST$ stays as written. For example, the row false,
        /// false, true leaves $PASSWORD$ in place because the entry forbids it.
        /// </summary>
        [Theory]
        [InlineData(false, true, true, "web01 alice s3cret")]
        [InlineData(false, false, true, "web01 alice $PASSWORD$")]
        [InlineData(false, true, false, "web01 alice $PASSWORD$")]
        [InlineData(true, true, true, "$HOST$ alice s3cret")]
        [InlineData(true, false, true, "$HOST$ alice $PASSWORD$")]
        public void PrepareGivesThePasswordOnlyWhenAllowedAndShortcutMacrosOnlyCredentials(bool shortcutMacro, bool entryAllows, bool engineAllows, string expected)
        {
            var entry = new Connection { Host = "web01", UserName = "alice", Password = "s3cret", AllowPasswordVariable = entryAllows };
            var tool = Tool(SessionToolConnectionType.CommandLine, "$HOST$ $USERNAME$ $PASSWORD$");
            tool.IsShortcutMacro = shortcutMacro;
            engine.Context.AllowSendKeyPassword = engineAllows;

            Assert.Equal(expected, SessionToolTypeManager.Prepare(engine, tool, entry).Tools.Script);
        }

        /// <summary>
        /// A stand-in pwsh prints each argument it is given on a line of its own.
        /// </summary>
        [Fact]
        public void RemotePowerShellGetsTheHostAndUserNameAsArgumentsOfTheirOwn()
        {
            // Writes a shell script named pwsh into a new temporary folder and gives its owner
            // read and execute rights.
            var folder = Directory.CreateTempSubdirectory("pwsh-").FullName;
            var pwsh = Path.Combine(folder, "pwsh");
            File.WriteAllText(pwsh, "#!/bin/sh\nprintf '%s\\n' \"$@\"\n");
            File.SetUnixFileMode(pwsh, UnixFileMode.UserRead | UnixFileMode.UserExecute);
            var path = Environment.GetEnvironmentVariable("PATH");
            // Putting the folder first on PATH makes this pwsh the one found, ahead of any
            // installed copy.
            Environment.SetEnvironmentVariable("PATH", folder + Path.PathSeparator + path);
            try
            {
                var result = SessionToolTypeManager.Execute(engine, Tool(SessionToolConnectionType.PowerShellScript, "hostname"), new Connection { Host = "web01", UserName = "o'brien" });

                // The output ends with a newline, so splitting it leaves an empty last element.
                // The host and the user name are therefore the last two arguments.
                var arguments = result.Output.Split('\n');
                Assert.Equal(new[] { "web01", "o'brien", string.Empty }, arguments[^3..]);
                // The fourth argument carries the script wrapped in braces. It must not contain
                // the user name, so the user name reaches pwsh only as an argument of its own,
                // never as script text.
                Assert.DoesNotContain("o'brien", arguments[3]);
                Assert.Contains("{ hostname }", arguments[3]);
            }
            finally
            {
                // PATH is process-wide, so it is restored even when an assert fails.
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        /// <summary>
        /// A command line's own exit code and stderr text are reported. AppleScript is expected to
        /// fail with -1 when osascript cannot be found, and an empty Report with -1.
        /// </summary>
        [Theory]
        [InlineData(SessionToolConnectionType.CommandLine, "echo oops >&2; exit 3", 3, "oops")]
        [InlineData(SessionToolConnectionType.AppleScript, "return 1", -1, "'osascript' is not installed")]
        [InlineData(SessionToolConnectionType.Report, "", -1, "holds none")]
        public void ExecuteReportsWhyAToolFailed(SessionToolConnectionType type, string script, int exitCode, string error)
        {
            var result = SessionToolTypeManager.Execute(engine, Tool(type, script), new Connection());

            Assert.False(result.Success);
            Assert.Equal(exitCode, result.ExitCode);
            Assert.Contains(error, result.Error);
        }

        [Fact]
        public void FindBindsOneDescriptorPerTypeToTheEngine()
        {
            foreach (var type in Enum.GetValues<SessionToolConnectionType>())
            {
                // A null sub type and an empty one must give back the very same descriptor. That
                // descriptor must also not be one of the entries in Descriptors.
                var descriptor = SessionToolTypeManager.Find(engine, type, null);

                Assert.Equal(type, descriptor.ConnectionType);
                Assert.Same(engine, descriptor.Engine);
                Assert.Same(descriptor, SessionToolTypeManager.Find(engine, type, string.Empty));
                Assert.DoesNotContain(descriptor, SessionToolTypeManager.Descriptors);
            }

            // An unknown sub type finds no descriptor. Execute then returns null rather than a
            // failed result, and the default visibility falls back to All.
            var custom = Tool(SessionToolConnectionType.CommandLine, "true");
            custom.Tools.ConnectionSubType = "Custom";
            Assert.Null(SessionToolTypeManager.Find(engine, SessionToolConnectionType.CommandLine, "Custom"));
            Assert.Null(SessionToolTypeManager.Execute(engine, custom, null));
            Assert.Equal(MacroScriptToolVisibility.All, SessionToolTypeManager.GetDefaultVisibility(engine, custom));
        }

        [Theory]
        [InlineData(SessionToolConnectionType.PowerShellScript, "", "PowerShellScript", "MacroScriptPowerShellScript")]
        [InlineData(SessionToolConnectionType.CommandLine, "Custom", "CommandLineCustom", "MacroScriptCommandLineCustom")]
        public void TypeAndNameIdsJoinTheToolsTypeAndSubType(SessionToolConnectionType type, string subType, string typeId, string nameId)
        {
            var tool = Tool(type, string.Empty);
            // The entry's own sub type is set only so the expected IDs show that it is ignored in
            // favour of Tools.ConnectionSubType. An empty sub type adds nothing: PowerShellScript
            // with "" gives "PowerShellScript".
            tool.ConnectionSubType = "EntrySubType";
            tool.Tools.ConnectionSubType = subType;

            Assert.Equal(typeId, SessionToolTypeManager.GetTypeID(tool));
            Assert.Equal(nameId, SessionToolTypeManager.GetNameID(type, subType));
        }

        [Theory]
        [InlineData(ConnectionType.Tool, SessionToolConnectionType.PowerShellScript, true)]
        [InlineData(ConnectionType.Tool, SessionToolConnectionType.PowerShellScriptLocal, true)]
        [InlineData(ConnectionType.Tool, SessionToolConnectionType.CommandLine, false)]
        [InlineData(ConnectionType.Undefined, SessionToolConnectionType.PowerShellScript, false)]
        public void OnlyPowerShellToolsArePowerShellScripts(ConnectionType connectionType, SessionToolConnectionType type, bool expected)
        {
            var tool = Tool(type, string.Empty);
            // Both conditions are needed: the connection must be a Tool and its tool type must be
            // PowerShellScript or PowerShellScriptLocal.
            tool.ConnectionType = connectionType;

            Assert.Equal(expected, SessionToolTypeManager.IsPowerShellScript(tool));
        }

        [Theory]
        [InlineData(DefaultEntryAction.Default, OpenConnectionMode.None)]
        [InlineData(DefaultEntryAction.None, OpenConnectionMode.None)]
        [InlineData(DefaultEntryAction.SessionTab, OpenConnectionMode.NewTab)]
        [InlineData(DefaultEntryAction.External, OpenConnectionMode.Direct)]
        [InlineData(DefaultEntryAction.Edit, OpenConnectionMode.Edit)]
        public void DefaultActionFollowsTheMacroOption(DefaultEntryAction option, OpenConnectionMode expected)
        {
            // The options object is process-wide, so the option is saved before the change and put
            // back in finally.
            var saved = OptionManager.Options.DefaultMacroAction;
            OptionManager.Options.DefaultMacroAction = option;
            try
            {
                Assert.Equal(expected, SessionToolTypeManager.GetDefaultAction(Tool(SessionToolConnectionType.CommandLine, string.Empty)));
            }
            finally
            {
                OptionManager.Options.DefaultMacroAction = saved;
            }
        }
    }
}
