/*
 * Fills in BaseConnectionTypeService<GroupConnectionType, GroupConnectionTypeDescriptor> for group
 * connections by overriding its descriptor list, lookup and host accessors. Each override forwards
 * to the static GroupConnectionTypeManager, and the host accessors hand it the connection.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class GroupConnectionTypeService : BaseConnectionTypeService<GroupConnectionType, GroupConnectionTypeDescriptor>
    {
        /// <summary>
        /// Returned as the interface array type the base class declares; the manager's array is
        /// read on each access.
        /// </summary>
        public override IConnectionTypeDescriptor[] Descriptors => GroupConnectionTypeManager.Descriptors;

        public override string ServiceName => nameof(GroupConnectionTypeService);

        /// <summary>
        /// Descriptor lookup passes the type and subtype to the manager.
        /// </summary>
        public override GroupConnectionTypeDescriptor Find(ConnectionEngine engine, GroupConnectionType connectionType, string connectionSubType)
        {
            return GroupConnectionTypeManager.Find(connectionType, connectionSubType);
        }

        /// <summary>
        /// Host, domain, password, user name and host-with-port all come from the manager for the
        /// given connection.
        /// </summary>
        public override string GetHost(ConnectionEngine engine, Connection connection, bool resolve = false)
        {
            return GroupConnectionTypeManager.GetHost(connection);
        }

        public override string GetHostDomain(ConnectionEngine engine, Connection connection, bool resolving = true)
        {
            return GroupConnectionTypeManager.GetHostDomain(connection);
        }

        public override string GetHostPassword(ConnectionEngine engine, Connection connection, CredentialResolveMode resolveMode = CredentialResolveMode.None)
        {
            return GroupConnectionTypeManager.GetHostPassword(connection);
        }

        public override string GetHostUserName(ConnectionEngine engine, Connection connection, bool resolving = true)
        {
            return GroupConnectionTypeManager.GetHostUserName(connection);
        }

        public override string GetHostWithPort(ConnectionEngine engine, Connection connection)
        {
            return GroupConnectionTypeManager.GetHostWithPort(connection);
        }
    }
}
