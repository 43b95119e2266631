// Stand-in for APTAT.DeploymentCore.SystemFamilyKind.
namespace APTAT.DeploymentCore
{
    /// <summary>
    /// Operating system family, as the reports count it.
    /// </summary>
    public enum SystemFamilyKind
    {
        Unknown,
        Windows,
        Linux,
        Mac
    }
}
