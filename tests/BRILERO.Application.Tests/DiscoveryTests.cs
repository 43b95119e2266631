/*
 * Calls the discovery service directly. A wrong directory password gives an exception and no
 * items, addresses in range, CIDR and name form expand to one item per computer, and a workgroup
 * is matched by name in any case.
 */
using System.Linq;
using BRILERO.Application.Services;
using Xunit;

namespace BRILERO.Application.Tests
{
    /// <summary>
    /// Target discovery's rules below the view model: the directory's credentials (slapd on
    /// loopback), address lists and a workgroup asked by name.
    /// </summary>
    public class DiscoveryTests
    {
        private readonly ITargetsDiscoveryService _service = Tool.Resolve<ITargetsDiscoveryService>();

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
        public void WorkgroupIsFoundByNameInAnyCase()
        {
            Tool.Network("127.0.0.2:WORKGROUP", "127.0.0.3:x64:LAB", "127.0.0.4:lab");
            Assert.Equal("LAB", _service.GetWorkgroup("lab", null, () => { }).Result.Items.Single().Name);
        }
    }
}
