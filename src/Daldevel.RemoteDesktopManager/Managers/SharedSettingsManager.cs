using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Settings that a data source can share with its users. None of the data sources of this
    /// build keeps shared settings, so a value comes from the options of the same name.
    /// </summary>
    public static class SharedSettingsManager
    {
        public static T GetValue<T>(ConnectionEngine engine, string name, UserEntity user)
        {
            var value = BusinessHelper.GetProperty(OptionManager.Options, null, name);
            return value is T typed ? typed : default;
        }
    }
}
