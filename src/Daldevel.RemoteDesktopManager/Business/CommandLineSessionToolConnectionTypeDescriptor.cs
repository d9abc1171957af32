/*
 * Runs command-line session tools with sh -c and the tool's script, empty when unset, and marks
 * this type as supporting quick scripts.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public class CommandLineSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.CommandLine;

        public override bool IsQuickScriptSupported => true;

        public override BaseSessionToolRunner CreateRunner() => new BaseSessionToolRunner("sh", (tool, _) => new[] { "-c", tool.Tools.Script ?? string.Empty });
    }
}
