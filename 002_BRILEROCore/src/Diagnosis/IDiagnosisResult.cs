namespace BRILERO.Diagnosis
{
    /// <summary>
    /// The outcome of one check.
    /// </summary>
    public interface IDiagnosisResult
    {
    }
}
