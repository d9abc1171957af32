namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// What a data source allows; Default leaves the program's own behaviour.
    /// </summary>
    public class DataSourceSettings
    {
        public DefaultBoolean AllowSubConnection { get; set; }

        public DefaultBoolean AutoLockOnClose { get; set; }
    }
}
