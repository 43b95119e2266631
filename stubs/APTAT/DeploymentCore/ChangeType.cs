// Stand-in for APTAT.DeploymentCore.ChangeType.
namespace APTAT.DeploymentCore
{
    public enum ChangeType
    {
        Added,
        Modified
    }
}
