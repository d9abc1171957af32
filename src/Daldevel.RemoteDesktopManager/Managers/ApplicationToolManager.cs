namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ApplicationToolManager
    {
        public static void AddDefaultApplicationTools()
        {
            // This build has no Tools menu, so there are no built-in tools to add.
        }
    }
}
