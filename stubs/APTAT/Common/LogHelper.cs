// Stand-in for APTAT.Common.LogHelper.
using System.Diagnostics;

namespace APTAT.Common
{
    /// <summary>
    /// Writes to the trace listeners.
    /// </summary>
    public static class LogHelper
    {
        public static void Trace(TraceEventType type, string message)
        {
            System.Diagnostics.Trace.WriteLine(message, type.ToString());
            System.Diagnostics.Trace.Flush();
        }
    }
}
