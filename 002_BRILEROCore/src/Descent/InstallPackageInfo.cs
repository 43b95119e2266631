/*
 * Describes one install package as an immutable value. The private constructor leaves the two
 * static factories as the only way to build one, and every property has a private setter, so its
 * fields are fixed once a factory returns. The MSI factory records an MstPath, while the EXE
 * factory always sets it to null. GetPaths then lists the files a package needs.
 */
namespace BRILERO.Core.Descent
{
    public class InstallPackageInfo
    {
        private InstallPackageInfo()
        {
            
        }

        public static InstallPackageInfo CreateMsiPackageInfo(string path, string mstPath, string parameters, TargetSystemType systemType, bool impersonate = false)
        {
            var result = new InstallPackageInfo
            {
                PackageType = InstallPackageType.Msi,
                Parameters = parameters,
                Path = path,
                MstPath = mstPath,
                SystemType = systemType,
                ImpersonateToCurrentLoggedUser = impersonate
            };
            return result;
        }

        public static InstallPackageInfo CreateExePackageInfo(string path, string parameters, TargetSystemType systemType, bool impersonate = false)
        {
            var result = new InstallPackageInfo
            {
                PackageType = InstallPackageType.Exe,
                Parameters = parameters,
                Path = path,
                MstPath = null,
                SystemType = systemType,
                ImpersonateToCurrentLoggedUser = impersonate
            };
            return result;
        }

        public bool ImpersonateToCurrentLoggedUser { get; private set; }

        public string Parameters { get; private set; }

        public string Path { get; private set; }

        public string MstPath { get; private set; }

        public TargetSystemType SystemType { get; private set; }

        public InstallPackageType PackageType { get; private set; }

        /// <summary>
        /// Returns Path alone unless MstPath holds non-whitespace text. A blank or whitespace-only
        /// MstPath is left out, so an EXE package always yields exactly one entry.
        /// </summary>
        public string[] GetPaths()
        {
            if (!string.IsNullOrWhiteSpace(MstPath))
            {
                return new [] { Path , MstPath};
            }
            return new [] { Path };
        }
    }
}
