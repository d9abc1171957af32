/*
 * An open-dialog filter in description|pattern form that matches only .cfg files.
 */
namespace Daldevel.RemoteDesktopManager
{
    public static class FilterConsts
    {
        public const string CFG_RDM_FILTER = "Remote Desktop Manager options (*.cfg)|*.cfg";
    }
}
