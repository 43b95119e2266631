// Stand-in for SelreFen.SensorLib.Sensors.SPRTSensor of the SelreFen framework: a library SPRT with its
// ITS-90 calibration coefficients.
using System;
using SelreFen.Application.Core;

namespace SelreFen.SensorLib.Sensors
{
    /// <summary>
    /// A library SPRT: Rtp, W(660.323 °C) and the deviation coefficients a, b, c, d (above 0.01 °C) and
    /// a4, b4 (below), with the calibration's range types.
    /// </summary>
    public class SPRTSensor : TemperatureSensorInfo
    {
        public SPRTSensor(Guid id, string name, int electricalUnitId, int temperatureUnitId, double tMin, double tMax,
            DateTimeEx calibrateDate, int indateDays, string sn, string note, double rtp, double w660_323,
            double a, double b, double c, double d, double a4, double b4, bool isReadOnly, byte lrType, byte hrType)
            : base(id, name, Enums.SensorType.RTDSPRT, electricalUnitId, temperatureUnitId, tMin, tMax, calibrateDate, indateDays, sn, note, isReadOnly)
        {
            Rtp = rtp;
            W660_323 = w660_323;
            this.a = a;
            this.b = b;
            this.c = c;
            this.d = d;
            this.a4 = a4;
            this.b4 = b4;
            LRType = lrType;
            HRType = hrType;
        }

        #region Coefficients
        /// <summary>
        /// Resistance at the triple point of water, Ω.
        /// </summary>
        public double Rtp { get; private set; }
        /// <summary>
        /// W at 660.323 °C.
        /// </summary>
        public double W660_323 { get; private set; }
        /// <summary>
        /// Coefficient a.
        /// </summary>
        public double a { get; private set; }
        /// <summary>
        /// Coefficient b.
        /// </summary>
        public double b { get; private set; }
        /// <summary>
        /// Coefficient c.
        /// </summary>
        public double c { get; private set; }
        /// <summary>
        /// Coefficient d.
        /// </summary>
        public double d { get; private set; }
        /// <summary>
        /// Coefficient a4.
        /// </summary>
        public double a4 { get; private set; }
        /// <summary>
        /// Coefficient b4.
        /// </summary>
        public double b4 { get; private set; }
        /// <summary>
        /// Range type of the calibration below 0.01 °C.
        /// </summary>
        public byte LRType { get; private set; }
        /// <summary>
        /// Range type of the calibration above 0.01 °C.
        /// </summary>
        public byte HRType { get; private set; }
        #endregion
    }
}
