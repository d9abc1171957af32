/*
 * Exposes IsEmbedded32 as a constant false; it never returns true.
 */
namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class Embedded32Manager
    {
        public static bool IsEmbedded32
        {
            get
            {
                return false;
            }
        }
    }
}
