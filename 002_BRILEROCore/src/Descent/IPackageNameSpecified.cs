/*
 * A system-kind change that also carries the chosen package's file name and bitness.
 */
using APTAT.Common;
using APTAT.DeploymentCore;

namespace BRILERO.Core.Descent
{
    public interface IPackageNameSpecified : ISystemKindItem
    {
        bool Is64 { get; }
        string PackageName { get; }
    }
}
