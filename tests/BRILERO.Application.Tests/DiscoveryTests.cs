using System;
using System.Linq;
using BRILERO.Application.Models;
using BRILERO.Application.Services;
using Xunit;

namespace BRILERO.Application.Tests
{
    /// <summary>
    /// Target discovery as the view model calls it: the directory tree over LDAP (slapd on
    /// loopback), address lists and the workgroup browse list.
    /// </summary>
    public class DiscoveryTests
    {
        private readonly ITargetsDiscoveryService _service = Tool.Resolve<ITargetsDiscoveryService>();

        [Fact]
        public void DirectoryTreeIsDiscoveredExpandedAndSelected()
        {
            Tool.StartDirectory();
            Assert.Equal("dc=corp,dc=local", _service.GetCurrentDomainName().Result.Name);

            var selections = 0;
            Action select = () => selections++;
            var root = _service.GetDirectoryRoot("corp.local", "cn=admin,dc=corp,dc=local", "secret", select).Result.Items.Single();
            Assert.Equal("corp.local", root.Name);
            Assert.Null(root.Items[0]);

            root.Items = _service.GetDirectoryItems("corp.local", "cn=admin,dc=corp,dc=local", "secret", root, select).Result.Items;
            Assert.Equal(new[] { "Servers", "Workstations" }, root.Items.Select(i => i.Name));
            var workstations = root.Items[1];
            workstations.Items = _service.GetDirectoryItems("corp.local", "cn=admin,dc=corp,dc=local", "secret", workstations, select).Result.Items;
            Assert.Equal(new[] { "Lab", "pc01.corp.local", "pc02.corp.local" }, workstations.Items.Select(i => i.Name));
            Assert.Equal(new[] { DirectoryItemType.OrgUnit, DirectoryItemType.Computer, DirectoryItemType.Computer }, workstations.Items.Select(i => i.Type).ToArray());

            workstations.IsSelected = true;
            Assert.Equal(new[] { "pc01.corp.local", "pc02.corp.local" }, root.GetSelectedItems().Select(i => i.Name));
            Assert.Null(root.IsSelected);
            Assert.Equal(1, selections);
        }

        [Fact]
        public void DirectoryWithWrongPasswordGivesAnError()
        {
            Tool.StartDirectory();
            var response = _service.GetDirectoryRoot("corp.local", "cn=admin,dc=corp,dc=local", "wrong", () => { }).Result;
            Assert.NotNull(response.Exception);
            Assert.Empty(response.Items);
        }

        [Fact]
        public void AddressRangeBlockAndNameAreExpandedOncePerComputer()
        {
            var items = Tool.Discover("127.0.0.1-127.0.0.3", "localhost", "127.0.0.8/30");
            Assert.Equal(new[] { "127.0.0.1", "127.0.0.2", "127.0.0.3", "127.0.0.9", "127.0.0.10" }, items.Select(i => i.IP));
            Assert.All(items, i => Assert.True(i.IsOnline));
            Assert.Equal(items.Length, items.Select(i => i.TargetUid).Distinct().Count());
        }

        [Fact]
        public void WorkgroupsListTheirComputersWhichResolveByName()
        {
            Tool.Network("127.0.0.2:WORKGROUP", "127.0.0.3:x64:LAB", "127.0.0.4:lab");
            Assert.Equal(new[] { "LAB", "WORKGROUP" }, _service.GetWorkgroups(() => { }).Result.Items.Select(i => i.Name));

            var lab = _service.GetWorkgroup("lab", null, () => { }).Result.Items.Single();
            _service.GetWorkgroup(lab.Name, lab, () => { }).Wait();
            Assert.Equal(new[] { "127.0.0.3", "127.0.0.4" }, lab.Items.Select(i => i.Name));

            lab.Items[1].IsSelected = true;
            var resolved = _service.ResolveAggregatedDeploymentItems(new DeploymentItem[0], lab.GetSelectedItems().ToList(), new DeploymentItem[0], null, null).Result;
            var item = resolved.ItemsByWorkgroup.Single();
            Assert.Equal("127.0.0.4", item.IP);
            Assert.True(item.IsOnline);
            Assert.Equal(Tool.Discover("127.0.0.4").Single().TargetUid, item.TargetUid);
        }
    }
}
