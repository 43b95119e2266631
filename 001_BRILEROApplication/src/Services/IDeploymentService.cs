using System;
using BRILERO.Application.Models;
using BRILERO.Core.Descent;

namespace BRILERO.Application.Services
{
    /// <summary>
    /// Starts, polls and stops deployments.
    /// </summary>
    public interface IDeploymentService
    {
        DeploymentStartedEventArgs BeginDeployment(DeploymentItem[] items, string login, string password, TimeSpan deploymentTimeOut, InstallPackageInfo packageX86, InstallPackageInfo packageX64);

        /// <summary>
        /// The computers changed after lastUtcTime (all when null).
        /// </summary>
        GetModifiedComputerResultsForOperationEventArgs GetModifiedComputerResultsForOperation(Guid operationUid, TimeSpan? lastUtcTime);

        void StopDeployment(bool stopInProgressItems);
    }
}
