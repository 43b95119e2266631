namespace BRILERO.Diagnosis
{
    /// <summary>
    /// A check that can be run.
    /// </summary>
    public interface IDiagnosisable
    {
        /// <summary>
        /// Runs the check.
        /// </summary>
        IDiagnosisResult Execute();
    }
}
