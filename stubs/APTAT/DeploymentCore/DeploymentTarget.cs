// Stand-in for APTAT.DeploymentCore.Facade.Descent.DataContracts.DeploymentTargets.DeploymentTarget.
using System;
using System.Net;

namespace APTAT.DeploymentCore.Facade.Descent.DataContracts.DeploymentTargets
{
    /// <summary>
    /// A computer to deploy to, by address or DNS name.
    /// </summary>
    public class DeploymentTarget : IComputer
    {
        public Guid Uid { get; set; }

        public SystemKind SystemKind { get; set; }

        public IPAddress IPAddress { get; set; }

        public string DnsName { get; set; }

        public bool IsLocalComputer { get; set; }
    }
}
