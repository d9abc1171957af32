using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
  /// <summary>
  /// Provides functionality for managing sub connections.
  /// </summary>
  public static class SubConnectionManager
  {
    /// <summary>
    /// Indicates if sub connection is supported
    /// </summary>
    public static bool IsSupported(ConnectionEngine engine = null)
    {
      if (engine == null)
      {
        engine = EngineCurrencyManager.DataSourceEngine;
      }

      // Only an explicit False turns sub connections off; Default and any other value allow them.
      switch (engine.DataSourceSettings.AllowSubConnection)
      {
        case DefaultBoolean.Default:
          return true;
        case DefaultBoolean.False:
          return false;
        default:
          return true;
      }
    }
  }
}
