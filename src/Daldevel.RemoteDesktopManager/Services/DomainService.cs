/*
 * Gives IDomainService access to the static DomainManager's user name and domain helpers: checking
 * for, adding, reading, splitting and trimming the domain part of a user name, plus full-name
 * lookup. Each method is a direct pass-through.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class DomainService : IDomainService
    {
        public string ServiceName => nameof(DomainService);

        public bool ContainsDomain(string username)
        {
            return DomainManager.ContainsDomain(username);
        }

        public string EnsureDomain(string userName, string domain)
        {
            return DomainManager.EnsureDomain(userName, domain);
        }

        public string GetDomain(string userName)
        {
            return DomainManager.GetDomain(userName);
        }

        public string GetUserFullName(string domain, string username)
        {
            return DomainManager.GetUserFullName(domain, username);
        }

        public bool SplitDomainAndUserName(string userName, out string splitUserName, out string splitDomain)
        {
            // Both out values and the return value come straight from the manager's call.
            return DomainManager.SplitDomainAndUserName(userName, out splitUserName, out splitDomain);
        }

        public string TrimDomain(string userName)
        {
            return DomainManager.TrimDomain(userName);
        }
    }
}
