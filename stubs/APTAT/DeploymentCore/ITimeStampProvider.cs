// Stand-in for APTAT.DeploymentCore.ITimeStampProvider.
using System;

namespace APTAT.DeploymentCore
{
    /// <summary>
    /// Gives the time of a change; each call returns a later value than the one before.
    /// </summary>
    public interface ITimeStampProvider
    {
        TimeSpan GetTimeStamp();
    }
}
