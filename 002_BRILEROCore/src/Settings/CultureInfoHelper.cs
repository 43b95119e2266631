using System;
using System.Globalization;
using System.Linq;

namespace BRILERO.Core.Settings
{
    /// <summary>
    /// Which cultures the instrument offers a language for (BRILEROHost.Language).
    /// </summary>
    public class CultureInfoHelper
    {
        /// <summary>
        /// Whether the culture with the LCID is one of BRILEROHost.Language; an unknown LCID is not.
        /// </summary>
        public static bool IsSupport(int lcid)
        {
            string name;
            try
            {
                name = CultureInfo.GetCultureInfo(lcid).Name;
            }
            catch (ArgumentException)
            {
                return false;
            }
            return BRILEROHost.Language.Split(',').Any(l => l.Trim().Equals(name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
