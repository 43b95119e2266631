/*
 * Writable side of a package result: PackageDescentResult.Changed hands each matching tracked
 * system-kind item to UpdateResult.
 */
using System.Collections.Concurrent;

using APTAT.DeploymentCore.Descent;
using APTAT.DeploymentCore;

namespace BRILERO.Core.Descent
{
    public interface IPackageComputerDescentResultInternal : IComputerDescentResultInternal, IPackageComputerDescentResult
    {
        void UpdateResult(ISystemKindItem item);
    }
}
