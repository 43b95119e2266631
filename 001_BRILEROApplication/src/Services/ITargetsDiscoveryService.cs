/*
 * Contract for asynchronous target discovery. Targets can be found from a list of IP addresses, by
 * workgroup, or through a directory from its root or from a parent item using a domain controller
 * and credentials. It can also resolve the three target lists into one aggregated result. Each
 * call returns its data as an event-args or response object.
 */
using BRILERO.Application.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BRILERO.Application.Services
{
    public interface ITargetsDiscoveryService
    {
        Task<GetByIpAddressEventArgs> GetByIpAddresses(IEnumerable<IpAddressWrapper> ipAddresses);
        Task<GetWorkgroupEventArgs> GetWorkgroup(string workgroupName, DirectoryItem parent, Action selectAction);
        Task<GetWorkgroupEventArgs> GetWorkgroups(Action selectAction);
        Task<GetDirectoryItemsEventArgs> GetDirectoryItems(string domainController, string admin, string password, DirectoryItem parent, Action selectAction);
        Task<GetDirectoryItemsEventArgs> GetDirectoryRoot(string domainController, string admin, string password, Action selectAction);
        Task<GetDomainNameResponse> GetCurrentDomainName();
        Task<AggregatedDeploymentItemsResolvedEventArgs> ResolveAggregatedDeploymentItems(
            IList<DeploymentItem> directoryItemsByIP,
            IList<DeploymentItem> directoryItemsByWorkGroup,
            IList<DeploymentItem> directoryItemsByDomain, string admin, string password);
    }
}
