/*
 * Holds the filter, tare, statistics and scale settings of a temperature channel. It persists them
 * as indented JSON with full type names, one file per channel FunctionType under the TM settings
 * folder. Each setter stores only a non-null value that differs from the stored one, then raises
 * OnChannelFeatureSettingsChanged with the matching FeatureType. GetElectricChSettings loads
 * through LoadProfile, which creates a missing file and fills it with defaults built from the
 * channel. A loaded file is passed through Check, which fills absent configs and a zero Digits and
 * rewrites the file if it changed anything.
 */
using BRILERO.Core;
using BRILERO.Module.BaseChannels;
using BRILERO.Module.Common;
using BRILERO.Module.Functions;
using BRILERO.Module.Base;
using Newtonsoft.Json;
using System.IO;
using System.Text;
using System;

namespace BRILERO.Module.ChannelConfigs
{
    public class TemperatureMChannelSettings : ChannelSettings
    {
        private FilterConfig _filterConfig;
        private TareConfig _tareConfig;
        private DataStatisticsConfig _dataStatisticsConfig;
        private ScaleConfig _scaleConfig;

        public override FilterConfig FilterConfig
        {
            get { return _filterConfig; }
            set
            {
                // Assigning null is ignored, so a config cannot be cleared through this setter;
                // only a value that differs from the stored one raises the event.
                if (value != null && _filterConfig != value)
                {
                    _filterConfig = value;
                    if (OnChannelFeatureSettingsChanged != null) OnChannelFeatureSettingsChanged(FeatureType.Filtering);
                }
            }
        }
        public override TareConfig TareConfig
        {
            get { return _tareConfig; }
            set
            {
                if (value != null && value != _tareConfig)
                {
                    _tareConfig = value;
                    if (OnChannelFeatureSettingsChanged != null) OnChannelFeatureSettingsChanged(FeatureType.Tare);
                }
            }
        }
        public override DataStatisticsConfig DataStatisticsConfig
        {
            get { return _dataStatisticsConfig; }
            set
            {
                if (value != null && value != _dataStatisticsConfig)
                {
                    _dataStatisticsConfig = value;
                    // Raised as Statistic, which shares value 3 with Statistics and DataProfile,
                    // not as DataStatistics (7).
                    if (OnChannelFeatureSettingsChanged != null) OnChannelFeatureSettingsChanged(FeatureType.Statistic);
                }
            }
        }
        public override ScaleConfig ScaleConfig
        {
            get { return _scaleConfig; }
            set
            {
                if (value != null && _scaleConfig != value)
                {
                    _scaleConfig = value;
                    if (OnChannelFeatureSettingsChanged != null) OnChannelFeatureSettingsChanged(FeatureType.Scale);
                }
            }
        }

        /// <summary>
        /// Leaves every config null; Json.NET uses this public parameterless constructor when
        /// deserializing, after which Check fills the gaps.
        /// </summary>
        public TemperatureMChannelSettings()
            : base()
        { }
        /// <summary>
        /// Builds defaults only for features the channel supports: an average filter, tare off at
        /// 0.1 in the channel range unit's id, statistics off, and linear scaling from the channel
        /// range to a fixed TRange in a textual "UNIT".
        /// </summary>
        public TemperatureMChannelSettings(BaseChannel channel)
            : base(channel.Digits)
        {
            if (channel.FilterSupport) this.FilterConfig = new FilterConfig(FilterType.Average);
            if (channel.TareSupport) this.TareConfig = new TareConfig(false, 0.1f,channel.Range.Unit.Id);
            if (channel.StatisticSupport) this.DataStatisticsConfig = new DataStatisticsConfig(false);
            if (channel.ScaleSupport) this.ScaleConfig = new ScaleConfig(false, XferFunType.Linear, channel.Range, new TRange(7, 0, 100, new SelreFen.Application.Core.TextualUnit("UNIT"), ""));
        }

        /// <summary>
        /// Repairs a deserialized instance against the channel. A Digits of 0 is taken from the
        /// channel, and each supported feature whose config is null gets the constructor's default.
        /// Any repair turns ret false, and only then is the profile saved, so the file is written
        /// at most once per check. Repairs go through the setters, so each raises
        /// OnChannelFeatureSettingsChanged, and configs for unsupported features stay as loaded.
        /// </summary>
        private bool Check(BaseChannel channel)
        {
            bool ret = true;
            if (this.Digits == 0)
            {
                this.Digits = channel.Digits;
                ret = false;
            }
            if (channel.FilterSupport && this.FilterConfig == null)
            {
                this.FilterConfig = new FilterConfig(FilterType.Average);
                ret = false;
            }
            if (channel.ScaleSupport && this.ScaleConfig == null)
            {
                this.ScaleConfig = new ScaleConfig(false, XferFunType.Linear, channel.Range, new TRange(7, 0, 100, new SelreFen.Application.Core.TextualUnit("UNIT"), ""));
                ret = false;
            }
            if (channel.TareSupport && this.TareConfig == null)
            {
                this.TareConfig = new TareConfig(false, 0.1f, channel.Range.Unit.Id);
                ret = false;
            }
            if (channel.StatisticSupport && this.DataStatisticsConfig == null)
            {
                this.DataStatisticsConfig = new DataStatisticsConfig(false);
                ret = false;
            }

            if (!ret)
            {
                SaveProfile(channel.FunctionType, this);
            }
            return ret;
        }

        /// <summary>
        /// Returns true for a newly created file and for a completed read, and false on any
        /// exception. config ends up either the channel defaults or the deserialized object, even
        /// when Check throws after it is assigned.
        /// </summary>
        protected static bool LoadProfile(BaseChannel channel, out TemperatureMChannelSettings config)
        {
            // The separators are mapped to this machine's: File.Exists does not follow MONO_IOMAP.
            string fileFullPath = string.Format(@"{0}\ChannelSettings\TM\{1}.config", FilePath.Profiles_Config, channel.FunctionType.ToString()).Replace('\\', Path.DirectorySeparatorChar);
            config = new TemperatureMChannelSettings(channel);
            try
            {
                // On first use the directory and an empty file are created and the defaults are
                // written, so the next load finds JSON to read.
                if (!File.Exists(fileFullPath))
                {
                    string dir = Path.GetDirectoryName(fileFullPath);
                    if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
                    File.Create(fileFullPath).Close();

                    SaveProfile(channel.FunctionType, config);

                    return true;
                }
                else
                {
                    // Reads the $type metadata that SaveProfile writes with the same
                    // TypeNameHandling setting.
                    JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings()
                    {
                        TypeNameHandling = TypeNameHandling.All,
                    };

                    StreamReader reader = new StreamReader(fileFullPath, Encoding.UTF8);
                    string data = reader.ReadToEnd();
                    reader.Close();
                    reader.Dispose();

                    // Empty file content deserializes to null, and so does JSON of another root
                    // type under as; both fall back to fresh channel defaults.
                    config = JsonConvert.DeserializeObject(data, typeof(TemperatureMChannelSettings), jsonSerializerSettings) as TemperatureMChannelSettings;
                    if (config != null)
                        config.Check(channel);
                    else
                        config = new TemperatureMChannelSettings(channel);
                    return config != null;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Replaces the whole file (append false) with the indented JSON of config and returns
        /// false if serializing or writing throws. The folder must already exist, because the
        /// File.Create existence step runs outside the try.
        /// </summary>
        public static bool SaveProfile(FunctionType funcType, TemperatureMChannelSettings config)
        {
            string fileFullPath = string.Format(@"{0}\ChannelSettings\TM\{1}.config", FilePath.Profiles_Config, funcType.ToString()).Replace('\\', Path.DirectorySeparatorChar);

            if (!File.Exists(fileFullPath)) File.Create(fileFullPath).Close();

            try
            {
                StreamWriter writer = new StreamWriter(fileFullPath, false, Encoding.UTF8);

                JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings()
                {
                    TypeNameHandling = TypeNameHandling.All,
                };
                string json = JsonConvert.SerializeObject(config, Formatting.Indented, jsonSerializerSettings);

                writer.Write(json);
                writer.Flush();
                writer.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Returns the loaded or default settings. LoadProfile's bool is discarded, so a failed
        /// read still yields a non-null config.
        /// </summary>
        public static TemperatureMChannelSettings GetElectricChSettings(BaseChannel channel)
        {
            TemperatureMChannelSettings config = null;
            LoadProfile(channel, out config);
            return config;
        }
    }
}
