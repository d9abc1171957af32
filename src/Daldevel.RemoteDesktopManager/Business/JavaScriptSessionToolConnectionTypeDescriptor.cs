/*
 * Runs JavaScript session tools by passing their script to node with -e; a missing script becomes
 * an empty one.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public class JavaScriptSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.JavaScript;

        public override BaseSessionToolRunner CreateRunner() => new BaseSessionToolRunner("node", (tool, _) => new[] { "-e", tool.Tools.Script ?? string.Empty });
    }
}
