/*
 * Fronts the descent subsystem for deployments. BeginDeployment starts a scan and returns its
 * operation GUID. Callers pass that GUID to GetModifiedComputerResultsForOperation to poll
 * per-computer results, or to the obsolete methods that fetch results and raise events.
 * StopDeployment halts all scans. No state is kept beyond the injected subsystem.
 */
using System;
using APTAT.DeploymentCore.Descent;
using BRILERO.Application.Models;
using BRILERO.Core.Descent;
using System.Linq;

namespace BRILERO.Application.Services
{
    public class DeploymentService : IDeploymentService
    {
        private readonly IDescentSubSystem _descent;

        public DeploymentService(IDescentSubSystem descent)
        {
            _descent = descent;
        }

        public DeploymentStartedEventArgs BeginDeployment(
            DeploymentItem[] items,
            string login,
            string password,
            TimeSpan deploymentTimeOut,
            InstallPackageInfo packageX86,
            InstallPackageInfo packageX64)
        {
            var request = new DescentScanner(ResultMapper.ToBusiness(items), login, password, null, deploymentTimeOut, packageX86, packageX64);
            // The guid starts as Guid.Empty and StartScan's out parameter overwrites it. Whatever
            // StartScan writes becomes the OperationUid that callers poll with.
            var guid = Guid.Empty;
            _descent.StartScan(request, out guid);

            return new DeploymentStartedEventArgs(guid);
        }

        public GetModifiedComputerResultsForOperationEventArgs GetModifiedComputerResultsForOperation(Guid operationUid, TimeSpan? lastUtcTime)
        {
            var result = _descent.GetDescentResultsByOperationUid(operationUid);
            var completed = result.Completed;

            // With lastUtcTime set, only entries whose Modified is strictly later pass, so an
            // entry modified exactly at lastUtcTime is skipped on the next poll. A null
            // lastUtcTime returns every result.
            var results = result.ComputerDescentResults.Where(c =>
            {
                if (lastUtcTime != null)
                {
                    return c.Modified > lastUtcTime;
                }
                return true;
            }).Select(ResultMapper.MapFromIComputerDescentResult).ToArray();

            return new GetModifiedComputerResultsForOperationEventArgs(results, completed);
        }

        public void StopDeployment(bool stopInProgressItems)
        {
            // The flag picks the scan type that StopAllScans applies to all scans: true gives
            // Stop, false gives UnScanned.
            _descent.StopAllScans(stopInProgressItems ? DescentScanType.Stop : DescentScanType.UnScanned);
        }

        [Obsolete]
        public event EventHandler<GetResultForOperationEventArgs> GetResultForOperationCompleted;

        [Obsolete]
        public event EventHandler<GetResultForTargetEventArgs> GetResultForTargetCompleted;

        [Obsolete]
        public void GetResultForTarget(Guid operationUid, Guid targetUid)
        {
            // The lookup runs synchronously and the event is raised on the calling thread. With no
            // subscribers, the mapped result is discarded.
            var map = ResultMapper.MapFromIComputerDescentResult(_descent.GetDescentResultsByOperationUid(operationUid).GetComputerDescentResultByTargetUid(targetUid));
            GetResultForTargetCompleted?.Invoke(this, new GetResultForTargetEventArgs(map));
        }

        [Obsolete]
        public void GetResultForOperation(Guid operationUid)
        {
            var map = ResultMapper.MapFromDescentResult(_descent.GetDescentResultsByOperationUid(operationUid));
            GetResultForOperationCompleted?.Invoke(this, new GetResultForOperationEventArgs(map));
        }
    }
}
