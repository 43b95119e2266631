using System;
using BRILERO.Module.Base.Configs;

namespace BRILERO.Module.ChannelConfigs
{
    /// <summary>
    /// Storage form of PressureChannelSettings' filter, stability and statistics configs, per serial
    /// number.
    /// </summary>
    [Serializable]
    internal class PressureChannelSettingsAdvanced : DeviceComponentSettingsAdvanced
    {
        public PressureChannelSettingsAdvanced()
        {
        }

        public PressureChannelSettingsAdvanced(PressureChannelSettings chSettings) : base(chSettings)
        {
        }
    }
}
