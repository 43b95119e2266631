using System;
using System.IO;
using System.Text;
using BRILERO.Core;
using BRILERO.Module.Base;
using BRILERO.Module.Base.Configs;
using BRILERO.Module.BaseChannels;
using BRILERO.Module.Functions;
using Newtonsoft.Json.Linq;
using SelreFen.Application.Core;

namespace BRILERO.Module.ChannelConfigs
{
    /// <summary>
    /// Pressure channel settings per serial number. The general part (digits, unit, type, reading
    /// rate, tare) is stored in {Profiles_Config}\ChannelSettings\PressureChannelSettings\{sn}.config,
    /// the filter, stability and statistics configs through PressureChannelSettingsAdvanced.
    /// </summary>
    public class PressureChannelSettings : ChannelSettings
    {
        #region Fields
        private FilterConfig _filterConfig;
        private TareConfig _tareConfig;
        private StableConfig _stableConfig;
        private DataStatisticsConfig _dataStatisticsConfig;
        #endregion

        #region Properties
        /// <summary>
        /// Pressure unit id.
        /// </summary>
        public int UnitID { get; set; } = PressureUnit.kPa.Id;

        /// <summary>
        /// Gauge or absolute.
        /// </summary>
        public PressureType PType { get; set; } = PressureType.Gauge;

        /// <summary>
        /// Readings per second.
        /// </summary>
        public int PMReadingRate { get; set; } = 3;

        /// <summary>
        /// Whether the module's reading rate can be set.
        /// </summary>
        public bool CanSetReadRate { get; set; }

        /// <summary>
        /// Filter settings; a changed config raises the Filter feature change.
        /// </summary>
        public override FilterConfig FilterConfig
        {
            get { return _filterConfig; }
            set
            {
                if (value != null && _filterConfig != value)
                {
                    _filterConfig = value;
                    if (OnChannelFeatureSettingsChanged != null) OnChannelFeatureSettingsChanged(FeatureType.Filter);
                }
            }
        }

        /// <summary>
        /// Tare settings; a changed config raises the Tare feature change.
        /// </summary>
        public override TareConfig TareConfig
        {
            get { return _tareConfig; }
            set
            {
                if (value != null && _tareConfig != value)
                {
                    _tareConfig = value;
                    if (OnChannelFeatureSettingsChanged != null) OnChannelFeatureSettingsChanged(FeatureType.Tare);
                }
            }
        }

        /// <summary>
        /// Stability settings; a changed config raises the Stable feature change.
        /// </summary>
        public override StableConfig StableConfig
        {
            get { return _stableConfig; }
            set
            {
                if (value != null && _stableConfig != value)
                {
                    _stableConfig = value;
                    if (OnChannelFeatureSettingsChanged != null) OnChannelFeatureSettingsChanged(FeatureType.Stable);
                }
            }
        }

        /// <summary>
        /// Statistics settings; a changed config raises the Statistics feature change.
        /// </summary>
        public override DataStatisticsConfig DataStatisticsConfig
        {
            get { return _dataStatisticsConfig; }
            set
            {
                if (value != null && _dataStatisticsConfig != value)
                {
                    _dataStatisticsConfig = value;
                    if (OnChannelFeatureSettingsChanged != null) OnChannelFeatureSettingsChanged(FeatureType.Statistics);
                }
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Defaults for the channel: its digits and a disabled config for each supported feature.
        /// </summary>
        public PressureChannelSettings(PressureChannel channel) : base(channel.Digits)
        {
            Check(channel);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Fills every missing value from the channel defaults.
        /// </summary>
        private void Check(PressureChannel channel)
        {
            if (Digits == 0) Digits = channel.Digits;
            if (channel.FilterSupport && FilterConfig == null) FilterConfig = new FilterConfig(FilterType.Average);
            if (channel.TareSupport && TareConfig == null) TareConfig = new TareConfig(false, 0, UnitID);
            if (channel.StableSupport && StableConfig == null) StableConfig = new StableConfig(false, UnitID, 5, 0.005);
            if (channel.StatisticSupport && DataStatisticsConfig == null) DataStatisticsConfig = new DataStatisticsConfig(false);
        }

        private static string GetGeneralPath(string sn)
        {
            return string.Format(@"{0}\ChannelSettings\PressureChannelSettings\{1}.config", FilePath.Profiles_Config, sn).Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// The stored settings of the serial number, or the channel defaults where nothing (or
        /// nothing readable) is stored; never null.
        /// </summary>
        public static PressureChannelSettings GetPressureChSettings(PressureChannel channel, string sn)
        {
            PressureChannelSettings s = new PressureChannelSettings(channel);
            try
            {
                string path = GetGeneralPath(sn);
                if (File.Exists(path))
                {
                    JObject o = JObject.Parse(File.ReadAllText(path, Encoding.UTF8));
                    s.Digits = o.Value<int>("Digits");
                    s.UnitID = o.Value<int>("UnitID");
                    s.PType = (PressureType)o.Value<int>("PType");
                    s.PMReadingRate = o.Value<int>("PMReadingRate");
                    s.CanSetReadRate = o.Value<bool>("CanSetReadRate");
                    if (o["TareConfig"] != null && o["TareConfig"].Type == JTokenType.Object) s.TareConfig = o["TareConfig"].ToObject<TareConfig>();
                }
                PressureChannelSettingsAdvanced adv;
                if (PressureChannelSettingsAdvanced.LoadProfile(channel, sn, out adv))
                {
                    s.FilterConfig = adv.FilterConfig;
                    s.StableConfig = adv.StableConfig;
                    s.DataStatisticsConfig = adv.DataStatisticsConfig;
                }
            }
            catch
            {
                // Unreadable settings leave the defaults of the fields not yet read.
            }
            s.Check(channel);
            return s;
        }

        /// <summary>
        /// Stores the general part; false when it cannot be written.
        /// </summary>
        public static bool SaveGeneralConfig(string sn, PressureChannelSettings s)
        {
            try
            {
                JObject o = new JObject
                {
                    ["Digits"] = s.Digits,
                    ["UnitID"] = s.UnitID,
                    ["PType"] = (int)s.PType,
                    ["PMReadingRate"] = s.PMReadingRate,
                    ["CanSetReadRate"] = s.CanSetReadRate,
                    ["TareConfig"] = s.TareConfig == null ? null : JToken.FromObject(s.TareConfig),
                };
                string path = GetGeneralPath(sn);
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                File.WriteAllText(path, o.ToString(), Encoding.UTF8);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Stores the filter, stability and statistics configs; false when they cannot be written.
        /// </summary>
        public static bool SaveAdvancedConfig(string sn, PressureChannelSettings s)
        {
            return DeviceComponentSettingsAdvanced.SaveProfile(sn, new PressureChannelSettingsAdvanced(s));
        }
        #endregion
    }
}
