using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BRILERO.Application.Models;
using BRILERO.Application.Services;
using BRILERO.Core.Descent;
using Xunit;

namespace BRILERO.Application.Tests
{
    /// <summary>
    /// Deployment through DeploymentService, the engine and the agent on loopback targets, polled
    /// as the view model's timer polls.
    /// </summary>
    public class DeploymentTests
    {
        private readonly IDeploymentService _service = Tool.Resolve<IDeploymentService>();

        [Fact]
        public void PackageGoesToBothTargetsOneSucceedsOneFails()
        {
            var hosts = Tool.Network("127.0.0.2", "127.0.0.3:x64");
            var x86 = InstallPackageInfo.CreateMsiPackageInfo(Tool.Package("app.msi", 256 << 10), Tool.Package("fix.mst", 16, false), "TRANSFORMS=base.mst /qn", TargetSystemType.x86);
            var x64 = InstallPackageInfo.CreateMsiPackageInfo(Tool.Package("app64.msi", 4096, false), null, "/qn", TargetSystemType.x64);
            var items = Tool.Discover("127.0.0.2-127.0.0.3");

            var progress = new List<double>();
            var results = Deploy(items, x86, x64, TimeSpan.FromMinutes(1), progress, null);

            var good = results[items[0].TargetUid];
            Assert.True(good.Completed && good.Succeeded);
            Assert.Equal(100, good.Percentage);
            Assert.Equal("app.msi", good.PackageName);
            Assert.False(good.Is64);
            Assert.Equal(APTAT.DeploymentCore.SystemFamilyKind.Linux, APTAT.DeploymentCore.SystemKindExtensions.ToSystemFamilyKind(good.Computer.SystemKind));
            var installed = Path.Combine(hosts, "127.0.0.2", "ADMIN$", "Program Files", "app");
            Assert.Equal(256 << 10, new FileInfo(Path.Combine(installed, "app.msi")).Length);
            Assert.StartsWith("TRANSFORMS=base.mst;\"", File.ReadAllText(Path.Combine(installed, "install.log")));
            Assert.EndsWith("fix.mst\" /qn", File.ReadAllText(Path.Combine(installed, "install.log")));

            var bad = results[items[1].TargetUid];
            Assert.True(bad.Completed);
            Assert.False(bad.Succeeded);
            Assert.Equal("app64.msi", bad.PackageName);
            Assert.True(bad.Is64);
            Assert.Equal("Installation finished with error code \"1620\"", bad.ShortStatusMessage.ToString());
            Assert.Contains(progress, p => p > 50 && p < 100);
        }

        [Fact]
        public void StopEndsARunningDeployment()
        {
            Tool.Network("127.0.0.2");
            var package = InstallPackageInfo.CreateMsiPackageInfo(Tool.Package("big.msi", 3 << 20), null, "", TargetSystemType.x86);
            var item = Tool.Discover("127.0.0.2").Single();

            var result = Deploy(new[] { item }, package, null, TimeSpan.FromMinutes(1), new List<double>(), p => p >= 50)[item.TargetUid];

            Assert.True(result.Completed);
            Assert.False(result.Succeeded);
            Assert.Equal("Deployment operation was stopped.", result.ShortStatusMessage.ToString());
        }

        [Fact]
        public void AgentStopsAtTheTimeout()
        {
            Tool.Network("127.0.0.2");
            var package = InstallPackageInfo.CreateExePackageInfo(Tool.Package("slow.exe", 1 << 20), "", TargetSystemType.x86);
            var item = Tool.Discover("127.0.0.2").Single();

            var result = Deploy(new[] { item }, package, null, TimeSpan.FromMilliseconds(500), new List<double>(), null)[item.TargetUid];

            Assert.False(result.Succeeded);
            Assert.StartsWith("Installation did not finish within", result.ShortStatusMessage.ToString());
        }

        [Fact]
        public void MissingPackageFailsTheTarget()
        {
            Tool.Network("127.0.0.2");
            var package = InstallPackageInfo.CreateMsiPackageInfo(Path.Combine(Path.GetTempPath(), "no-such-package.msi"), null, "", TargetSystemType.x86);
            var item = Tool.Discover("127.0.0.2").Single();

            var result = Deploy(new[] { item }, package, null, TimeSpan.FromMinutes(1), new List<double>(), null)[item.TargetUid];

            Assert.False(result.Succeeded);
            Assert.Equal("Error \"2\" occurred during installation", result.ShortStatusMessage.ToString());
        }

        /// <summary>
        /// Starts the deployment and polls the changes after the newest one seen until the
        /// operation completes; stops it once a result meets stopWhen.
        /// </summary>
        private Dictionary<Guid, ComputerDescentResultModel> Deploy(DeploymentItem[] items, InstallPackageInfo x86, InstallPackageInfo x64, TimeSpan timeout, List<double> progress, Func<double, bool> stopWhen)
        {
            var operation = _service.BeginDeployment(items, "admin", "secret", timeout, x86, x64).OperationUid;
            var results = new Dictionary<Guid, ComputerDescentResultModel>();
            TimeSpan? last = null;
            for (var started = DateTime.UtcNow; DateTime.UtcNow - started < TimeSpan.FromSeconds(60); Thread.Sleep(200))
            {
                var poll = _service.GetModifiedComputerResultsForOperation(operation, last);
                foreach (var result in poll.Results)
                {
                    results[result.TargetUid] = result;
                    progress.Add(result.Percentage);
                    last = result.ModifiedTime > last.GetValueOrDefault() ? result.ModifiedTime : last;
                }
                if (poll.OperationCompleted)
                {
                    return results;
                }
                if (stopWhen != null && poll.Results.Any(r => stopWhen(r.Percentage)))
                {
                    _service.StopDeployment(true);
                    stopWhen = null;
                }
            }
            throw new TimeoutException("The deployment did not complete.");
        }
    }
}
