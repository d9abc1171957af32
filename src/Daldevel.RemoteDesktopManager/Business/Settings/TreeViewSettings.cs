namespace Daldevel.RemoteDesktopManager.Business.Settings
{
    /// <summary>
    /// The names of the tree view settings that a data source can share.
    /// </summary>
    public class TreeViewSettings
    {
        public bool TreeViewHideArchivedEntries { get; set; }

        public bool TreeViewHideDisabledEntries { get; set; }

        public bool TreeViewHideExpiredEntries { get; set; }
    }
}
