// Stand-in for SelreFen.OS.Utility (the framework's start-up folder and design-time test).
using System;
using System.IO;
using System.Reflection;

namespace SelreFen.OS
{
    /// <summary>
    /// Where the running program lives, and whether a designer hosts the code.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// The folder of the program that was started (the entry assembly), else of this assembly.
        /// </summary>
        public static string StartupPath
        {
            get
            {
                Assembly asm = Assembly.GetEntryAssembly() ?? typeof(Utility).Assembly;
                return Path.GetDirectoryName(asm.Location);
            }
        }

        /// <summary>
        /// True only inside a forms designer process; never on the instrument.
        /// </summary>
        public static bool IsDesignTime
        {
            get { return System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime; }
        }
    }
}
