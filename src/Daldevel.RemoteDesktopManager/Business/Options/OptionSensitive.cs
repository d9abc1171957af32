using System;
using System.Linq;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// The options that must not be readable from the disk: saved encrypted with the local key.
    /// </summary>
    [Serializable]
    public class OptionSensitive
    {
        public BaseConnectionDataSource[] DataSources { get; set; } = Array.Empty<BaseConnectionDataSource>();

        /// <summary>
        /// Thumbprints trusted for any host, until first seen on one.
        /// </summary>
        public SortableBindingList<string> ApplicationKnownCertificates { get; } = new SortableBindingList<string>();

        /// <summary>
        /// Trusted thumbprint by host name.
        /// </summary>
        public SerializableStringDictionary ApplicationKnownCertificatesWithHostname { get; set; } = new SerializableStringDictionary();

        public string AIApiKey { get; set; }

        public string ConnectionLocalOverrides { get; set; }

        public string OptionMigrationVersion { get; set; }

        /// <summary>
        /// Set once the file has been read (or found missing), so that saving cannot replace it with
        /// an empty object.
        /// </summary>
        [XmlIgnore]
        public bool IsLoaded { get; set; }

        /// <summary>
        /// Makes the options usable: a loaded file gets its local data source when it has none, and
        /// exactly one data source is the default.
        /// </summary>
        public void InitializeOptionsSensitive(bool loaded)
        {
            DataSources ??= Array.Empty<BaseConnectionDataSource>();

            if (loaded && DataSources.Length == 0)
                DataSources = new[] { new BaseConnectionDataSource { ID = Guid.NewGuid(), Name = "Local", IsDefault = true } };

            if (DataSources.Length > 0 && DataSources.Count(ds => ds.IsDefault) != 1)
            {
                var defaultDataSource = DataSources.FirstOrDefault(ds => ds.IsDefault) ?? DataSources[0];
                foreach (var dataSource in DataSources)
                {
                    dataSource.IsDefault = dataSource == defaultDataSource;
                }
            }
        }
    }
}
