namespace BRILERO.UI.Base.SensorLibrary
{
    /// <summary>
    /// A sensor kind of the sensor menu, one bit each (the thermal calculator keeps a Pt100's
    /// kind, industrial RTD, as 128).
    /// </summary>
    public enum SensorsCheck
    {
        Smart = 4,
        SPRTs = 8,
        CVDs = 16,
        RTDs = 32,
        StandardTCs = 64,
        RTD = 128,
        TC = 256,
    }
}
