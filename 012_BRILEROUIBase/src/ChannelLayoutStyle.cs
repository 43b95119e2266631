namespace BRILERO.UI.Base
{
    /// <summary>
    /// How many channel panels share the screen; Auto (0) lays a panel out by its height.
    /// </summary>
    public enum ChannelLayoutStyle
    {
        Auto = 0,
        OneChannel,
        TwoChannels,
        ThreeChannels,
        FourChannels,
        FiveChannels,
    }
}
