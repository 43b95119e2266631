namespace BRILERO.Module.Common
{
    /// <summary>
    /// Who owns a calibration: the user or the factory.
    /// </summary>
    public enum CalibrationRole
    {
        User = 0,
        Factory = 1
    }
}
