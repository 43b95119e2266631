namespace BRILERO.UI.Base.SensorLibrary
{
    /// <summary>
    /// Which sensor kinds SensorMgrFormMenu offers: all, the resistance ones, or the
    /// thermocouples.
    /// </summary>
    public enum SensorsGroup
    {
        all,
        RTD,
        TC,
    }
}
