// Stand-in for APTAT.DeploymentCore.Descent.Helpers.ServiceHelper: the agent service on the target,
// here the agent process started on this machine.
using System.IO;

namespace APTAT.DeploymentCore.Descent.Helpers
{
    public class ServiceHelper
    {
        private readonly DescentHelper _owner;

        public ServiceHelper(DescentHelper owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// Null before the agent was started; throws when the target cannot be reached.
        /// </summary>
        public bool? IsServiceRunning(int serviceIndex)
        {
            if (!System.IO.Directory.Exists(_owner.RemoteAdminPath))
            {
                throw new IOException("The network path was not found.");
            }
            return _owner.AgentProcess == null ? (bool?)null : !_owner.AgentProcess.HasExited;
        }
    }
}
