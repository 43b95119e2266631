using System;
using System.Diagnostics;
using System.Text;

namespace RecoveryMonitor
{
    /// <summary>
    /// Ends a process by id. Only the device's own programs (.exe files run by Mono) are ended; any
    /// other process is left running and false returned.
    /// </summary>
    public static class CEProcess
    {
        /// <summary>
        /// Ends the process whose id is given as handle; true when it was ended.
        /// </summary>
        public static bool Kill(IntPtr processId)
        {
            StringBuilder path = new StringBuilder(1024);
            if (Native.GetModuleFileName(processId, path, path.Capacity) == 0 || !path.ToString().EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
                return false;
            try
            {
                Process.GetProcessById(processId.ToInt32()).Kill();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
