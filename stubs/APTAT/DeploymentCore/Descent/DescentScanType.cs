// Stand-in for APTAT.DeploymentCore.Descent.DescentScanType.
namespace APTAT.DeploymentCore.Descent
{
    /// <summary>
    /// How far a stop goes: every job, or only those not started.
    /// </summary>
    public enum DescentScanType
    {
        Stop,
        UnScanned
    }
}
