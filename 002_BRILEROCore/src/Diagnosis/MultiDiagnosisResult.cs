using System.Collections.Generic;
using SelreFen.Application.ExceptionV2;

namespace BRILERO.Diagnosis
{
    /// <summary>
    /// A check's outcome as several exceptions, each raising (active) or clearing its code.
    /// </summary>
    public class MultiDiagnosisResult : IDiagnosisResult
    {
        /// <summary>
        /// The faults raised or cleared (null entries are skipped).
        /// </summary>
        public List<TException> Exceptions { get; private set; }

        /// <summary>
        /// An outcome of the exceptions.
        /// </summary>
        public MultiDiagnosisResult(List<TException> exceptions)
        {
            Exceptions = exceptions;
        }
    }
}
