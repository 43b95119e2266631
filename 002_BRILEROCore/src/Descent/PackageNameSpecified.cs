/*
 * A tracked change that, besides system kind, operation and target, records the package file name
 * and whether the target was treated as 64-bit. PackageDescentMod posts it before copying starts.
 */
using System;
using APTAT.Common;
using APTAT.DeploymentCore;
using System.Runtime.Serialization;

namespace BRILERO.Core.Descent
{
    [DataContract]
    internal class PackageNameSpecified : SystemKindItem , IPackageNameSpecified
    {
        public bool Is64 { get; private set; }

        public string PackageName { get; private set; }

        public PackageNameSpecified(SystemKind systemKind, string packageName, bool is64, Guid operationUid, Guid targetUid)
            : base(systemKind, operationUid, targetUid)
        {
            Is64 = is64;
            PackageName = packageName;
        }
    }
}
