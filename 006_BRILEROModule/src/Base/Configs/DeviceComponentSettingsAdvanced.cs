using System;
using System.IO;
using System.Text;
using BRILERO.Core;
using BRILERO.Module.BaseChannels;
using BRILERO.Module.ChannelConfigs;
using BRILERO.Module.Functions;
using Newtonsoft.Json;

namespace BRILERO.Module.Base.Configs
{
    /// <summary>
    /// The feature configs (filter, stability, statistics) of an external device component, stored
    /// as JSON per settings type and serial number, like TemperatureMChannelSettings:
    /// {Profiles_Config}\ChannelSettings\{type}\{sn}.config.
    /// </summary>
    [Serializable]
    public class DeviceComponentSettingsAdvanced
    {
        #region Properties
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
        /// Empty settings (for the JSON reader).
        /// </summary>
        public DeviceComponentSettingsAdvanced() { }

        /// <summary>
        /// The feature configs of channel settings.
        /// </summary>
        public DeviceComponentSettingsAdvanced(ChannelSettings settings)
        {
            FilterConfig = settings.FilterConfig;
            StableConfig = settings.StableConfig;
            DataStatisticsConfig = settings.DataStatisticsConfig;
        }
        #endregion

        #region Methods
        private static string GetFilePath(Type type, string sn)
        {
            return string.Format(@"{0}\ChannelSettings\{1}\{2}.config", FilePath.Profiles_Config, type.Name, sn).Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Loads the stored settings of the serial number; false and null when none are stored or
        /// they cannot be read.
        /// </summary>
        public static bool LoadProfile<T>(BaseChannel channel, string sn, out T settings) where T : DeviceComponentSettingsAdvanced, new()
        {
            settings = null;
            try
            {
                string path = GetFilePath(typeof(T), sn);
                if (!File.Exists(path)) return false;
                settings = JsonConvert.DeserializeObject<T>(File.ReadAllText(path, Encoding.UTF8));
                return settings != null;
            }
            catch
            {
                settings = null;
                return false;
            }
        }

        /// <summary>
        /// Stores the settings under the serial number; false when they cannot be written.
        /// </summary>
        public static bool SaveProfile(string sn, DeviceComponentSettingsAdvanced settings)
        {
            try
            {
                string path = GetFilePath(settings.GetType(), sn);
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                File.WriteAllText(path, JsonConvert.SerializeObject(settings, Formatting.Indented), Encoding.UTF8);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion
    }
}
