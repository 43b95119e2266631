/*
 * An immutable tracked change that carries a target's system kind together with its operation and
 * target. PackageDescentMod posts it when the helper reports the kind.
 */
using System;
using APTAT.Common;
using APTAT.DeploymentCore;

namespace BRILERO.Core.Descent
{
    public class SystemKindItem : ISystemKindItem
    {
        public SystemKind SystemKind { get; private set; }

        public Guid OperationUid { get; private set; }

        public Guid TargetUid { get; private set; }

        public SystemKindItem(SystemKind systemKind, Guid operationUid, Guid targetUid)
        {
            SystemKind = systemKind;
            OperationUid = operationUid;
            TargetUid = targetUid;
        }
    }
}
