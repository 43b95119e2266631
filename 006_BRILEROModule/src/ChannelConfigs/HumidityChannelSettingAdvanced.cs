/*
 * Serializable form of HumidityChannelSettings for profiles; it adds no members and hands all
 * copying to the DeviceComponentSettingsAdvanced base constructor.
 */
using BRILERO.Module.Base.Configs;
using BRILERO.Module.BaseChannels;
using BRILERO.Module.Common;
using BRILERO.Module.Functions;
using Newtonsoft.Json;
using System;

namespace BRILERO.Module.ChannelConfigs {
    [Serializable]
    internal class HumidityChannelSettingAdvanced : DeviceComponentSettingsAdvanced {
        public HumidityChannelSettingAdvanced() {
        }

        public HumidityChannelSettingAdvanced(HumidityChannelSettings chSettings) : base(chSettings) {
        }
    }
}
