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
        /// Brings the data sources of an older version up to date together: two data sources with
        /// the same id keep one.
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
