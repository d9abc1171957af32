namespace Daldevel.RemoteDesktopManager.Managers
{
    public class EngineContext
    {
        /// <summary>
        /// Whether passwords may be sent as keys or put in variables.
        /// </summary>
        public bool AllowSendKeyPassword { get; set; } = true;
    }
}
