// Stand-in for the Windows network browse list (NetServerEnum) behind workgroup discovery. Loopback: the
// machines are the folders of DescentHelper.HostsRoot; a machine's workgroup is the text of its
// file "WORKGROUP" (none: it announces no workgroup).
using System.IO;
using System.Linq;
using APTAT.DeploymentCore.Descent.Helpers;

namespace APTAT.DeploymentCore.Directory
{
    public static class NetworkBrowser
    {
        /// <summary>
        /// The workgroups announced, sorted.
        /// </summary>
        public static string[] GetWorkgroups()
        {
            return Machines().Select(m => m.Workgroup).Where(w => w != null).Distinct().OrderBy(w => w).ToArray();
        }

        /// <summary>
        /// The machines of a workgroup (case-insensitive), sorted.
        /// </summary>
        public static string[] GetComputers(string workgroup)
        {
            return Machines().Where(m => string.Equals(m.Workgroup, workgroup, System.StringComparison.OrdinalIgnoreCase)).Select(m => m.Name).OrderBy(n => n).ToArray();
        }

        private static (string Name, string Workgroup)[] Machines()
        {
            if (!System.IO.Directory.Exists(DescentHelper.HostsRoot))
            {
                return new (string, string)[0];
            }
            return System.IO.Directory.GetDirectories(DescentHelper.HostsRoot).Select(d =>
            {
                var file = Path.Combine(d, "WORKGROUP");
                return (Path.GetFileName(d), File.Exists(file) ? File.ReadAllText(file).Trim().ToUpperInvariant() : null);
            }).ToArray();
        }
    }
}
