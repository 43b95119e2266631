using BRILERO.Module.Base;
using BRILERO.Module.Functions;
using Newtonsoft.Json;

namespace BRILERO.Module.ChannelConfigs {
    /// <summary>
    /// 通道数据源的设置
    /// </summary>
    public abstract class ChannelSettings {
        /// <summary>
        /// 获取或设置数据源显示值的小数位数（若为0使用标称值的分辨率）
        /// </summary>
        public int Digits { get; set; }

        /// <summary>
        /// 表示带有任意一种数据处理函数的通道配置
        /// </summary>
        public virtual FilterConfig FilterConfig {
            // Base getters return null and setters drop the value, so any feature a subclass does
            // not override reads as absent.
            get { return null; }
            set { }
        }

        /// <summary>
        /// 表示带有任意一种数据处理函数的通道配置
        /// </summary>
        public virtual StableConfig StableConfig {
            get { return null; }
            set { }
        }

        /// <summary>
        /// 表示带有任意一种数据处理函数的通道配置
        /// </summary>
        public virtual TareConfig TareConfig {
            get { return null; }
            set { }
        }

        /// <summary>
        /// 表示带有任意一种数据处理函数的通道配置
        /// </summary>
        public virtual DataStatisticsConfig DataStatisticsConfig {
            get { return null; }
            set { }
        }

        /// <summary>
        /// 表示带有任意一种数据处理函数的通道配置
        /// </summary>
        public virtual ScaleConfig ScaleConfig {
            get { return null; }
            set { }
        }

        /// <summary>
        /// Kept out of JSON so only the settings values are stored, never the subscriber.
        /// </summary>
        [JsonIgnore]
        public OnChannelFeatureSettingsChangedEventHandler OnChannelFeatureSettingsChanged = null;
        /// <summary>
        /// 初始化 <see cref="ChannelSettings"/> 类的新实例。
        /// </summary>
        public ChannelSettings() {
        }

        /// <summary>
        /// 初始化 <see cref="ChannelSettings"/> 类的新实例。
        /// </summary>
        public ChannelSettings(int digits) {
            // A value of 0 is later taken as "use the channel's own digits" when the settings are
            // checked.
            Digits = digits;
        }
    }
}
