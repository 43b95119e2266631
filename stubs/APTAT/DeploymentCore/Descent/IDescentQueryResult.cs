// Stand-in for APTAT.DeploymentCore.Descent.IDescentQueryResult.
using System;

namespace APTAT.DeploymentCore.Descent
{
    public interface IDescentQueryResult
    {
        Guid OperationUid { get; }
    }
}
