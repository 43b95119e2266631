/*
 * Per-computer result of a package deployment. It adds to the common result the package name
 * chosen for the target and whether the target was treated as 64-bit.
 */
using APTAT.Common;
using APTAT.DeploymentCore.Descent;
using APTAT.DeploymentCore;
using APTAT.DeploymentCore.Diagnostics;
using APTAT.DeploymentCore.Descent.Helpers.Cache;
using APTAT.DeploymentCore.Descent.Helpers.RemoteRegistry;
using APTAT.DeploymentCore.Descent.Helpers.WMI;
using APTAT.DeploymentCore.Facade.Descent.DataContracts;
using APTAT.DeploymentCore.Facade.Descent.DataContracts.Reports;

namespace BRILERO.Core.Descent
{
    public interface IPackageComputerDescentResult : IComputerDescentResult
    {
        string PackageName { get; }
        bool? Is64Bit { get; }
    }
}
