using System;
using System.Linq;

namespace Bots.Terminal.App.Helper
{
    /// <summary>
    /// Maps the identity a device reports to the name of its module upgrade setting.
    /// </summary>
    public static class DeviceVerTypeToModule
    {
        #region Fileds
        private static readonly string[] Modules = { "ConST320EX", "ConST221_2", "CONST602", "DPSEX" };
        #endregion

        #region Methods
        /// <summary>
        /// The module of a version string: its first word ("ConST320EX V1.2" gives ConST320EX) in the
        /// module's spelling; the BRILERO instrument ("BRILERO-HOST 1.0.0") is a CONST602.
        /// </summary>
        public static string Parse(string version)
        {
            string type = (version ?? string.Empty).Trim().Split(' ', ',', ';')[0];
            if (type.Equals("BRILERO-HOST", StringComparison.OrdinalIgnoreCase))
            {
                return "CONST602";
            }
            return Modules.FirstOrDefault(m => m.Equals(type, StringComparison.OrdinalIgnoreCase)) ?? type;
        }
        #endregion
    }
}
