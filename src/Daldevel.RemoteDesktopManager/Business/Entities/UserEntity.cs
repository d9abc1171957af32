namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// A user of a data source.
    /// </summary>
    public class UserEntity
    {
        public string Name { get; set; }
    }
}
