/*
 * Puts IDataSourceTypeService in front of the static DataSourceTypeManager: every member forwards
 * to it, so the service holds no state and all instances see the same data.
 */
using System;

using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class DataSourceTypeService : IDataSourceTypeService
    {
        /// <summary>
        /// Read again on every access, so it reflects the manager's current array.
        /// </summary>
        public BaseConnectionDataSource[] DataSourceTypes => DataSourceTypeManager.DataSourceTypes;

        public string ServiceName => nameof(DataSourceTypeService);

        public Type FindType(string name)
        {
            return DataSourceTypeManager.FindType(name);
        }

        public void RegisterDataSource(BaseConnectionDataSource dataSource)
        {
            DataSourceTypeManager.RegisterDataSource(dataSource);
        }

        public void SetDefaultSettings(BaseConnectionDataSource dataSource)
        {
            DataSourceTypeManager.SetDefaultSettings(dataSource);
        }
    }
}
