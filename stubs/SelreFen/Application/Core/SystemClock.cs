// Stands in for SelreFen.Application.Core.SystemClock of the SelreFen framework. Setting the
// clock is recorded (a log line and an offset DateTimeEx.Now adds), never applied to this machine.
using System;
using System.Threading;
using SelreFen.IO.Log;

namespace SelreFen.Application.Core
{
    /// <summary>
    /// The device clock.
    /// </summary>
    public static class SystemClock
    {
        #region 字段
        private static OnDateTimeChangedHandler onDateTimeChanged;
        private static Timer timer;
        #endregion

        /// <summary>
        /// How far the device clock was set away from this machine's clock.
        /// </summary>
        internal static TimeSpan Offset { get; private set; }

        /// <summary>
        /// Raised every second with the device time, and at once when the clock is set.
        /// </summary>
        public static event OnDateTimeChangedHandler OnDateTimeChanged
        {
            add
            {
                onDateTimeChanged += value;
                if (timer == null)
                    timer = new Timer(delegate { Raise(); }, null, 1000, 1000);
            }
            remove { onDateTimeChanged -= value; }
        }

        /// <summary>
        /// Sets the device clock; true when set.
        /// </summary>
        public static bool SetSystemTime(DateTimeEx dateTime)
        {
            Offset = (DateTime)dateTime - DateTime.Now;
            LogHelper.WriteInfo(typeof(SystemClock), string.Format("SetSystemTime {0:yyyy-MM-dd HH:mm:ss} (recorded, not applied)", (DateTime)dateTime));
            Raise();
            return true;
        }

        private static void Raise()
        {
            OnDateTimeChangedHandler handler = onDateTimeChanged;
            if (handler != null)
                handler(null, DateTimeEx.Now);
        }
    }
}
