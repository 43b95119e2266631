// Stand-in for the APTAT descent subsystem.
using System;
using System.Collections.Generic;

namespace APTAT.DeploymentCore.Descent
{
    /// <summary>
    /// Starts each scan (its jobs run on their own threads) with a tracker that feeds its result
    /// object.
    /// </summary>
    public class DescentSubSystem : IDescentSubSystem
    {
        private readonly Dictionary<Guid, IDescentResult> _results = new Dictionary<Guid, IDescentResult>();
        private readonly List<Scanner> _scanners = new List<Scanner>();

        public void StartScan(Scanner scanner, out Guid operationUid)
        {
            var result = scanner.ValidateAndGetResult();
            operationUid = result.OperationUid;
            lock (_results)
            {
                _results[operationUid] = (IDescentResult)result;
                _scanners.Add(scanner);
            }
            scanner.StartScan(new ChangeTrackingSubSystem((DescentResult)result), result);
        }

        public IDescentResult GetDescentResultsByOperationUid(Guid operationUid)
        {
            lock (_results)
            {
                return _results[operationUid];
            }
        }

        /// <summary>
        /// Stop aborts every job (code 1 of the scanners); UnScanned only those not started (code 0).
        /// </summary>
        public void StopAllScans(DescentScanType scanType)
        {
            lock (_results)
            {
                foreach (var scanner in _scanners)
                {
                    scanner.AbortAllThread(scanType == DescentScanType.Stop ? 1 : 0);
                }
            }
        }
    }
}
