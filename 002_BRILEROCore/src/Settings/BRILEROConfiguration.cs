/*
 * Caches one unsigned 16-bit setting in a static field, loads it once from the profile in the
 * static constructor, and writes it back through the property setter when it changes.
 */
using SelreFen.IO.Profile;
using SelreFen.OS;

namespace BRILERO.Core.Settings
{
    /// <summary>
    /// Device configuration kept in BRILERO.Configuration.Host under the profiles folder.
    /// </summary>
    public class BRILEROConfiguration
    {
        #region 常量
        private static iProfile _profile = null;

        private static readonly string SystemConfiguratoinSection = "System";
        private const ushort VOLUME_MAX_DEFAULT = 65535;

        #endregion

        #region 静态属性

        /// <summary>
        /// The iProfile is created on first access, which is the static constructor's read.
        /// </summary>
        private static iProfile Profile
        {
            get
            {
                if (_profile == null)
                    _profile = new iProfile(string.Format("{0}\\BRILERO.Configuration.Host", FilePath.Profiles));
                return _profile;
            }
        }

        private static ushort _VolumeMax = VOLUME_MAX_DEFAULT;
        public static ushort VolumeMax
        {
            get { return _VolumeMax; }
            set
            {
                // Equal values skip the write; the new value is cached before SetValue and stays
                // cached whatever SetValue returns.
                if (_VolumeMax != value)
                {
                    _VolumeMax = value;
                    Profile.SetValue(SystemConfiguratoinSection, "VolumeMax", _VolumeMax);
                }
            }
        }

        #endregion

        #region 构造析构

        static BRILEROConfiguration()
        {
            #region 加载配置或信息
            try
            {
                // A missing key yields the default text and parses to 65535; text that is not a
                // whole number from 0 to 65535 throws, and the empty catch keeps 65535.
                _VolumeMax = ushort.Parse(Profile.GetValue(SystemConfiguratoinSection, "VolumeMax", VOLUME_MAX_DEFAULT.ToString()));
            }
            catch
            {
            }
            #endregion
        }

        #endregion
    }
}
