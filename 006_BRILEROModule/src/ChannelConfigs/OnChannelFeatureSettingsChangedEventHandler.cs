/*
 * Handler signature receiving only the FeatureType whose settings were replaced.
 */
using BRILERO.Module.Base;

namespace BRILERO.Module.ChannelConfigs
{
    public delegate void OnChannelFeatureSettingsChangedEventHandler(FeatureType item);
}
