/*
 * Stores channel settings and reads them back the way modules do when they connect. Temperature
 * settings are kept per function in files under the ChannelSettings profile folder, and pressure
 * settings are kept per serial number. Two small channel classes supply only what the settings
 * code reads: the supported features and, for the thermometer, a range in °C. A last test checks
 * that PressureConfig holds its own copies of the feature configs it is given.
 */
using System;
using System.IO;
using BRILERO.Module.Base;
using BRILERO.Module.BaseChannels;
using BRILERO.Module.ChannelConfigs;
using BRILERO.Module.Common;
using BRILERO.Module.Functions;
using SelreFen.Application.Core;
using Xunit;

namespace BRILERO.Tests.Model
{
    /// <summary>
    /// Channel settings stored per serial number and read back as the modules do on connect.
    /// </summary>
    public class ChannelSettingsTests
    {
        /// <summary>
        /// A bare channel with filter, tare and statistics switched on and a −200 to 850 °C range.
        /// </summary>
        private class Thermometer : BaseChannel
        {
            public Thermometer(FunctionType function) : base(Guid.NewGuid(), "CH", function, null, null)
            {
                FilterSupport = TareSupport = StatisticSupport = true;
                Range = new TRange(6, -200, 850, TemperatureUnit.C, "");
            }
        }

        /// <summary>
        /// A pressure channel that refuses every process value; these tests only need its settings.
        /// </summary>
        private class Gauge : PressureChannel
        {
            public Gauge() : base(Guid.NewGuid(), "PA", FunctionType.PM_ExtA, null, null)
            {
                FilterSupport = StableSupport = TareSupport = StatisticSupport = true;
            }

            public override bool SetProcessValues(PressureType dataPType, params double[] processValues)
            {
                return false;
            }
        }

        [Fact]
        public void TemperatureSettingsAreStoredUnderTheFunctionsFirstName()
        {
            // The path is relative to the working directory, and the folder is created before the
            // profile is saved into it.
            string folder = Path.Combine("FlashDisk", "BRILERO", "userdata", "Profiles", "Config", "ChannelSettings", "TM");
            Directory.CreateDirectory(folder);
            Thermometer channel = new Thermometer(FunctionType.RTD_DUAL);
            TemperatureMChannelSettings settings = TemperatureMChannelSettings.GetElectricChSettings(channel);
            settings.FilterConfig = new FilterConfig(FilterType.FirstOrder) { Enable = true, FirstOrderFilterFactor = 0.3 };
            Assert.True(TemperatureMChannelSettings.SaveProfile(channel.FunctionType, settings));
            // Saving for RTD_DUAL writes TM_RTD2.config.
            Assert.True(File.Exists(Path.Combine(folder, "TM_RTD2.config")));

            // A channel of type TM_RTD2 reads the profile that was just saved for RTD_DUAL.
            TemperatureMChannelSettings back = TemperatureMChannelSettings.GetElectricChSettings(new Thermometer(FunctionType.TM_RTD2));
            Assert.True(back.FilterConfig == settings.FilterConfig);
            // The tare was never set, so it reads back in °C, the unit of the channel's range.
            Assert.Equal(TemperatureUnit.C.Id, back.TareConfig.UnitID);
        }

        [Fact]
        public void PressureSettingsKeepGeneralAndAdvancedParts()
        {
            // A new serial number each run means nothing stored earlier is found.
            string sn = Guid.NewGuid().ToString("N");
            Gauge gauge = new Gauge();
            PressureChannelSettings s = PressureChannelSettings.GetPressureChSettings(gauge, sn);
            s.UnitID = PressureUnit.psi.Id;
            s.PType = PressureType.Absolute;
            s.TareConfig = new TareConfig(true, 1.5, PressureUnit.psi.Id);
            s.DataStatisticsConfig = new DataStatisticsConfig(true);
            Assert.True(PressureChannelSettings.SaveGeneralConfig(sn, s));
            // Both saves are made under the same serial number, and both parts must be restored.
            Assert.True(PressureChannelSettings.SaveAdvancedConfig(sn, s));

            // A new gauge with the same serial number gets back the unit, the pressure type, the
            // tare and the statistics switch.
            PressureChannelSettings back = PressureChannelSettings.GetPressureChSettings(new Gauge(), sn);
            Assert.Equal(PressureUnit.psi.Id, back.UnitID);
            Assert.Equal(PressureType.Absolute, back.PType);
            Assert.True(back.TareConfig == s.TareConfig);
            Assert.True(back.DataStatisticsConfig.Enable);
        }

        [Fact]
        public void PressureConfigCopiesTheFeatureConfigsItIsGiven()
        {
            FilterConfig filter = new FilterConfig(FilterType.Average);
            TareConfig tare = new TareConfig(false, 0, PressureUnit.kPa.Id);
            PressureConfig config = new PressureConfig(6, PressureUnit.kPa.Id, false, 3, PressureType.Gauge, filter, tare, null, new DataStatisticsConfig(false));
            // Changing the config's tare and filter must leave the caller's objects untouched.
            config.TareConfig.Enable = true;
            config.FilterConfig.FilterWindow = 50;
            Assert.False(tare.Enable);
            // The caller's average filter keeps its window of 10, so the config had changed a
            // copy.
            Assert.Equal(10, filter.FilterWindow);
            Assert.True(config.TareConfig != tare);
            // A null stable config stays null and is not replaced with a default.
            Assert.Null(config.StableConfig);
        }
    }
}
