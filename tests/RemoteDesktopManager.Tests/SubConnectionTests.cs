/*
 * Checks that SubConnectionManager.IsSupported is false only when the default data source setting
 * is False; Default and True both allow sub connections.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace Daldevel.RemoteDesktopManager.Tests
{
    public class SubConnectionTests
    {
        [Theory]
        [InlineData(DefaultBoolean.Default, true)]
        [InlineData(DefaultBoolean.True, true)]
        [InlineData(DefaultBoolean.False, false)]
        public void OnlyFalseInTheDataSourceSettingsTurnsSubConnectionsOff(DefaultBoolean allowSubConnection, bool supported)
        {
            OptionManager.OptionSensitive.InitializeOptionsSensitive(true);
            var settings = DataSourceManager.DefaultDataSource.Settings;
            // The default data source's settings are shared by the process, so the old value is
            // restored in finally.
            var saved = settings.AllowSubConnection;
            settings.AllowSubConnection = allowSubConnection;
            try
            {
                Assert.Equal(supported, SubConnectionManager.IsSupported());
            }
            finally
            {
                settings.AllowSubConnection = saved;
            }
        }
    }
}
