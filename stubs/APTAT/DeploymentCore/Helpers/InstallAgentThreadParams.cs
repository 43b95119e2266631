// Stand-in for APTAT.DeploymentCore.Descent.Helpers.InstallAgentThreadParams.
using System;

namespace APTAT.DeploymentCore.Descent.Helpers
{
    /// <summary>
    /// What one deployment thread works on.
    /// </summary>
    public class InstallAgentThreadParams
    {
        public RemoteHostInfo RemoteHostInfo { get; set; }

        public IDescentCallback DescentCallback { get; set; }

        /// <summary>
        /// The target's uid.
        /// </summary>
        public Guid AgentIdentity { get; set; }

        public Guid OperationUid { get; set; }
    }
}
