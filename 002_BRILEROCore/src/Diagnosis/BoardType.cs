namespace BRILERO.Diagnosis.Type
{
    /// <summary>
    /// The board a diagnosis item checks.
    /// </summary>
    public enum BoardType
    {
        MainBoard = 0,
        ADBOARD = 1,
        TMS = 2
    }
}
