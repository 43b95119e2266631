using System.Collections.Generic;
using BRILERO.Module.ChannelConfigs;
using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.SensorLib;
using SelreFen.SensorLib.DataAccess;

namespace BRILERO.UI.Base.SettingForms
{
    /// <summary>
    /// Settings of a resistance thermometer channel: the sensor (Pt100, Pt1000, the resistance
    /// itself, and the sensor library's CVD and SPRT entries when asked), unit and decimals.
    /// </summary>
    public class RTDSettingForm : SensorSettingForm
    {
        /// <summary>
        /// The configuration chosen (after OK).
        /// </summary>
        public RTDConfig Config { get; private set; }

        /// <summary>
        /// librarySensors: offer the sensor library's entries too; readOnly: show only.
        /// </summary>
        public RTDSettingForm(string channelName, RTDConfig config, bool librarySensors, bool readOnly)
            : base(channelName, Sensors(librarySensors), config, readOnly)
        {
            Config = config;
        }

        private static List<TemperatureSensor> Sensors(bool librarySensors)
        {
            List<TemperatureSensor> sensors = new List<TemperatureSensor> { RTD.Pt100_385, RTD.Pt1000_385, RTD.Ohm };
            if (librarySensors)
                foreach (TemperatureSensorInfo info in TableUUTSensor.GetSensorInfo(new SearchCondition { SearchAll = true }))
                {
                    TemperatureSensor sensor = BRILERO.Core.Module.SensorInfosMgr.GetSensor(TableUUTSensor.GetSensor(info.Id));
                    if (sensor != null)
                        sensors.Add(sensor);
                }
            return sensors;
        }

        protected override void BuildConfig()
        {
            RTDConfig config = new RTDConfig();
            Fill(config);
            Config = config;
        }
    }
}
