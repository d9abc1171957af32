/*
 * Describes the SSH command line session tool, which needs an entry to run against and supports
 * quick scripts; its runner calls ssh with the arguments built below.
 */
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Business
{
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
            // BatchMode=yes stops ssh from asking for passwords or passphrases, so a run without
            // usable keys fails instead of waiting.
            var arguments = new List<string> { "-o", "BatchMode=yes" };
            // -l is added only for a non-empty user name. Example: user admin and host srv give -o
            // BatchMode=yes -l admin srv followed by the script.
            if (!string.IsNullOrEmpty(connection?.UserName))
                arguments.AddRange(new[] { "-l", connection.UserName });
            arguments.Add(connection?.Host ?? string.Empty);
            arguments.Add(tool.Tools.Script ?? string.Empty);
            return arguments;
        });
    }
}
