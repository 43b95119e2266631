// Stand-in for SelreFen.SensorLib.TemperatureSensorInfo of the SelreFen framework: one entry of the
// sensor library (a calibrated sensor and its certificate data).
using System;
using SelreFen.Application.Core;

namespace SelreFen.SensorLib
{
    /// <summary>
    /// A sensor-library entry; Sensors.RTDCVDSensor and Sensors.SPRTSensor add the coefficients.
    /// </summary>
    public abstract class TemperatureSensorInfo
    {
        protected TemperatureSensorInfo(Guid id, string name, Enums.SensorType type, int electricalUnitId, int temperatureUnitId,
            double tMin, double tMax, DateTimeEx calibrateDate, int indateDays, string sn, string note, bool isReadOnly)
        {
            Id = id;
            Name = name;
            Type = type;
            ElectricalUnitId = electricalUnitId;
            TemperatureUnitId = temperatureUnitId;
            TMin = tMin;
            TMax = tMax;
            CalibrateDate = calibrateDate;
            IndateDays = indateDays;
            SN = sn;
            Note = note;
            IsReadOnly = isReadOnly;
        }

        #region Properties
        /// <summary>
        /// Key of the entry.
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// Sensor name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Kind of entry.
        /// </summary>
        public Enums.SensorType Type { get; private set; }

        /// <summary>
        /// Unit id of the electrical value (Ω).
        /// </summary>
        public int ElectricalUnitId { get; private set; }

        /// <summary>
        /// Unit id of TMin and TMax.
        /// </summary>
        public int TemperatureUnitId { get; private set; }

        /// <summary>
        /// Lower end of the calibrated range.
        /// </summary>
        public double TMin { get; private set; }

        /// <summary>
        /// Upper end of the calibrated range.
        /// </summary>
        public double TMax { get; private set; }

        /// <summary>
        /// Date of calibration.
        /// </summary>
        public DateTimeEx CalibrateDate { get; private set; }

        /// <summary>
        /// Days the calibration stays valid.
        /// </summary>
        public int IndateDays { get; private set; }

        /// <summary>
        /// Serial number.
        /// </summary>
        public string SN { get; private set; }

        /// <summary>
        /// Free note.
        /// </summary>
        public string Note { get; private set; }

        /// <summary>
        /// True for an entry the user may not edit (one read from a smart sensor).
        /// </summary>
        public bool IsReadOnly { get; private set; }
        #endregion
    }
}
