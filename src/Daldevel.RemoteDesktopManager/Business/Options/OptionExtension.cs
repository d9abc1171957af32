using System;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// The options of this installation that are neither secret nor shared.
    /// </summary>
    [Serializable]
    public class OptionExtension
    {
        public string InstallationID { get; set; }

        public string InstallationIDHash { get; set; }

        public string ConnectionLocalOverrides { get; set; }

        public bool CustomInstallerKeepDatasourceCredentials { get; set; }

        /// <summary>
        /// The opened tree nodes, by data source.
        /// </summary>
        public SerializableStringDictionary OpenedNodeListByDataSource { get; set; } = new SerializableStringDictionary();

        public SerializableStringDictionary OpenedPamVaultNodeListByDataSource { get; set; } = new SerializableStringDictionary();
    }
}
