using System;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// A place where entries are kept, with the credentials used to open it and its settings.
    /// </summary>
    public class BaseConnectionDataSource
    {
        public Guid ID { get; set; }

        public string Name { get; set; }

        public bool IsDefault { get; set; }

        public bool ProtectWithFingerprint { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public DataSourceSettings Settings { get; set; } = new DataSourceSettings();

        /// <summary>
        /// The local data source keeps no shared settings.
        /// </summary>
        public virtual bool SharedSettingsSupported => false;

        [XmlIgnore]
        public bool IsLogged { get; private set; }

        public bool DatasourceMatches(BaseConnectionDataSource dataSource)
        {
            return dataSource != null && dataSource.ID == ID;
        }

        /// <summary>
        /// Gives this data source's credentials to the other one.
        /// </summary>
        public void AssignCredentials(BaseConnectionDataSource dataSource)
        {
            dataSource.UserName = UserName;
            dataSource.Password = Password;
        }

        /// <summary>
        /// Brings a data source saved by an older version up to date: it gets an id and settings.
        /// </summary>
        public void Migrate()
        {
            if (ID == Guid.Empty)
                ID = Guid.NewGuid();

            Settings ??= new DataSourceSettings();
        }

        public void Login()
        {
            IsLogged = true;
        }

        public bool Logoff(bool closing, bool silent)
        {
            IsLogged = false;
            return true;
        }
    }
}
