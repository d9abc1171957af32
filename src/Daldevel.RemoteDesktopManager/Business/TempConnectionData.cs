namespace Daldevel.RemoteDesktopManager.Business
{
    public class TempConnectionData
    {
        /// <summary>
        /// The parent of an entry that still hangs under it the old way.
        /// </summary>
        public object ParentLegacy { get; set; }
    }
}
