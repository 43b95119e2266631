using System;
using System.Collections.Generic;
using System.Configuration;
using System.DirectoryServices;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using APTAT.DeploymentCore.Directory;
using BRILERO.Application.Models;

namespace BRILERO.Application.Services
{
    /// <summary>
    /// Finds deployment targets: addresses, CIDR blocks, ranges and names (resolved through DNS and
    /// checked with ping), the Active Directory tree over LDAP, and the workgroup browse list.
    /// A computer's TargetUid comes from its IPv4 address (its name when it has none), so the same
    /// computer found by several sources is one target.
    /// </summary>
    public class TargetsDiscoveryService : ITargetsDiscoveryService
    {
        #region Fields

        /// <summary>
        /// ADSI names the root DSE "RootDSE"; Mono's LDAP provider reads it at the empty name.
        /// </summary>
        private static readonly string RootDse = Type.GetType("Mono.Runtime") == null ? "RootDSE" : string.Empty;

        private const int PingTimeoutMs = 1000;

        #endregion

        #region Properties

        /// <summary>
        /// LDAP server ("host:port") asked instead of the domain's own controllers (setting
        /// DirectoryServer); null asks the domain.
        /// </summary>
        public static string DirectoryServer { get; set; } = ConfigurationManager.AppSettings["DirectoryServer"];

        #endregion

        #region ITargetsDiscoveryService

        public Task<GetByIpAddressEventArgs> GetByIpAddresses(IEnumerable<IpAddressWrapper> ipAddresses)
        {
            return Run(() => new GetByIpAddressEventArgs(Resolve(ipAddresses.SelectMany(a => Expand(a.Value.Trim())))),
                       e => new GetByIpAddressEventArgs(null, e));
        }

        public Task<GetWorkgroupEventArgs> GetWorkgroups(Action selectAction)
        {
            return Run(() => new GetWorkgroupEventArgs(NetworkBrowser.GetWorkgroups().Select(w => Workgroup(w, selectAction)).ToArray()),
                       e => new GetWorkgroupEventArgs(new DirectoryItem[0], e));
        }

        /// <summary>
        /// Without a parent: the named workgroup when it has computers. With a parent: fills the
        /// parent's Items with the workgroup's computers.
        /// </summary>
        public Task<GetWorkgroupEventArgs> GetWorkgroup(string workgroupName, DirectoryItem parent, Action selectAction)
        {
            return Run(() =>
            {
                var computers = NetworkBrowser.GetComputers(workgroupName);
                if (parent == null)
                {
                    return new GetWorkgroupEventArgs(computers.Any() ? new[] { Workgroup(workgroupName.ToUpperInvariant(), selectAction) } : new DirectoryItem[0]);
                }
                parent.Items = computers.Select(c => new DirectoryItem { Name = c, Type = DirectoryItemType.Computer, SelectAction = selectAction }).ToArray();
                return new GetWorkgroupEventArgs(parent.Items);
            }, e => new GetWorkgroupEventArgs(new DirectoryItem[0], e));
        }

        /// <summary>
        /// The domain (the given DNS name, or the current one) as one unloaded root; fails when the
        /// domain cannot be read with the credentials.
        /// </summary>
        public Task<GetDirectoryItemsEventArgs> GetDirectoryRoot(string domainController, string admin, string password, Action selectAction)
        {
            return Run(() =>
            {
                var server = DirectoryServer ?? domainController;
                var dn = domainController == null
                    ? ReadDefaultNamingContext(server)
                    : "DC=" + domainController.Replace(".", ",DC=");
                var path = LdapPath(server, dn);
                new DirectoryEntry(path, admin, password).RefreshCache();
                var name = domainController ?? dn.Replace("DC=", "").Replace("dc=", "").Replace(",", ".");
                return new GetDirectoryItemsEventArgs(new[] { new DirectoryItem { Name = name, Type = DirectoryItemType.Domain, Path = path, Items = new DirectoryItem[1], SelectAction = selectAction } });
            }, e => new GetDirectoryItemsEventArgs(new DirectoryItem[0], e));
        }

        /// <summary>
        /// The organisational units and computers directly below the parent, units first.
        /// </summary>
        public Task<GetDirectoryItemsEventArgs> GetDirectoryItems(string domainController, string admin, string password, DirectoryItem parent, Action selectAction)
        {
            return Run(() =>
            {
                var searcher = new DirectorySearcher(new DirectoryEntry(parent.Path, admin, password),
                    "(|(objectClass=organizationalUnit)(objectClass=computer))",
                    new[] { "objectClass", "ou", "cn", "dNSHostName" }, SearchScope.OneLevel);
                var items = new List<DirectoryItem>();
                foreach (SearchResult result in searcher.FindAll())
                {
                    var isComputer = result.Properties["objectClass"].Cast<object>().Any(c => string.Equals(c.ToString(), "computer", StringComparison.OrdinalIgnoreCase));
                    items.Add(new DirectoryItem
                    {
                        Name = First(result, isComputer ? "dNSHostName" : "ou") ?? First(result, "cn"),
                        Type = isComputer ? DirectoryItemType.Computer : DirectoryItemType.OrgUnit,
                        Path = result.Path,
                        Items = isComputer ? null : new DirectoryItem[1],
                        SelectAction = selectAction
                    });
                }
                return new GetDirectoryItemsEventArgs(items.OrderBy(i => i.Type == DirectoryItemType.Computer).ThenBy(i => i.Name).ToArray());
            }, e => new GetDirectoryItemsEventArgs(null, e));
        }

        /// <summary>
        /// The distinguished name of the current domain.
        /// </summary>
        public Task<GetDomainNameResponse> GetCurrentDomainName()
        {
            return Run(() => new GetDomainNameResponse(ReadDefaultNamingContext(DirectoryServer), null),
                       e => new GetDomainNameResponse(null, e));
        }

        /// <summary>
        /// Address items stay as found; workgroup and directory computers are resolved by name.
        /// </summary>
        public Task<AggregatedDeploymentItemsResolvedEventArgs> ResolveAggregatedDeploymentItems(IList<DeploymentItem> directoryItemsByIP, IList<DeploymentItem> directoryItemsByWorkGroup, IList<DeploymentItem> directoryItemsByDomain, string admin, string password)
        {
            return Run(() => new AggregatedDeploymentItemsResolvedEventArgs(
                    directoryItemsByIP.ToArray(),
                    Resolve(directoryItemsByDomain.Select(i => new Target(null, i.Name))),
                    Resolve(directoryItemsByWorkGroup.Select(i => new Target(null, i.Name)))),
                e => new AggregatedDeploymentItemsResolvedEventArgs(e));
        }

        #endregion

        #region Private methods

        private static Task<T> Run<T>(Func<T> work, Func<Exception, T> failure)
        {
            return Task.Run(() =>
            {
                try
                {
                    return work();
                }
                catch (Exception e)
                {
                    return failure(e);
                }
            });
        }

        private static DirectoryItem Workgroup(string name, Action selectAction)
        {
            return new DirectoryItem { Name = name, Type = DirectoryItemType.Domain, Path = name, Items = new DirectoryItem[1], SelectAction = selectAction };
        }

        private static string LdapPath(string server, string dn)
        {
            return server == null ? "LDAP://" + dn : string.Format("LDAP://{0}/{1}", server, dn);
        }

        private static string ReadDefaultNamingContext(string server)
        {
            return (string)new DirectoryEntry(LdapPath(server, RootDse)).Properties["defaultNamingContext"].Value;
        }

        private static string First(SearchResult result, string property)
        {
            var values = result.Properties[property];
            return values.Count > 0 ? values[0].ToString() : null;
        }

        /// <summary>
        /// The addresses of an entry; a CIDR block without its network and broadcast addresses
        /// (below /31); a name stays a name.
        /// </summary>
        private static IEnumerable<Target> Expand(string value)
        {
            var parts = value.Split('/', '-').Select(p => p.Trim()).ToArray();
            IPAddress first;
            if (!IPAddress.TryParse(parts[0], out first) || first.AddressFamily != AddressFamily.InterNetwork)
            {
                return new[] { new Target(null, value) };
            }
            var start = ToNumber(first);
            var end = start;
            if (value.Contains("-"))
            {
                end = ToNumber(IPAddress.Parse(parts[1]));
            }
            else if (value.Contains("/"))
            {
                var size = 1L << (32 - int.Parse(parts[1]));
                start = start / size * size;
                end = start + size - 1;
                if (size > 2)
                {
                    start++;
                    end--;
                }
            }
            return Enumerable.Range(0, (int)(end - start + 1)).Select(i => new Target(ToAddress(start + i), null));
        }

        /// <summary>
        /// One item per computer, each resolved and pinged in parallel; repeats dropped.
        /// </summary>
        private static DeploymentItem[] Resolve(IEnumerable<Target> targets)
        {
            return targets.AsParallel().AsOrdered().WithDegreeOfParallelism(32).Select(CreateItem)
                          .GroupBy(i => i.TargetUid).Select(g => g.First()).ToArray();
        }

        private static DeploymentItem CreateItem(Target target)
        {
            var address = target.Address;
            var name = target.Name;
            if (address == null)
            {
                address = TryDns(() => Dns.GetHostAddresses(name).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork));
            }
            var online = address != null && new Ping().Send(address, PingTimeoutMs).Status == IPStatus.Success;
            if (name == null)
            {
                name = online ? TryDns(() => Dns.GetHostEntry(address).HostName) ?? address.ToString() : address.ToString();
            }
            var item = new DeploymentItem
            {
                Name = name,
                IP = address?.ToString() ?? string.Empty,
                TargetUid = UidOf(address?.ToString() ?? name.ToLowerInvariant()),
                IsOnline = online
            };
            if (!online)
            {
                // An offline computer is not deployed to, so it is finished from the start.
                item.Percentage = 100;
                item.Value = "Endpoint is offline.";
            }
            return item;
        }

        private static T TryDns<T>(Func<T> lookup) where T : class
        {
            try
            {
                return lookup();
            }
            catch (SocketException)
            {
                return null;
            }
        }

        private static Guid UidOf(string key)
        {
            using (var md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(key)));
            }
        }

        private static long ToNumber(IPAddress address)
        {
            return address.GetAddressBytes().Aggregate(0L, (n, b) => n * 256 + b);
        }

        private static IPAddress ToAddress(long number)
        {
            return new IPAddress(new[] { (byte)(number >> 24), (byte)(number >> 16), (byte)(number >> 8), (byte)number });
        }

        #endregion

        /// <summary>
        /// A computer to resolve: an address or a name.
        /// </summary>
        private struct Target
        {
            public Target(IPAddress address, string name)
            {
                Address = address;
                Name = name;
            }

            public IPAddress Address { get; }

            public string Name { get; }
        }
    }
}
