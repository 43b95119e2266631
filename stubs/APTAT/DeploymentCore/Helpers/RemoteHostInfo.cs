// Stand-in for APTAT.DeploymentCore.Descent.Helpers.RemoteHostInfo.
using System;

namespace APTAT.DeploymentCore.Descent.Helpers
{
    /// <summary>
    /// A target host and the credentials to reach it.
    /// </summary>
    public class RemoteHostInfo
    {
        public RemoteHostInfo(Guid targetUid, string hostName, string login, string password, bool isLocal)
        {
            TargetUid = targetUid;
            HostName = hostName;
            Login = login;
            Password = password;
            IsLocal = isLocal;
        }

        public Guid TargetUid { get; private set; }

        public string HostName { get; private set; }

        public string Login { get; private set; }

        public string Password { get; private set; }

        public bool IsLocal { get; private set; }
    }
}
