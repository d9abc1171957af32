namespace Daldevel.RemoteDesktopManager.Modules
{
    /// <summary>
    /// A part of the program that ships as its own assembly and registers itself at start.
    /// </summary>
    public interface IModule
    {
        void Register();
    }
}
