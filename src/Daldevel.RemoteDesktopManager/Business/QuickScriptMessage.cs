namespace Daldevel.RemoteDesktopManager.Business
{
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
}
