// Stand-in for APTAT.DeploymentCore.IComputer.
using System;

namespace APTAT.DeploymentCore
{
    /// <summary>
    /// A deployment target as the engine knows it.
    /// </summary>
    public interface IComputer
    {
        Guid Uid { get; }

        SystemKind SystemKind { get; set; }
    }
}
