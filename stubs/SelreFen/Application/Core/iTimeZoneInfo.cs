// Stands in for SelreFen.Application.Core.iTimeZoneInfo of the SelreFen framework: the device's
// time zones, named by their whole-hour UTC offset as the SCPI time format command gives it ("8", "-5").
using System.Collections.Generic;

namespace SelreFen.Application.Core
{
    /// <summary>
    /// A time zone of the device.
    /// </summary>
    public class iTimeZoneInfo
    {
        #region 字段
        private static List<iTimeZoneInfo> timeZoneInfoList;
        #endregion

        private iTimeZoneInfo(int offsetHours)
        {
            DisplayName = offsetHours.ToString();
        }

        /// <summary>
        /// The UTC offset in hours, as text.
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        /// The zones UTC-12 to UTC+14.
        /// </summary>
        public static List<iTimeZoneInfo> TimeZoneInfoList
        {
            get
            {
                if (timeZoneInfoList == null)
                {
                    timeZoneInfoList = new List<iTimeZoneInfo>();
                    for (int hours = -12; hours <= 14; hours++)
                        timeZoneInfoList.Add(new iTimeZoneInfo(hours));
                }
                return timeZoneInfoList;
            }
        }
    }
}
