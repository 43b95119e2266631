// Stand-in for the APTAT.DeploymentCore SystemKind extensions.
namespace APTAT.DeploymentCore
{
    public static class SystemKindExtensions
    {
        /// <summary>
        /// The family whose bit is set.
        /// </summary>
        public static SystemFamilyKind ToSystemFamilyKind(this SystemKind systemKind)
        {
            if ((systemKind & SystemKind.Windows) != 0)
            {
                return SystemFamilyKind.Windows;
            }
            if ((systemKind & SystemKind.MacOSX) != 0)
            {
                return SystemFamilyKind.Mac;
            }
            return (systemKind & SystemKind.Linux) != 0 ? SystemFamilyKind.Linux : SystemFamilyKind.Unknown;
        }
    }
}
