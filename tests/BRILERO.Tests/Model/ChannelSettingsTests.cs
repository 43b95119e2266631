using System;
using System.Drawing;
using BRILERO.Module.Base;
using BRILERO.Module.BaseChannels;
using BRILERO.Module.ChannelConfigs;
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
        private class Probe : HumidityChannel
        {
            public Probe() : base(Guid.NewGuid(), "HA", FunctionType.HM_ExtA, null, null)
            {
                FilterSupport = StableSupport = StatisticSupport = true;
            }
        }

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
        public void HumiditySettingsSurviveAReload()
        {
            string sn = Guid.NewGuid().ToString("N");
            Probe probe = new Probe();
            HumidityChannelSettings settings = HumidityChannelSettings.GetHumidityChSettings(probe, sn);
            Assert.False(settings.FilterConfig.Enable);
            settings.FilterConfig = new FilterConfig(FilterType.FirstOrder) { Enable = true, FirstOrderFilterFactor = 0.2 };
            settings.StableConfig = new StableConfig(true, GeneralUnit.Percent.Id, 8, 0.5);
            Assert.True(HumidityChannelSettings.SaveProfile(sn, settings));

            HumidityChannelSettings back = HumidityChannelSettings.GetHumidityChSettings(new Probe(), sn);
            Assert.True(back.FilterConfig == settings.FilterConfig);
            Assert.Equal(8, back.StableConfig.StableTimeSeconds);
            Assert.False(back.DataStatisticsConfig.Enable);
        }

        [Fact]
        public void PressureSettingsKeepGeneralAndAdvancedParts()
        {
            string sn = Guid.NewGuid().ToString("N");
            Gauge gauge = new Gauge();
            PressureChannelSettings s = PressureChannelSettings.GetPressureChSettings(gauge, sn);
            s.UnitID = PressureUnit.psi.Id;
            s.PType = PressureType.Absolute;
            s.TareConfig = new TareConfig(true, 1.5, PressureUnit.psi.Id);
            s.DataStatisticsConfig = new DataStatisticsConfig(true);
            Assert.True(PressureChannelSettings.SaveGeneralConfig(sn, s));
            Assert.True(PressureChannelSettings.SaveAdvancedConfig(sn, s));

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
            config.TareConfig.Enable = true;
            config.FilterConfig.FilterWindow = 50;
            Assert.False(tare.Enable);
            Assert.Equal(10, filter.FilterWindow);
            Assert.True(config.TareConfig != tare);
            Assert.Null(config.StableConfig);
        }
    }
}
