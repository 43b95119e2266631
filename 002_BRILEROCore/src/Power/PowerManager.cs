using System;
using System.Threading;
using BRILERO.Core.Platform;
using BRILERO.Core.Settings;

namespace BRILERO.Core.Power
{
    /// <summary>
    /// Battery state and the power-saving timers. Once a second the battery is read and, while the
    /// manager is enabled, the idle time is counted: after the backlight timeout the backlight goes
    /// off; on battery, after the sleep timeout the device sleeps and after the power-off timeout it
    /// powers off (sleep and power-off are recorded in Platform.log; this machine is never put to
    /// sleep). The adapter state is the board's adapter line (Gpios); the battery stands in for the
    /// device's 1-cell smart pack: 3000 mAh, 80 % at start, charging at 1 mAh/s on the adapter until
    /// full and discharging without it.
    /// </summary>
    public static class PowerManager
    {
        #region 常量
        /// <summary>
        /// Battery percent at or below which a battery without adapter counts as low.
        /// </summary>
        public const int LOW_POWER_PERCENT = 10;

        private const ushort PACK_CAPACITY = 3000;
        private const ushort STATUS_FULLY_CHARGED = 0x20;
        private const ushort STATUS_DISCHARGING = 0x40;
        #endregion

        #region 字段
        private static readonly object sync = new object();
        private static readonly Timer timer;
        private static bool enabled = true;
        private static int idleSeconds;
        private static bool sleeping;
        private static bool poweredOff;
        private static uint brightnessBeforeOff;
        #endregion

        #region 属性
        /// <summary>
        /// The battery state, updated once a second.
        /// </summary>
        public static BatteryStatusInfo BatteryInfo { get; private set; }
        #endregion

        #region 事件
        /// <summary>
        /// Raised when a reading changes the battery state.
        /// </summary>
        public static event OnBatteryStatusInfoChangedEventHandler OnBatteryStatusInfoChanged;
        #endregion

        #region 构造
        static PowerManager()
        {
            BatteryInfo = new BatteryStatusInfo
            {
                IsACOnline = true,
                IsBatteryOnline = true,
                IsBatteryOk = true,
                FullCapacity = PACK_CAPACITY,
                RemainingCapacity = PACK_CAPACITY * 8 / 10,
                Voltage = 3900,
                Temperature = 25,
            };
            timer = new Timer(OnTick, null, 1000, 1000);
        }
        #endregion

        #region 方法
        /// <summary>
        /// Whether the battery runs the device and is at or below LOW_POWER_PERCENT.
        /// </summary>
        public static bool IsBatteryLowPower(BatteryStatusInfo info)
        {
            return info != null && info.IsBatteryOnline && info.IsBatteryOk && !info.IsACOnline && info.LifePercent <= LOW_POWER_PERCENT;
        }

        /// <summary>
        /// User activity: the idle time starts again and a backlight switched off by the timer comes
        /// back on (wakeUp also ends a sleep).
        /// </summary>
        public static void ResetStandByTimeout(bool wakeUp)
        {
            lock (sync)
            {
                idleSeconds = 0;
                if (BackLight.Percent == 0 && brightnessBeforeOff > 0)
                {
                    BackLight.SetBackLightPercent(brightnessBeforeOff);
                    brightnessBeforeOff = 0;
                }
                if (wakeUp && sleeping)
                {
                    sleeping = false;
                    PlatformHelper.Record("WakeUp");
                }
            }
        }

        /// <summary>
        /// Switches the power-saving timers on or off (the battery is read either way).
        /// </summary>
        public static void SetPowerManagerEnabled(bool enable)
        {
            lock (sync)
            {
                enabled = enable;
                idleSeconds = 0;
            }
        }

        private static void OnTick(object state)
        {
            bool changed = ReadBattery();
            if (changed && OnBatteryStatusInfoChanged != null) OnBatteryStatusInfoChanged(null, BatteryInfo);
            lock (sync)
            {
                if (!enabled || poweredOff) return;
                idleSeconds++;
                int backlightOff = Option(SystemSettings.BacklightOffTimeoutOptions, SystemSettings.AutoBacklightOffOption);
                if (backlightOff <= 0 || idleSeconds < backlightOff) return;
                if (BackLight.Percent > 0)
                {
                    brightnessBeforeOff = BackLight.Percent;
                    BackLight.SetBackLightOff();
                }
                if (BatteryInfo.IsACOnline) return;
                int sleep = Option(SystemSettings.AutoSleepTimeoutOptions, SystemSettings.AutoSleepOption);
                if (sleep <= 0 || idleSeconds < backlightOff + sleep) return;
                if (!sleeping)
                {
                    sleeping = true;
                    PlatformHelper.Record("Sleep");
                }
                int powerOff = Option(SystemSettings.PowerOffTimeoutOptions, SystemSettings.PowerOffOption);
                if (powerOff > 0 && idleSeconds >= backlightOff + sleep + powerOff)
                {
                    poweredOff = true;
                    PlatformHelper.Record("PowerOff");
                }
            }
        }

        private static int Option(int[] options, int index)
        {
            return index >= 0 && index < options.Length ? options[index] : 0;
        }

        /// <summary>
        /// One reading of the pack; true when its state changed.
        /// </summary>
        private static bool ReadBattery()
        {
            bool acBefore = BatteryInfo.IsACOnline;
            BatteryStatusInfo b = BatteryInfo;
            b.IsACOnline = Gpios.IsAdapterOnline;
            ushort before = b.RemainingCapacity;
            ushort statusBefore = b.Status;
            if (b.IsACOnline && b.RemainingCapacity < b.FullCapacity)
            {
                b.RemainingCapacity++;
                b.Current = 1000;
            }
            else if (!b.IsACOnline && b.RemainingCapacity > 0)
            {
                b.RemainingCapacity--;
                b.Current = -300;
            }
            else
            {
                b.Current = 0;
            }
            b.Status = (ushort)((b.IsACOnline ? 0 : STATUS_DISCHARGING) | (b.RemainingCapacity >= b.FullCapacity ? STATUS_FULLY_CHARGED : 0));
            b.Voltage = 3300 + 900 * b.RemainingCapacity / b.FullCapacity;
            return acBefore != b.IsACOnline || before != b.RemainingCapacity || statusBefore != b.Status;
        }
        #endregion
    }
}
