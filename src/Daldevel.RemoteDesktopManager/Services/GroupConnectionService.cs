/*
 * Exposes folder and group operations on connections through IGroupConnectionService: finding
 * available groups, listing groups and the connections in a group, testing membership, and
 * splitting, joining and trimming group path strings. Every member forwards unchanged, with its
 * default arguments, to the static GroupConnectionManager, so the service keeps no state of its
 * own.
 */
using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class GroupConnectionService : IGroupConnectionService
    {
        public string ServiceName => nameof(GroupConnectionService);

        public Connection[] GetAvailableGroups(ConnectionEngine engine, Connection[] allConnections, Connection includeConnection)
        {
            return GroupConnectionManager.GetAvailableGroups(engine, allConnections, includeConnection);
        }

        /// <summary>
        /// By default showCredentialGroupOnly is false and loadCredentialsInSessions is true when
        /// passed to the manager.
        /// </summary>
        public List<Connection> GetConnectionGroupList(ConnectionEngine engine, Connection[] connections, bool showCredentialGroupOnly = false, bool loadCredentialsInSessions = true)
        {
            return GroupConnectionManager.GetConnectionGroupList(engine, connections, showCredentialGroupOnly, loadCredentialsInSessions);
        }

        /// <summary>
        /// filter defaults to an empty string rather than null, and isPrivateVault to false.
        /// </summary>
        public Connection[] GetConnectionsInGroup(ConnectionEngine engine, string currentGroup, bool excludeGroup, string filter = "", bool isPrivateVault = false)
        {
            return GroupConnectionManager.GetConnectionsInGroup(engine, currentGroup, excludeGroup, filter, isPrivateVault);
        }

        public string GetGroupName(ConnectionEngine engine, Connection connection, bool resolveVariables = true)
        {
            return GroupConnectionManager.GetGroupName(engine, connection, resolveVariables);
        }

        public List<Connection> GetSessionToolGroupList(ConnectionEngine engine, Connection[] connections)
        {
            return GroupConnectionManager.GetSessionToolGroupList(engine, connections);
        }

        public bool IsInGroup(ConnectionEngine engine, Guid groupID, Connection connection)
        {
            return GroupConnectionManager.IsInGroup(engine, groupID, connection);
        }

        /// <summary>
        /// Returns nothing, so its effect shows only on the connection passed in or in manager
        /// state.
        /// </summary>
        public void ReplaceStartGroup(Connection connection, string oldGroup, string newGroup)
        {
            GroupConnectionManager.ReplaceStartGroup(connection, oldGroup, newGroup);
        }

        /// <summary>
        /// removeEmptyEntries defaults to false and is passed on unchanged.
        /// </summary>
        public string[] SplitGroup(string folder, bool removeEmptyEntries = false)
        {
            return GroupConnectionManager.SplitGroup(folder, removeEmptyEntries);
        }

        /// <summary>
        /// Two overloads: this one takes allowNull and an optional isFolder, while the next takes
        /// its own connection list and requires isFolder.
        /// </summary>
        public Connection[] SplitInGroupConnections(ConnectionEngine engine, string groupName, bool allowNull, bool isFolder = false)
        {
            return GroupConnectionManager.SplitInGroupConnections(engine, groupName, allowNull, isFolder);
        }

        public Connection[] SplitInGroupConnections(ConnectionEngine engine, List<Connection> connections, string groupName, bool isFolder)
        {
            return GroupConnectionManager.SplitInGroupConnections(engine, connections, groupName, isFolder);
        }

        /// <summary>
        /// ToGroup and TrimLastGroup work on group path strings only and need no engine.
        /// </summary>
        public string ToGroup(IEnumerable<string> groups)
        {
            return GroupConnectionManager.ToGroup(groups);
        }

        public string TrimLastGroup(string group)
        {
            return GroupConnectionManager.TrimLastGroup(group);
        }
    }
}
