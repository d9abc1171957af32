namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Describes a type of entry that the program can create.
    /// </summary>
    public interface IConnectionTypeDescriptor
    {
    }
}
