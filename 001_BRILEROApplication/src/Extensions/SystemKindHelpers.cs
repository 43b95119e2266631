/*
 * Turns a flag-based operating-system kind into a display name such as "Windows 7 Embedded x64".
 * The Embedded bit is noted and then cleared together with Server. The flags that remain are
 * matched against exact combinations first and broad family bits after. Embedded and bitness
 * suffixes are appended to whichever name matched.
 */
using APTAT.DeploymentCore;

namespace BRILERO.Application.Extensions
{
    public static class SystemKindHelpers
    {
        /// <summary>
        /// A null is64 adds no bitness suffix.
        /// </summary>
        public static string ToFormattedString(this SystemKind? systemKindNullable, bool? is64)
        {
            string result = string.Empty;

            if (!systemKindNullable.HasValue)
            {
                // Returned at once, so a null kind gets no Embedded or bitness suffix even when
                // is64 is set.
                return "Unknown";
            }

            var systemKind = systemKindNullable.Value;
            // Read before the masking below, because the bit is cleared next and is brought back
            // only as the " Embedded" suffix.
            var isEmbedded = (systemKind & SystemKind.Embedded) != 0;

            // Clearing Embedded and Server means each comparison below sees the kind without those
            // bits.
            systemKind = systemKind & ~SystemKind.Embedded;
            // The chain below tests exact combinations before broad family bits. For example,
            // WindowsServer2003 | WindowsServerR2 gives "Windows Server 2003 R2", while a value
            // with the Windows bit and no exact match falls to plain "Windows". Moving a family
            // check above an exact one would hide that entry, and Mac and Linux follow the same
            // pattern. Only a value exactly equal to Unknown returns early without suffixes.
            systemKind = systemKind & ~SystemKind.Server;

            //Windows XP
            if (systemKind == SystemKind.WindowsXP)
                result = "Windows XP";
            else if (systemKind == (SystemKind.WindowsXP | SystemKind.WindowsXPMediaCenterEdition))
                result = "Windows XP Media Center";
            else if (systemKind == (SystemKind.WindowsXP | SystemKind.WindowsXPTabletPCEdition))
                result = "Windows XP Tablet PC";
            //Windows Vista
            else if (systemKind == SystemKind.WindowsVista)
                result = "Windows Vista";
            //Windows 7
            else if (systemKind == SystemKind.Windows7)
                result = "Windows 7";
            //Windows 8
            else if (systemKind == SystemKind.Windows8)
                result = "Windows 8";
            //Windows 8.1
            else if (systemKind == SystemKind.Windows8_1)
                result = "Windows 8.1";
            //Windows 10
            else if (systemKind == SystemKind.Windows10)
                result = "Windows 10";
            //Windows Server 2003
            else if (systemKind == (SystemKind.WindowsServer2003))
                result = "Windows Server 2003";
            else if (systemKind == (SystemKind.WindowsServer2003 | SystemKind.WindowsServerR2))
                result = "Windows Server 2003 R2";
            else if (systemKind == (SystemKind.WindowsServer2003 | SystemKind.WindowsHomeServer))
                result = "Windows Home Server 2003";
            else if (systemKind == (SystemKind.WindowsServer2003 | SystemKind.WindowsSmallBusinessServer))
                result = "Windows SBS 2003";
            else if (systemKind == (SystemKind.WindowsServer2003 | SystemKind.WindowsSmallBusinessServerR2))
                result = "Windows SBS 2003 R2";
            //Windows Server 2008
            else if (systemKind == (SystemKind.WindowsServer2008))
                result = "Windows Server 2008";
            else if (systemKind == (SystemKind.WindowsServer2008 | SystemKind.WindowsSmallBusinessServer))
                result = "Windows SBS 2008";
            else if (systemKind == (SystemKind.WindowsServer2008R2))
                result = "Windows Server 2008 R2";
            //Windows Server 2011
            else if (systemKind == (SystemKind.WindowsServer2011 | SystemKind.WindowsHomeServer))
                result = "Windows Home Server 2011";
            else if (systemKind == (SystemKind.WindowsServer2011 | SystemKind.WindowsSmallBusinessServer))
                result = "Windows SBS 2011";
            //Windows Server 2012
            else if (systemKind == (SystemKind.WindowsServer2012))
                result = "Windows Server 2012";
            else if (systemKind == (SystemKind.WindowsServer2012R2))
                result = "Windows Server 2012 R2";
            //Windows Server 2016
            else if (systemKind == (SystemKind.WindowsServer2016))
                result = "Windows Server 2016";
            //Other Windows OS
            else if ((systemKind & SystemKind.Windows) != 0)
                result = "Windows";
            //MAC OS X 
            else if (systemKind == (SystemKind.MacOSX_Server))
                result = "Mac OS X";
            else if ((systemKind & SystemKind.MacOSX) != 0)
                result = "Mac OS";
            //Linux
            else if (systemKind == (SystemKind.Linux | SystemKind.LinuxDebian))
                result = "Debian";
            else if (systemKind == (SystemKind.Linux | SystemKind.LinuxUbuntu))
                result = "Ubuntu";
            else if (systemKind == (SystemKind.Linux | SystemKind.LinuxRedHat))
                result = "Red Hat";
            else if (systemKind == (SystemKind.Linux | SystemKind.LinuxFedora))
                result = "Fedora";
            else if ((systemKind & SystemKind.Linux) != 0)
                result = "Linux";
            else if (systemKind == SystemKind.Unknown)
                return "Unknown";

            //Embedded
            if (isEmbedded)
            {
                result += " Embedded";
            }

            // Bitness goes after the Embedded suffix, e.g. Windows10 with Embedded set and is64
            // false gives "Windows 10 Embedded x86".
            if (is64.HasValue)
            {
                if (is64.Value)
                {
                    result += " x64";
                }
                else
                {
                    result += " x86";
                }
            }

            return result;
        }
    }
}
