using System;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class EngineCurrencyManager
    {
        private static ConnectionEngine dataSourceEngine;

        /// <summary>
        /// The engine of the default data source; a new one when the default data source changes.
        /// </summary>
        public static ConnectionEngine DataSourceEngine
        {
            get
            {
                var dataSource = DataSourceManager.DefaultDataSource;
                if (dataSource == null)
                    return null;

                if (dataSourceEngine?.DataSource != dataSource)
                    dataSourceEngine = new ConnectionEngine(dataSource);

                return dataSourceEngine;
            }
        }

        /// <summary>
        /// The engine the main window shows: the one of the current data source.
        /// </summary>
        public static ConnectionEngine CurrentUIEngine => DataSourceEngine;

        /// <summary>
        /// Replaces a missing engine with the current one. Returns whether there is an engine;
        /// throws instead when required.
        /// </summary>
        public static bool AssertNotNull(ref ConnectionEngine engine, bool required = false)
        {
            engine ??= CurrentUIEngine;

            if (engine == null && required)
                throw new InvalidOperationException("No data source is open.");

            return engine != null;
        }
    }
}
