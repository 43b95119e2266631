// Stands in for SelreFen.Application.Core.TimeZoneEx of the SelreFen framework. Setting the zone is
// recorded (a log line and the value read back), never applied to this machine.
using System;
using SelreFen.IO.Log;

namespace SelreFen.Application.Core
{
    /// <summary>
    /// The device's time zone.
    /// </summary>
    public static class TimeZoneEx
    {
        #region 字段
        private static iTimeZoneInfo systemTimeZone;
        #endregion

        /// <summary>
        /// The device's zone; at first the one of this machine's whole-hour UTC offset.
        /// </summary>
        public static iTimeZoneInfo SystemTimeZone
        {
            get
            {
                if (systemTimeZone == null)
                    systemTimeZone = iTimeZoneInfo.TimeZoneInfoList.Find(tz => tz.DisplayName == TimeZoneInfo.Local.BaseUtcOffset.Hours.ToString());
                return systemTimeZone;
            }
            set
            {
                systemTimeZone = value;
                LogHelper.WriteInfo(typeof(TimeZoneEx), string.Format("SystemTimeZone {0} (recorded, not applied)", value.DisplayName));
            }
        }
    }
}
