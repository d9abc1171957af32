namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class AutoOpenManager
    {
        /// <summary>
        /// Opens what a launch waits for: the engine's data source, when it is closed.
        /// </summary>
        public static void Process(ConnectionEngine engine)
        {
            if (engine?.DataSource != null && !engine.DataSource.IsLogged)
                engine.DataSource.Login();
        }
    }
}
