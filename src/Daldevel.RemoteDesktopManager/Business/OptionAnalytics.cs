using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The usage data of this installation; nothing is collected yet.
    /// </summary>
    [Serializable]
    public class OptionAnalytics
    {
    }
}
