// Stand-in for APTAT.DeploymentCore.Descent.IDescentCallback.
namespace APTAT.DeploymentCore.Descent
{
    /// <summary>
    /// Told the final status of a target's job.
    /// </summary>
    public interface IDescentCallback
    {
        void Completed(DescentStatus status, int win32Error, string errorString);
    }
}
