/*
 * Starts a deployment with a half-second timeout through the resolved deployment service, polls
 * its results until the operation reports completion, and expects the single target to fail with a
 * short status that reports the timeout.
 */
using System;
using System.Linq;
using System.Threading;
using BRILERO.Application.Services;
using BRILERO.Core.Descent;
using Xunit;

namespace BRILERO.Application.Tests
{
    /// <summary>
    /// The engine's timeout, shorter than the view model's whole minutes: DeploymentService asked
    /// until the operation completes.
    /// </summary>
    public class DeploymentTests
    {
        [Fact]
        public void AgentStopsAtTheTimeout()
        {
            Tool.Network("127.0.0.2");
            var package = InstallPackageInfo.CreateExePackageInfo(Tool.Package("slow.exe", 1 << 20), "", TargetSystemType.x86);
            var service = Tool.Resolve<IDeploymentService>();

            // Only the OperationUid is kept, and each poll asks for results by it, with null as
            // the second argument.
            var operation = service.BeginDeployment(Tool.Discover("127.0.0.2"), "admin", "secret", TimeSpan.FromMilliseconds(500), package, null).OperationUid;
            var poll = service.GetModifiedComputerResultsForOperation(operation, null);
            // At most 300 polls, 200 ms apart, so the wait is about a minute; it stops early once
            // OperationCompleted is set.
            for (var i = 0; i < 300 && !poll.OperationCompleted; i++)
            {
                Thread.Sleep(200);
                poll = service.GetModifiedComputerResultsForOperation(operation, null);
            }

            var result = poll.Results.Single();
            Assert.False(result.Succeeded);
            Assert.StartsWith("Installation did not finish within", result.ShortStatusMessage.ToString());
        }
    }
}
