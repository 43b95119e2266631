namespace BRILERO.Module.Temperature
{
    /// <summary>
    /// Measure items of the thermocouple channels; None is the empty slot the module reports.
    /// </summary>
    public enum ItemCodes : byte
    {
        TC1 = 6,
        TC2 = 7,
        None = 255,
    }
}
