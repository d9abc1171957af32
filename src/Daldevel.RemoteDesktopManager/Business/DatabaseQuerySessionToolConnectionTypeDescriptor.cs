/*
 * Database query session tools get a runner that starts nothing and fails every run, because this
 * build holds no database connection.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public class DatabaseQuerySessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.DatabaseQuery;

        public override BaseSessionToolRunner CreateRunner() => new BaseSessionToolRunner("Database query session tools need a database connection, and this build holds none.");
    }
}
