/*
 * Describes the local PowerShell session tool; its runner starts pwsh without a profile or prompts
 * and passes the script, or an empty string when null, as the -Command argument.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public class PowerShellLocalSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.PowerShellScriptLocal;

        public override bool IsQuickScriptSupported => true;

        public override BaseSessionToolRunner CreateRunner() => new BaseSessionToolRunner("pwsh", (tool, _) => new[] { "-NoProfile", "-NonInteractive", "-Command", tool.Tools.Script ?? string.Empty });
    }
}
