using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Works on one opened data source: its settings, its context and its own registry of
    /// descriptors.
    /// </summary>
    public class ConnectionEngine
    {
        public ConnectionEngine(BaseConnectionDataSource dataSource)
        {
            DataSource = dataSource;
            dataSource.Login();
        }

        public BaseConnectionDataSource DataSource { get; }

        public DataSourceSettings DataSourceSettings => DataSource.Settings;

        public EngineContext Context { get; } = new EngineContext();

        public EngineDescriptor Descriptor { get; } = new EngineDescriptor();
    }
}
