// Stand-in for APTAT.DeploymentCore.Descent.IDescentResult.
using System;
using System.Collections.Generic;

namespace APTAT.DeploymentCore.Descent
{
    /// <summary>
    /// The results of one operation.
    /// </summary>
    public interface IDescentResult : IDescentQueryResult
    {
        bool Completed { get; }

        IEnumerable<IComputerDescentResult> ComputerDescentResults { get; }

        IComputerDescentResult GetComputerDescentResultByTargetUid(Guid targetUid);
    }
}
