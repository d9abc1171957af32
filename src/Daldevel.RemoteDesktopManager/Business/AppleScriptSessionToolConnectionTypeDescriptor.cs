/*
 * Runs AppleScript session tools through osascript with -e and the tool's script, or an empty
 * script when none is set.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public class AppleScriptSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.AppleScript;

        public override BaseSessionToolRunner CreateRunner() => new BaseSessionToolRunner("osascript", (tool, _) => new[] { "-e", tool.Tools.Script ?? string.Empty });
    }
}
