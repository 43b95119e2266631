/*
 * Caches the latest readings of a smart battery and derives display text and warning flags from
 * them. Most setters are internal, so only code in the same assembly can write readings;
 * IsBatteryOk and FailedCount are public. Setting IsBatteryOk to false, either directly or by
 * marking the battery offline, clears capacity, temperature, current, voltage and the failure
 * counter in one step. LifePercent, IsLowVoltage, IsLifeTooLow and the text properties are
 * recomputed from the stored values on every read.
 */
using System;

namespace BRILERO.Core.Power
{
    public class BatteryStatusInfo
    {
        private bool isACOnline = false;
        /// <summary>
        /// 获取交流电使用情况
        /// </summary>
        public bool IsACOnline
        {
            get { return isACOnline; }
            internal set { isACOnline = value; }
        }

        private bool isBatteryOnline = false;
        /// <summary>
        /// 获取或设置电池是否在线
        /// </summary>

        public bool IsBatteryOnline
        {
            get { return isBatteryOnline; }
            internal set
            {
                // Only a change from online to offline triggers the reset; setting false twice
                // resets once.
                if (isBatteryOnline != value)
                {
                    isBatteryOnline = value;
                    if (!isBatteryOnline)
                        IsBatteryOk = false;
                }
            }
        }

        private bool isBatteryOk = false;
        /// <summary>
        /// 电池是否能正常工作
        /// </summary>
        public bool IsBatteryOk
        {
            get { return isBatteryOk; }
            set
            {
                isBatteryOk = value;
                // The reset zeros every measured value, so after a failure LifePercent becomes 0
                // and IsLowVoltage becomes true because Voltage is 0.
                if (!isBatteryOk)
                {
                    RemainingCapacity = 0;
                    FullCapacity = 0;
                    Temperature = 0;
                    Current = 0;
                    Voltage = 0;

                    failedCount = 0;
                }
            }
        }


        private int failedCount = 0;
        /// <summary>
        /// 获取或设置电池通信失败次计数
        /// </summary>
        public int FailedCount
        {
            get { return failedCount; }
            set
            {
                failedCount = value;
                // The counter wraps instead of saturating: setting 6 stores 0, so non-negative
                // counts stay between 0 and 5.
                if (failedCount > 5)
                    failedCount = 0;
            }
        }

        private int specificationInfo = 0;
        /// <summary>
        /// 智能电池使用规范符合性信息
        /// </summary>
        public int SpecificationInfo
        {
            get { return specificationInfo; }
            internal set { specificationInfo = value; }
        }


        private UInt16 status = 0;
        public UInt16 Status
        {
            get { return status; }
            internal set { status = value; }
        }
        /// <summary>
        /// 正在充电
        /// </summary>
        public bool IsCharging
        {
            // The charging flag is active-low: bit 0x40 cleared means charging. For example,
            // Status 0x0040 reports not charging and 0x0000 reports charging.
            get { return (Status & 0x40) == 0; }
        }

        /// <summary>
        /// 充电完毕
        /// </summary>
        public bool IsFullyCharged
        {
            // Bit 0x20 set means fully charged; this bit and the charging bit are tested
            // independently.
            get { return (Status & 0x20) == 0x20; }
        }

        private int sn = 0;
        /// <summary>
        /// 获取或设置智能电池序列号
        /// </summary>
        public int SerialNumber
        {
            get { return sn; }
            internal set { sn = value; }
        }

        /// <summary>
        /// Holds the construction time until a real date is assigned.
        /// </summary>
        private DateTime manufactureDate = DateTime.UtcNow;
        /// <summary>
        /// 获取或设置智能电池的生产日期
        /// 起始日期为1980年1月1日
        /// </summary>
        public DateTime ManufactureDate
        {
            get { return manufactureDate; }
            internal set { manufactureDate = value; }
        }

        private UInt16 remainingCapacity = 0;
        /// <summary>
        /// 当前剩余容量
        /// </summary>
        public UInt16 RemainingCapacity
        {
            get { return remainingCapacity; }
            internal set { remainingCapacity = value; }
        }

        public string RemainingCapacityText
        {
            get { return string.Format("{0:d}", RemainingCapacity); }
        }

        /// <summary>
        /// 获得生命百分比，取值范围：0~100
        /// </summary>
        public byte LifePercent
        {
            get
            {
                return GetLifePercent(RemainingCapacity, FullCapacity);
            }
        }

        /// <summary>
        /// 计算电池生命值
        /// </summary>
        /// <param name="remainingCapacity">剩余容量</param>
        /// <param name="fullCapacity">满电量</param>
        public static byte GetLifePercent(UInt16 remainingCapacity, UInt16 fullCapacity)
        {
            // A zero full capacity returns 0 instead of dividing by zero.
            if (fullCapacity > 0)
            {
                // Rounds to one decimal and then truncates. For example, 1200/1500 gives 80.0 and
                // returns 80, 2/3 gives 66.7 and returns 66, and 1499/1500 gives 99.9 and returns
                // 100. A remaining capacity above full, such as 1600/1500, also returns 100.
                float percent = (float)Math.Round((double)(remainingCapacity * 100f / fullCapacity), 1);
                if (percent >= 99.9)
                    return 100;
                else
                    return (Byte)percent;
            }
            else
                return 0;
        }

        private UInt16 fullCapacity = 0;
        /// <summary>
        /// 满电量容量，实际反映电池使用了多长时间
        /// </summary>
        public UInt16 FullCapacity
        {
            get { return fullCapacity; }
            internal set { fullCapacity = value; }
        }

        public string FullCapacityText
        {
            get { return string.Format("{0:d}", FullCapacity); }
        }


        public bool IsLifeTooLow
        {
            // A remaining capacity of 0, as after a reset, is not reported as too low; only values
            // from 1 to 149 are.
            get { return RemainingCapacity > 0 && RemainingCapacity < 150; }
        }

        /// <summary>
        /// 电压偏低
        /// </summary>
        public bool IsLowVoltage
        {
            // Voltage is in millivolts, so 3299 is below the 3.3 V limit and 3300 is not.
            get { return Voltage / 1000.0f < 3.3; }
        }

        private int voltage = 0;
        /// <summary>
        /// 输出电压
        /// mV
        /// </summary>
        public int Voltage
        {
            get { return voltage; }
            internal set { voltage = value; }
        }

        public string VoltageText
        {
            // Shows millivolts as volts with two decimals; for example, 3712 gives 3.71.
            get { return string.Format("{0:f2}", Voltage * 0.001f); }
        }

        private int current = 0;
        /// <summary>
        /// 充放电电流
        /// </summary>
        public int Current
        {
            get { return current; }
            internal set { current = value; }
        }


        public string CurrentText
        {
            get 
            {
                // Splits the signed current into a positive part and a negative part; for example,
                // -250 gives "0/-250" and 420 gives "420/0".
                int up = Current > 0 ? Current : 0;
                int down = Current < 0 ? Current : 0;
                return string.Format("{0:d}/{1:d}", up, down);
            }
        }

        private float temperature = 0;
        /// <summary>
        /// 摄氏温度
        /// </summary>
        public float Temperature
        {
            get { return temperature; }
            internal set { temperature = value; }
        }

        public string TemperatureText
        {
            get { return SelreFen.Conversion.TextConverter.Format((double)Temperature, 2); }
        }


        private UInt32 cycleCount = 0;
        /// <summary>
        /// 使用寿命，充放电次数
        /// </summary>
        public UInt32 CycleCount
        {
            get { return cycleCount; }
            internal set { cycleCount = value; }
        }


        private int availableRunTime = 0;
        /// <summary>
        /// 可供使用时间
        /// </summary>
        public int AvailableRunTime
        {
            get { return availableRunTime; }
            internal set { availableRunTime = value; }
        }

        private int remainingTimeForChargingToFull = 0;
        /// <summary>
        /// 获取、设置充满电还需时间
        /// </summary>
        public int RemainingTimeForChargingToFull
        {
            get { return remainingTimeForChargingToFull; }
            internal set { remainingTimeForChargingToFull = value; }
        }

    }
}
