using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// One type of session tool: how it is listed, and the runner that executes it.
    /// </summary>
    public abstract class SessionToolConnectionTypeDescriptor : IConnectionTypeDescriptor
    {
        public abstract SessionToolConnectionType ConnectionType { get; }

        public virtual string SubType => string.Empty;

        /// <summary>
        /// Whether the tool can run without an entry to run against.
        /// </summary>
        public virtual bool CanExecuteStandalone => true;

        public virtual MacroScriptToolVisibility DefaultVisibility => MacroScriptToolVisibility.All;

        public virtual bool IsQuickScriptSupported => false;

        /// <summary>
        /// The engine this instance belongs to; null for the registry's own instances.
        /// </summary>
        public ConnectionEngine Engine { get; private set; }

        public virtual QuickScriptMessage GetQuickScriptMessage(Connection connection)
        {
            return IsQuickScriptSupported ? new QuickScriptMessage($"Run \"{connection.Name}\" on each selected entry?") : null;
        }

        public SessionToolConnectionTypeDescriptor NewInstance(ConnectionEngine engine)
        {
            var instance = (SessionToolConnectionTypeDescriptor)MemberwiseClone();
            instance.Engine = engine;
            return instance;
        }

        public abstract BaseSessionToolRunner CreateRunner();
    }
}
