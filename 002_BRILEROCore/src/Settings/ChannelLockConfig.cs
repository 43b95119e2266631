using System;
using System.Linq;
using SelreFen.IO.Profile;

namespace BRILERO.Core.Settings
{
    /// <summary>
    /// Channel lock: when enabled, a temperature channel accepts only the sensor serial numbers
    /// listed for it in ChannelLock.Config ("[CH1]" / "[CH2]", key SN, comma-separated).
    /// </summary>
    public class ChannelLockConfig
    {
        #region 字段
        private static readonly ChannelLockConfig entity = new ChannelLockConfig();
        private readonly iProfile profile = new iProfile(string.Format("{0}\\ChannelLock.Config", FilePath.Profiles_Config));
        #endregion

        #region 属性
        /// <summary>
        /// The single instance.
        /// </summary>
        public static ChannelLockConfig Entity
        {
            get { return entity; }
        }

        /// <summary>
        /// Whether the lock is on (off when the file does not say so).
        /// </summary>
        public bool ChannelLockEnable
        {
            get
            {
                bool b;
                return bool.TryParse(profile.GetValue("General", "ChannelLockEnable"), out b) && b;
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// Whether the serial number is one listed for the channel (1 or 2), compared without case.
        /// </summary>
        public bool CheckSensorSNValid(byte channel, string sn)
        {
            if (string.IsNullOrEmpty(sn)) return false;
            string list = profile.GetValue(string.Format("CH{0}", channel), "SN");
            return list.Split(',').Any(s => s.Trim().Equals(sn.Trim(), StringComparison.OrdinalIgnoreCase));
        }
        #endregion
    }
}
