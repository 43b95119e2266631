namespace BRILERO.UI.Base
{
    /// <summary>
    /// What ChannelManager keeps channels for: none (home screen), the thermometer's four
    /// slots, the data logger's list, or the one channel being calibrated.
    /// </summary>
    public enum ManagerMode
    {
        Home,
        Thermometer,
        DataLogger,
        ChannelCalibration,
    }
}
