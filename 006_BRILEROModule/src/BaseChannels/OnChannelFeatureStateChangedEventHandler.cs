/*
 * Handler signature reporting a channel, a feature, and whether it runs.
 */
using BRILERO.Module.Base;

namespace BRILERO.Module.BaseChannels
{
    public delegate void OnChannelFeatureStateChangedEventHandler(IChannel sender, FeatureType item, bool isRunning);
}
