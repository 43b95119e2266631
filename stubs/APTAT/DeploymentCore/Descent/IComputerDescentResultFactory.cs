// Stand-in for APTAT.DeploymentCore.Descent.IComputerDescentResultFactory.
using System;

namespace APTAT.DeploymentCore.Descent
{
    public interface IComputerDescentResultFactory
    {
        IComputerDescentResultInternal CreateComputerDescentResult(IComputer computer, Guid operationUid, ITimeStampProvider timeStampProvider);
    }
}
