using SelreFen.Application.ExceptionV2;

namespace BRILERO.Diagnosis
{
    /// <summary>
    /// Options of the faults the running checks raise.
    /// </summary>
    public static class RunningDiagnosisManager
    {
        /// <summary>
        /// How a running-check fault is logged and shown.
        /// </summary>
        public static TExceptionOption LogOption { get; set; } = TExceptionOption.Log;
    }
}
