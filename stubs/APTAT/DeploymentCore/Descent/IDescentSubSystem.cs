// Stand-in for APTAT.DeploymentCore.Descent.IDescentSubSystem.
using System;

namespace APTAT.DeploymentCore.Descent
{
    /// <summary>
    /// Runs scans and keeps their results per operation.
    /// </summary>
    public interface IDescentSubSystem
    {
        void StartScan(Scanner scanner, out Guid operationUid);

        IDescentResult GetDescentResultsByOperationUid(Guid operationUid);

        void StopAllScans(DescentScanType scanType);
    }
}
