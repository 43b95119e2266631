// Stands in for SelreFen.Application.Core.DateTimeEx of the SelreFen framework: a date and time
// of the device clock (SystemClock), with the device's 12/24-hour and date order settings.
using System;
using System.Globalization;

namespace SelreFen.Application.Core
{
    /// <summary>
    /// A date and time of the device clock.
    /// </summary>
    public class DateTimeEx
    {
        #region 字段
        private readonly DateTime value;
        #endregion

        #region 构造
        /// <summary>
        /// 0001-01-01 00:00:00.
        /// </summary>
        public DateTimeEx()
        {
        }

        /// <summary>
        /// The date at midnight.
        /// </summary>
        public DateTimeEx(int year, int month, int day)
            : this(year, month, day, 0, 0, 0)
        {
        }

        /// <summary>
        /// The date and time of day.
        /// </summary>
        public DateTimeEx(int year, int month, int day, int hour, int minute, int second)
        {
            value = new DateTime(year, month, day, hour, minute, second);
        }
        #endregion

        #region 属性
        /// <summary>
        /// The device clock now: this machine's time plus what SystemClock.SetSystemTime moved it by.
        /// </summary>
        public static DateTimeEx Now
        {
            get
            {
                DateTime now = DateTime.Now + SystemClock.Offset;
                return new DateTimeEx(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);
            }
        }

        /// <summary>
        /// Times are shown with 24 hours (true) or with AM/PM.
        /// </summary>
        public static bool Is24HourFormat { get; set; } = true;

        /// <summary>
        /// The order of the date parts, as the current culture's short date pattern ("MM/dd/yyyy", …).
        /// </summary>
        public static string DateFormat
        {
            get { return CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern; }
        }

        public int Year { get { return value.Year; } }
        public int Month { get { return value.Month; } }
        public int Day { get { return value.Day; } }
        public int Hour { get { return value.Hour; } }
        public int Minute { get { return value.Minute; } }
        public int Second { get { return value.Second; } }
        #endregion

        #region 方法
        /// <summary>
        /// The date in DateFormat's order.
        /// </summary>
        public string ToDateString()
        {
            return value.ToString(DateFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The time as "HH:mm:ss", or "hh:mm:ss AM/PM" when Is24HourFormat is off.
        /// </summary>
        public string ToTimeString()
        {
            return value.ToString(Is24HourFormat ? "HH:mm:ss" : "hh:mm:ss tt", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The same date and time as a DateTime.
        /// </summary>
        public static explicit operator DateTime(DateTimeEx dateTime)
        {
            return dateTime.value;
        }
        #endregion
    }
}
