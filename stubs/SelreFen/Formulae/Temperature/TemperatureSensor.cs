// Stand-in for SelreFen.Formulae.Temperature.TemperatureSensor of the SelreFen framework: the common
// face of a thermocouple, RTD or SPRT, converting its electrical value (mV or Ω) to °C and back.
using System;
using SelreFen.Application.Core;

namespace SelreFen.Formulae.Temperature
{
    /// <summary>
    /// A temperature sensor: its names, units, ranges and conversions between the electrical value and °C.
    /// </summary>
    public abstract class TemperatureSensor
    {
        protected TemperatureSensor(string name, string officalName, int electricalUnitId, double tMin, double tMax)
        {
            Name = name;
            OfficalName = officalName;
            ElectricalUnitId = electricalUnitId;
            TemperatureUnitId = TemperatureUnit.C.Id;
            TMin = tMin;
            TMax = tMax;
        }

        #region Properties
        /// <summary>
        /// The name the instrument shows and stores.
        /// </summary>
        public string Name { get; protected set; }

        /// <summary>
        /// The standard's name of the sensor.
        /// </summary>
        public string OfficalName { get; protected set; }

        /// <summary>
        /// False for the pass-through sensors (mV, Ω), whose value stays electrical.
        /// </summary>
        public virtual bool IsTemperatureConvertible { get { return true; } }

        /// <summary>
        /// Unit id of the electrical value (mV or Ω).
        /// </summary>
        public int ElectricalUnitId { get; protected set; }

        /// <summary>
        /// Unit id of the temperatures (°C).
        /// </summary>
        public int TemperatureUnitId { get; protected set; }

        /// <summary>
        /// Electrical value at TMin (or the lower end of a pass-through range).
        /// </summary>
        public double EMin { get; protected set; }

        /// <summary>
        /// Electrical value at TMax (or the upper end of a pass-through range).
        /// </summary>
        public double EMax { get; protected set; }

        /// <summary>
        /// Lower end of the temperature range, °C.
        /// </summary>
        public double TMin { get; protected set; }

        /// <summary>
        /// Upper end of the temperature range, °C.
        /// </summary>
        public double TMax { get; protected set; }

        /// <summary>
        /// The sensor-library entry the sensor was built from, or null.
        /// </summary>
        public object BindingSensorInfo { get; set; }

        /// <summary>
        /// Serial number of a library sensor.
        /// </summary>
        public string Sn { get; set; }
        #endregion

        #region Conversions
        /// <summary>
        /// Electrical value (mV or Ω) to °C.
        /// </summary>
        public abstract double ConvertToTemperature(double value);

        /// <summary>
        /// Electrical value to °C with the reference junction at cjcCelsius; only a thermocouple uses it.
        /// </summary>
        public virtual double ConvertToTemperature(double value, double cjcCelsius)
        {
            return ConvertToTemperature(value);
        }

        /// <summary>
        /// °C to the electrical value (mV or Ω).
        /// </summary>
        public abstract double ConvertToElectrical(double celsius);

        /// <summary>
        /// °C to the electrical value with the reference junction at cjcCelsius; only a thermocouple uses it.
        /// </summary>
        public virtual double ConvertToElectrical(double celsius, double cjcCelsius)
        {
            return ConvertToElectrical(celsius);
        }

        /// <summary>
        /// Solves f(t) = y for t on [lo, hi], where f rises there: bisection steps kept inside the bracket
        /// around Newton steps. A y outside the bracket widens the nearer end while f keeps rising
        /// there, else it gives that end.
        /// </summary>
        protected static double Solve(Func<double, double> f, double y, double lo, double hi)
        {
            double span = hi - lo;
            for (int i = 0; i < 8 && f(lo) > y && f(lo - span / 4) < f(lo); i++) lo -= span / 4;
            for (int i = 0; i < 8 && f(hi) < y && f(hi + span / 4) > f(hi); i++) hi += span / 4;
            double t = lo + (hi - lo) / 2;
            for (int i = 0; i < 100; i++)
            {
                double v = f(t) - y;
                if (Math.Abs(v) < 1e-12 || hi - lo < 1e-10) break;
                if (v < 0) lo = t; else hi = t;
                double slope = (f(t + 1e-6) - f(t - 1e-6)) / 2e-6;
                double next = t - v / slope;
                t = slope > 0 && next > lo && next < hi ? next : lo + (hi - lo) / 2;
            }
            return t;
        }
        #endregion
    }
}
