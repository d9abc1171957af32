namespace Daldevel.RemoteDesktopManager.Business
{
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
}
