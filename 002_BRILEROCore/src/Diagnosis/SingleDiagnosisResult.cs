using SelreFen.Application.ExceptionV2;

namespace BRILERO.Diagnosis
{
    /// <summary>
    /// A check's outcome as one exception: active raises the fault, inactive clears its code.
    /// </summary>
    public class SingleDiagnosisResult : IDiagnosisResult
    {
        /// <summary>
        /// The fault raised or cleared.
        /// </summary>
        public TException Exception { get; private set; }

        /// <summary>
        /// An outcome of the exception.
        /// </summary>
        public SingleDiagnosisResult(TException exception)
        {
            Exception = exception;
        }
    }
}
