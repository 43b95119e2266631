using BRILERO.Module.Functions;

namespace BRILERO.Module.ChannelConfigs
{
    /// <summary>
    /// Configuration of a humidity channel (copies of the feature configs).
    /// </summary>
    public class HumidityConfig : ChannelConfig
    {
        #region Properties
        /// <summary>
        /// Digits shown.
        /// </summary>
        public int Digits { get; set; }

        /// <summary>
        /// Filter settings.
        /// </summary>
        public FilterConfig FilterConfig { get; set; }

        /// <summary>
        /// Stability settings.
        /// </summary>
        public StableConfig StableConfig { get; set; }

        /// <summary>
        /// Statistics settings.
        /// </summary>
        public DataStatisticsConfig DataStatisticsConfig { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// A configuration holding copies of the feature configs (null stays null).
        /// </summary>
        public HumidityConfig(int digits, FilterConfig filter, StableConfig stable, DataStatisticsConfig statistics)
        {
            Digits = digits;
            FilterConfig = filter == null ? null : new FilterConfig(filter);
            StableConfig = stable == null ? null : new StableConfig(stable);
            DataStatisticsConfig = statistics == null ? null : new DataStatisticsConfig(statistics.Enable);
        }
        #endregion
    }
}
