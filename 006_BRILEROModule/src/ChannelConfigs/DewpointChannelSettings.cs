/*
 * Builds, loads and saves the per-channel processing settings (filter, stability, statistics) for
 * a DewpointChannel. A fresh instance starts from defaults chosen by which features the channel
 * reports as supported. GetDewpointChSettings loads stored values through
 * DewpointChannelSettingsAdvanced, copies them in with the private constructor and then lets Check
 * fill any gaps. SaveProfile wraps the settings back into that class to store them. The three
 * overridden properties replace the base class's null stubs with real backing fields, and they
 * raise OnChannelFeatureSettingsChanged when a different, non-null value is assigned.
 */
using BRILERO.Module.Base;
using BRILERO.Module.BaseChannels;
using BRILERO.Module.Functions;
using Newtonsoft.Json;
using System.Linq;
using SelreFen.Application.Core;

namespace BRILERO.Module.ChannelConfigs {
    public class DewpointChannelSettings : ChannelSettings {
        #region Field&Property
        /// <summary>
        /// 获取或设置滤波设置
        /// </summary>
        public override FilterConfig FilterConfig {
            get {
                return _filterConfig;
            }
            set {
                // Null is ignored, so once the filter config is set it can't be cleared through
                // this property. A change is detected with FilterConfig's != operator, and only
                // then does the Filtering notification go out.
                if (value != null && _filterConfig != value) {
                    _filterConfig = value;
                    if (OnChannelFeatureSettingsChanged != null) OnChannelFeatureSettingsChanged(FeatureType.Filtering);
                }
            }
        }
        private FilterConfig _filterConfig = null;

        /// <summary>
        /// 获取或设置稳定度设置
        /// </summary>
        public override StableConfig StableConfig {
            get {
                return _stableConfig;
            }
            set {
                // Same rule as the filter setter: null or an equal value leaves the field alone
                // and raises nothing.
                if (value != null && _stableConfig != value) {
                    _stableConfig = value;
                    if (OnChannelFeatureSettingsChanged != null) OnChannelFeatureSettingsChanged(FeatureType.Stabilize);
                }
            }
        }
        private StableConfig _stableConfig = null;

        /// <summary>
        /// 获取或设置统计设置
        /// </summary>
        public override DataStatisticsConfig DataStatisticsConfig {
            get {
                return _dataStatisticsConfig;
            }
            set {
                if (value != null && value != _dataStatisticsConfig) {
                    _dataStatisticsConfig = value;
                    if (OnChannelFeatureSettingsChanged != null) OnChannelFeatureSettingsChanged(FeatureType.Statistic);
                }
            }
        }
        private DataStatisticsConfig _dataStatisticsConfig = null;
        #endregion Field&Property

        #region Constructor
        public DewpointChannelSettings() {
        }

        /// <summary>
        /// Defaults for a fresh channel: Digits comes from the channel, and each feature config is
        /// created only when the channel supports it, so unsupported features stay null. No change
        /// event fires here, because the handler field is still null during construction.
        /// </summary>
        public DewpointChannelSettings(DewpointChannel channel) : base(channel.Digits) {
            if (channel.FilterSupport) FilterConfig = new FilterConfig(FilterType.Average);
            if (channel.StableSupport) StableConfig = new StableConfig(false, GeneralUnit.Celsius.Id, 5, 0.005);
            if (channel.StatisticSupport) DataStatisticsConfig = new DataStatisticsConfig(false);
        }

        /// <summary>
        /// This constructor passes no digits to the base, so Digits stays 0 here and LoadProfile
        /// relies on Check afterwards to copy it from the channel. With stored settings, a null
        /// stored entry is dropped by the setters, and that property stays null until Check runs.
        /// </summary>
        private DewpointChannelSettings(DewpointChannel channel, DewpointChannelSettingsAdvanced setting) {
            if (setting == null) {
                if (channel.FilterSupport) FilterConfig = new FilterConfig(FilterType.Average);
                if (channel.StableSupport) StableConfig = new StableConfig(false, GeneralUnit.Celsius.Id, 5, 0.005);
                if (channel.StatisticSupport) DataStatisticsConfig = new DataStatisticsConfig(false);
            } else {
                FilterConfig = setting.FilterConfig;
                StableConfig = setting.StableConfig;
                DataStatisticsConfig = setting.DataStatisticsConfig;
            }
        }

        /// <summary>
        /// Repairs a loaded instance in place. A Digits of 0 becomes channel.Digits, and each
        /// supported feature whose config is still null gets a default. Returns false if anything
        /// had to be filled in and true if nothing changed; sn is not read.
        /// </summary>
        private bool Check(DewpointChannel channel, string sn) {
            bool isRight = true;
            if (Digits == 0) {
                Digits = channel.Digits;
                isRight = false;
            }
            if (channel.FilterSupport && FilterConfig == null) {
                FilterConfig = new FilterConfig(FilterType.Average);
                isRight = false;
            }
            if (channel.StableSupport && StableConfig == null) {
                StableConfig = new StableConfig(GeneralUnit.Celsius.Id, 5, 0.005);
                isRight = false;
            }
            if (channel.StatisticSupport && DataStatisticsConfig == null) {
                DataStatisticsConfig = new DataStatisticsConfig(false);
                isRight = false; ;
            }

            return isRight;
        }

        /// <summary>
        /// config gets defaults before the try. If loading throws, the caller still receives a
        /// usable default instance while the method returns false.
        /// </summary>
        private static bool LoadProfile(DewpointChannel channel, string sn, out DewpointChannelSettings config) {
            config = new DewpointChannelSettings(channel);
            try {
                DewpointChannelSettingsAdvanced chSettingAdv;
                DewpointChannelSettingsAdvanced.LoadProfile(channel, sn, out chSettingAdv);
                config = new DewpointChannelSettings(channel, chSettingAdv);
                if (config != null) config.Check(channel, sn);
                else config = new DewpointChannelSettings(channel);
                return config != null;
            } catch {
                return false;
            }
        }

        /// <summary>
        /// Any exception while converting or storing is swallowed and reported as false.
        /// </summary>
        public static bool SaveProfile(string sn, DewpointChannelSettings config) {
            try {
                DewpointChannelSettingsAdvanced chSettingAdv = new DewpointChannelSettingsAdvanced(config);
                return DewpointChannelSettingsAdvanced.SaveProfile(sn, chSettingAdv);
            } catch {
                return false;
            }
        }

        /// <summary>
        /// The success flag from LoadProfile is discarded, so the result is never null: it is
        /// either the loaded and checked settings or the defaults when loading failed.
        /// </summary>
        public static DewpointChannelSettings GetDewpointChSettings(DewpointChannel channel, string sn) {
            DewpointChannelSettings result = null;
            LoadProfile(channel, sn, out result);
            return result;
        }
        #endregion Constructor
    }
}
