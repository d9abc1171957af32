namespace Daldevel.RemoteDesktopManager.Business.Migrate
{
    public static class MigrateSubConnectionsAction
    {
        /// <summary>
        /// The migrated copy of a template, or null when it has nothing to migrate. Templates of
        /// this version hold no sub connections of the old kind, so none has.
        /// </summary>
        public static Connection MigrateTemplate(object engine, Connection template)
        {
            return null;
        }
    }
}
