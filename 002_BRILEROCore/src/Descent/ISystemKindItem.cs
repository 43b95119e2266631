/*
 * A tracked change that reports a target's system kind, tagged with its operation and target
 * identifiers.
 */
using System;
using APTAT.Common;
using APTAT.DeploymentCore;

namespace BRILERO.Core.Descent
{
    public interface ISystemKindItem : IBusinessObject
    {
        SystemKind SystemKind { get; }
        Guid OperationUid { get; }
        Guid TargetUid { get; }
    }
}
