/*
 * Holds one computer's examination result for a package, adding the package name and bitness to
 * the base result.
 */
using System;
using APTAT.DeploymentCore;
using APTAT.DeploymentCore.Descent;

namespace BRILERO.Core.Descent
{
    public class PackageComputerDescentResult : ComputerDescentResult, IPackageComputerDescentResultInternal
    {
        public string PackageName { get; set; }

        public bool? Is64Bit { get; set; }

        public PackageComputerDescentResult(IComputer computer, Guid operationUid, ITimeStampProvider timeStampProvider) 
            : base(computer, operationUid, timeStampProvider)
        {
        }

        /// <summary>
        /// Name and bitness change only when the item implements IPackageNameSpecified; otherwise
        /// they keep their earlier values. The system kind is set for every item, and a null item
        /// throws at item.SystemKind.
        /// </summary>
        public void UpdateResult(ISystemKindItem item)
        {
            var packageNameSpecified = item as IPackageNameSpecified;
            if (packageNameSpecified != null)
            {
                PackageName = packageNameSpecified.PackageName;
                Is64Bit = packageNameSpecified.Is64;
            }
            SetSystemKind(item.SystemKind);
        }
    }
}
