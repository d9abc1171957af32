using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class DataSourceManager
    {
        public static IEnumerable<BaseConnectionDataSource> DataSources => OptionManager.OptionSensitive.DataSources;

        public static BaseConnectionDataSource DefaultDataSource => DataSources.FirstOrDefault(ds => ds.IsDefault) ?? DataSources.FirstOrDefault();

        /// <summary>
        /// Brings the data sources of an older version up to date together: of data sources that
        /// share an id, the first keeps it and each later one gets a new id.
        /// </summary>
        public static void MigrateDataSources(BaseConnectionDataSource[] dataSources)
        {
            var seen = new HashSet<Guid>();
            foreach (var dataSource in dataSources.Where(ds => ds.ID != Guid.Empty))
            {
                if (!seen.Add(dataSource.ID))
                    dataSource.ID = Guid.NewGuid();
            }
        }
    }
}
