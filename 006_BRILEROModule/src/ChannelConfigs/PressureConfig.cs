using BRILERO.Module.Functions;
using SelreFen.Application.Core;

namespace BRILERO.Module.ChannelConfigs
{
    /// <summary>
    /// Configuration of a pressure channel. The feature configs are copies, so a caller editing
    /// them in place leaves the channel's settings as they are until SetConfig.
    /// </summary>
    public class PressureConfig : ChannelConfig
    {
        #region Properties
        /// <summary>
        /// Digits shown.
        /// </summary>
        public int Digits { get; set; }

        /// <summary>
        /// Pressure unit id.
        /// </summary>
        public int UnitID { get; set; }

        /// <summary>
        /// Whether the module's reading rate can be set.
        /// </summary>
        public bool CanSetReadRate { get; set; }

        /// <summary>
        /// Readings per second.
        /// </summary>
        public int PMReadingRate { get; set; }

        /// <summary>
        /// Gauge or absolute.
        /// </summary>
        public PressureType PType { get; set; }

        /// <summary>
        /// Filter settings.
        /// </summary>
        public FilterConfig FilterConfig { get; set; }

        /// <summary>
        /// Tare settings.
        /// </summary>
        public TareConfig TareConfig { get; set; }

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
        public PressureConfig(int digits, int unitId, bool canSetReadRate, int readingRate, PressureType pType,
            FilterConfig filter, TareConfig tare, StableConfig stable, DataStatisticsConfig statistics)
        {
            Digits = digits;
            UnitID = unitId;
            CanSetReadRate = canSetReadRate;
            PMReadingRate = readingRate;
            PType = pType;
            FilterConfig = filter == null ? null : new FilterConfig(filter);
            TareConfig = tare == null ? null : new TareConfig(tare);
            StableConfig = stable == null ? null : new StableConfig(stable);
            DataStatisticsConfig = statistics == null ? null : new DataStatisticsConfig(statistics.Enable);
        }
        #endregion
    }
}
