namespace BRILERO.Module.ChannelConfigs
{
    /// <summary>
    /// The configuration a channel applies (sensor, unit, resolution, features), built per read.
    /// </summary>
    public abstract class ChannelConfig
    {
    }
}
