// Stand-in for SelreFen.SensorLib.Sensors.RTDCVDSensor of the SelreFen framework: a library RTD with its
// Callendar–Van Dusen coefficients.
using System;
using SelreFen.Application.Core;

namespace SelreFen.SensorLib.Sensors
{
    /// <summary>
    /// A library RTD: R0, A, B, C of R(t) = R0·(1 + A·t + B·t² + C·(t − 100)·t³).
    /// </summary>
    public class RTDCVDSensor : TemperatureSensorInfo
    {
        public RTDCVDSensor(Guid id, string name, int electricalUnitId, int temperatureUnitId, double tMin, double tMax,
            DateTimeEx calibrateDate, int indateDays, string sn, string note, double r0, double eMin, double eMax,
            double a, double b, double c, bool isReadOnly)
            : base(id, name, Enums.SensorType.RTDCVD, electricalUnitId, temperatureUnitId, tMin, tMax, calibrateDate, indateDays, sn, note, isReadOnly)
        {
            R0 = r0;
            EMin = eMin;
            EMax = eMax;
            A = a;
            B = b;
            C = c;
        }

        #region Coefficients
        /// <summary>
        /// Resistance at 0 °C, Ω.
        /// </summary>
        public double R0 { get; private set; }
        /// <summary>
        /// Lower end of the resistance range, Ω.
        /// </summary>
        public double EMin { get; private set; }
        /// <summary>
        /// Upper end of the resistance range, Ω.
        /// </summary>
        public double EMax { get; private set; }
        /// <summary>
        /// Coefficient A.
        /// </summary>
        public double A { get; private set; }
        /// <summary>
        /// Coefficient B.
        /// </summary>
        public double B { get; private set; }
        /// <summary>
        /// Coefficient C.
        /// </summary>
        public double C { get; private set; }
        #endregion
    }
}
