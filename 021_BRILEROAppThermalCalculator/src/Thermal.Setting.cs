/*
 * Keeps the calculator's sensor choice in static fields. The static constructor loads them once
 * from a profile file, and each setter writes a changed value back. GetSensor turns the stored
 * type and name into a sensor object. Thermocouple and RTD names fall back to built-in defaults,
 * while calibration sensors are looked up in the sensor database.
 */
using System;
using System.Collections.Generic;
using BRILERO.Core;
using BRILERO.Core.Module;
using SelreFen.IO.Profile;
using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.TCS;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.SensorLib;
using SelreFen.SensorLib.DataAccess;


namespace BRILERO.App.ThermalCalculator
{
    public class ThermalSettings
    {
        /// <summary>
        /// Created on first use by the Profile property, so no file is opened until a value is read
        /// or written.
        /// </summary>
        static iProfile _profile = null;
        static int _sensorType = (int)SensorType.RTD;
        static int _sensorCheck = 128;
        static string _sensorName = "PT100(385)";

        /// <summary>
        /// Values are read in order, and a failed parse is swallowed. Fields loaded before the
        /// failure keep their new values. For example, if SensorType parses but SensorCheck holds
        /// non-numeric text, type and name come from the file and the check stays 128.
        /// </summary>
        static ThermalSettings()
        {
            try
            {
                _sensorType = int.Parse(Profile.GetValue("Sensor", "SensorType", "1"));
                _sensorName = Profile.GetValue("Sensor", "SensorName", "PT100(385)");
                _sensorCheck = int.Parse(Profile.GetValue("Sensor", "SensorCheck", "128"));
            }
            catch
            {
            }
        }

        static iProfile Profile
        {
            get
            {
                // The file sits under FilePath.Profiles_Config and is shared by every read and
                // write through this one instance.
                if (_profile == null) _profile = new iProfile(string.Format(@"{0}\ThermalSettings.config", FilePath.Profiles_Config));
                return _profile;
            }
        }
        /// <summary>
        /// 傳感器類型（TC, RTD）
        /// </summary>
        public static int iSensorType
        {
            get { return _sensorType; }
            set 
            {
                // Comparing first avoids rewriting the profile when the same value is assigned
                // again.
                if (_sensorType != value)
                {
                    _sensorType = value;
                    Profile.SetValue("Sensor", "SensorType", value);
                }
            }
        }
        public static int SensorCheckUse
        {
            get { return _sensorCheck; }
            set
            {
                if (_sensorCheck != value)
                {
                    _sensorCheck = value;
                    Profile.SetValue("Sensor", "SensorCheck", value.ToString ());
                }
            }
        }
        /// <summary>
        /// 傳感器名稱
        /// </summary>
        public static string SensorName
        {
            get { return _sensorName; }
            set 
            {
                if (value != _sensorName)
                {
                    _sensorName = value;
                    Profile.SetValue("Sensor", "SensorName", value);
                }
            }
        }
        /// <summary>
        /// 獲取當前選擇的溫度傳感器
        /// </summary>
        public static TemperatureSensor GetSensor()
        {
            TemperatureSensor sensor = null;
            // A type value matching none of the cases leaves sensor null, and null is returned.
            switch (iSensorType)
            {
                case (int)SensorType.TC:
                    sensor = TC.GetTCByName(SensorName);
                    if (sensor == null)
                    {
                        sensor = TC.K;
                    }
                    break;
                case (int)SensorType.RTD:
                    sensor = RTD.GetRTDByName(SensorName, false);
                    if (sensor == null)
                    {
                        sensor = RTD.Pt100_385;
                    }
                    break;
                case (int)SensorType.Calibration_Sensor:
                    if (sensor == null)
                    {
                        // The search is built from the stored name. The loop then keeps only the
                        // first result whose name equals it, ignoring case, and reloads that full
                        // record by Id.
                        SearchCondition sc = new SearchCondition();
                        sc.SearchAll = false;
                        sc.IsReadOnlyEnable = true;
                        sc.IsReadOnly = false;
                        sc.SensorString = SensorName;
                        List<TemperatureSensorInfo> allList = TableUUTSensor.GetSensorInfo(sc);
                        TemperatureSensorInfo info = null;
                        foreach (TemperatureSensorInfo temp in allList)
                        {
                            if (temp.Name.Equals(SensorName, StringComparison.OrdinalIgnoreCase))
                            {
                                info = TableUUTSensor.GetSensor(temp.Id);
                                break;
                            }
                        }
                        // With no exact match, this branch returns null, unlike the TC and RTD
                        // branches, which fall back to K and Pt100_385.
                        if (info != null)
                        {
                            sensor = SensorInfosMgr.GetSensor(info);
                        }
                    }
                    break;
            }
            return sensor;
        }
    }
}
