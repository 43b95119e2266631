// Stand-in for SelreFen.Formulae.Temperature.RTDS.RTD of the SelreFen framework: platinum resistance
// thermometers by the Callendar–Van Dusen equation of IEC 60751 (standard or user R0, A, B, C), and the
// Ω pass-through.
using System;
using System.Linq;
using SelreFen.Application.Core;

namespace SelreFen.Formulae.Temperature.RTDS
{
    /// <summary>
    /// An RTD: R(t) = R0·(1 + A·t + B·t² + C·(t − 100)·t³), the C term only below 0 °C.
    /// </summary>
    public class RTD : TemperatureSensor
    {
        /// <summary>
        /// A Callendar–Van Dusen sensor with its own coefficients, R(TMin) to R(TMax).
        /// </summary>
        public RTD(string name, string officalName, double r0, double a, double b, double c, double tMin, double tMax)
            : base(name, officalName, ElectricUnit.ohm.Id, tMin, tMax)
        {
            R0 = r0;
            A = a;
            B = b;
            C = c;
            EMin = ConvertToElectrical(tMin);
            EMax = ConvertToElectrical(tMax);
        }

        /// <summary>
        /// The Ω pass-through over eMin to eMax.
        /// </summary>
        RTD(string name, string officalName, double eMin, double eMax)
            : base(name, officalName, ElectricUnit.ohm.Id, eMin, eMax)
        {
            EMin = eMin;
            EMax = eMax;
        }

        #region Coefficients
        /// <summary>
        /// Resistance at 0 °C, Ω; 0 for the pass-through.
        /// </summary>
        public double R0 { get; private set; }

        /// <summary>
        /// Callendar–Van Dusen A, 1/°C.
        /// </summary>
        public double A { get; private set; }

        /// <summary>
        /// Callendar–Van Dusen B, 1/°C².
        /// </summary>
        public double B { get; private set; }

        /// <summary>
        /// Callendar–Van Dusen C, 1/°C⁴ (below 0 °C).
        /// </summary>
        public double C { get; private set; }
        #endregion

        #region Conversions
        /// <summary>
        /// False for the Ω pass-through.
        /// </summary>
        public override bool IsTemperatureConvertible { get { return R0 > 0; } }

        /// <summary>
        /// Resistance (Ω) at t °C.
        /// </summary>
        public override double ConvertToElectrical(double celsius)
        {
            if (!IsTemperatureConvertible) return celsius;
            double t = celsius;
            return R0 * (1 + A * t + B * t * t + (t < 0 ? C * (t - 100) * t * t * t : 0));
        }

        /// <summary>
        /// Temperature (°C) of a resistance (Ω): the quadratic's root at or above R0, solved below it.
        /// </summary>
        public override double ConvertToTemperature(double ohm)
        {
            if (!IsTemperatureConvertible) return ohm;
            double disc = A * A - 4 * B * (1 - ohm / R0);
            if (ohm >= R0 && B != 0 && disc >= 0) return (-A + Math.Sqrt(disc)) / (2 * B);
            if (ohm >= R0 && B == 0) return (ohm / R0 - 1) / A;
            return Solve(ConvertToElectrical, ohm, -200, 0);
        }
        #endregion

        #region Types
        /// <summary>
        /// IEC 60751 Pt100, α = 0.00385, −200 °C to 850 °C.
        /// </summary>
        public static readonly RTD Pt100_385 = new RTD("Pt100(385)", "Pt100", 100, 3.9083E-3, -5.775E-7, -4.183E-12, -200, 850);

        /// <summary>
        /// IEC 60751 Pt1000, α = 0.00385, −200 °C to 850 °C.
        /// </summary>
        public static readonly RTD Pt1000_385 = new RTD("Pt1000(385)", "Pt1000", 1000, 3.9083E-3, -5.775E-7, -4.183E-12, -200, 850);

        /// <summary>
        /// The resistance pass-through, 0 Ω to 400 Ω.
        /// </summary>
        public static readonly RTD Ohm = new RTD("Ω", "Ohm", 0, 400);

        static readonly RTD[] All = { Pt100_385, Pt1000_385, Ohm };

        /// <summary>
        /// The built-in RTD of that name (case ignored), or null; the Ω pass-through only when
        /// includeNotConvertible.
        /// </summary>
        public static RTD GetRTDByName(string name, bool includeNotConvertible)
        {
            return All.FirstOrDefault(r => (includeNotConvertible || r.IsTemperatureConvertible) && string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The built-in RTD of that standard name (case ignored), or null; the Ω pass-through only when
        /// includeNotConvertible.
        /// </summary>
        public static RTD GetRTDByOfficalName(string officalName, bool includeNotConvertible)
        {
            return All.FirstOrDefault(r => (includeNotConvertible || r.IsTemperatureConvertible) && string.Equals(r.OfficalName, officalName, StringComparison.OrdinalIgnoreCase));
        }
        #endregion
    }
}
