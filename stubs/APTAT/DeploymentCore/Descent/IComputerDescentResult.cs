// Stand-in for APTAT.DeploymentCore.Descent.IComputerDescentResult.
using System;

namespace APTAT.DeploymentCore.Descent
{
    /// <summary>
    /// The state of one computer in an operation; Modified moves on with every change.
    /// </summary>
    public interface IComputerDescentResult
    {
        IComputer Computer { get; }

        TimeSpan Modified { get; }

        int Percentage { get; }

        FormattedText ShortStatusMessage { get; }

        FormattedText StatusMessage { get; }

        DescentStatus? Status { get; }

        bool Completed { get; }

        bool Succeeded { get; }
    }
}
