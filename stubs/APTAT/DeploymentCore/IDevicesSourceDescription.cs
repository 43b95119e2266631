// Stand-in for APTAT.DeploymentCore.IDevicesSourceDescription.
namespace APTAT.DeploymentCore
{
    /// <summary>
    /// Where the scanned devices came from; the tool passes none.
    /// </summary>
    public interface IDevicesSourceDescription
    {
    }
}
