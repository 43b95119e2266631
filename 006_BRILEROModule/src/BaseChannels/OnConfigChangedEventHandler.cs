/*
 * Handler signature passing a channel together with a ChannelConfig instance.
 */
using BRILERO.Module.Base;
using BRILERO.Module.ChannelConfigs;

namespace BRILERO.Module.BaseChannels
{
    public delegate void OnConfigChangedEventHandler(IChannel sender, ChannelConfig config);
}
