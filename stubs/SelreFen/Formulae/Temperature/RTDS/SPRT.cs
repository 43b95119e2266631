// Stand-in for the SPRT sensor of SelreFen.Formulae.Temperature: a standard platinum resistance
// thermometer by ITS-90, W = R/Rtp, the reference function Wr(T90) and the deviation functions
// W − Wr = a(W−1) + b(W−1)² + c(W−1)³ + d(W − W(660.323 °C))² (d only above the Al point) at and above
// the triple point of water and a4(W−1) + b4(W−1)·ln W below it (ITS-90 §3.3).
using System;
using SelreFen.Application.Core;

namespace SelreFen.Formulae.Temperature.RTDS
{
    /// <summary>
    /// An SPRT with its calibration coefficients.
    /// </summary>
    public class SPRT : TemperatureSensor
    {
        #region Reference function (ITS-90 Table 4)
        static readonly double[] Ai = { -2.13534729, 3.18324720, -1.80143597, 0.71727204, 0.50344027, -0.61899395, -0.05332322, 0.28021362, 0.10715224, -0.29302865, 0.04459872, 0.11868632, -0.05248134 };
        static readonly double[] Bi = { 0.183324722, 0.240975303, 0.209108771, 0.190439972, 0.142648498, 0.077993465, 0.012475611, -0.032267127, -0.075291522, -0.056470670, 0.076201285, 0.123893204, -0.029201193, -0.091173542, 0.001317696, 0.026025526 };
        static readonly double[] Ci = { 2.78157254, 1.64650916, -0.13714390, -0.00649767, -0.00234444, 0.00511868, 0.00187982, -0.00204472, -0.00046122, 0.00045724 };
        static readonly double[] Di = { 439.932854, 472.418020, 37.684494, 7.472018, 2.920828, 0.005184, -0.963864, -0.188732, 0.191203, 0.049025 };

        static double Poly(double[] c, double x)
        {
            double y = 0;
            for (int i = c.Length - 1; i >= 0; i--) y = y * x + c[i];
            return y;
        }

        /// <summary>
        /// Wr(T90), T90 in °C.
        /// </summary>
        static double Wr(double celsius)
        {
            double kelvin = celsius + 273.15;
            if (kelvin < 273.16) return Math.Exp(Poly(Ai, (Math.Log(kelvin / 273.16) + 1.5) / 1.5));
            return Poly(Ci, (kelvin - 754.15) / 481);
        }

        /// <summary>
        /// T90 in °C of Wr: the standard's inverse function, then Newton steps on Wr(T90).
        /// </summary>
        static double T90(double wr)
        {
            double t = wr < 1
                ? 273.16 * Poly(Bi, (Math.Pow(wr, 1 / 6.0) - 0.65) / 0.35) - 273.15
                : Poly(Di, (wr - 2.64) / 1.64);
            for (int i = 0; i < 4; i++)
            {
                double slope = (Wr(t + 1e-4) - Wr(t - 1e-4)) / 2e-4;
                t -= (Wr(t) - wr) / slope;
            }
            return t;
        }
        #endregion

        /// <summary>
        /// An SPRT of resistance rtp at the triple point of water, with its deviation coefficients.
        /// </summary>
        public SPRT(string name, double rtp, double w660_323, double a, double b, double c, double d, double a4, double b4, double tMin, double tMax)
            : base(name, name, ElectricUnit.ohm.Id, tMin, tMax)
        {
            Rtp = rtp;
            W660_323 = w660_323;
            this.a = a;
            this.b = b;
            this.c = c;
            this.d = d;
            this.a4 = a4;
            this.b4 = b4;
            EMin = ConvertToElectrical(tMin);
            EMax = ConvertToElectrical(tMax);
        }

        #region Coefficients
        /// <summary>
        /// Resistance at the triple point of water, Ω.
        /// </summary>
        public double Rtp { get; private set; }

        /// <summary>
        /// W at the freezing point of aluminium (660.323 °C), for the d term.
        /// </summary>
        public double W660_323 { get; private set; }

        /// <summary>
        /// Deviation coefficients at and above the triple point of water.
        /// </summary>
        public double a { get; private set; }
        /// <summary>
        /// Deviation coefficient b.
        /// </summary>
        public double b { get; private set; }
        /// <summary>
        /// Deviation coefficient c.
        /// </summary>
        public double c { get; private set; }
        /// <summary>
        /// Deviation coefficient d (above 660.323 °C).
        /// </summary>
        public double d { get; private set; }

        /// <summary>
        /// Deviation coefficients below the triple point of water.
        /// </summary>
        public double a4 { get; private set; }
        /// <summary>
        /// Deviation coefficient b4.
        /// </summary>
        public double b4 { get; private set; }
        #endregion

        #region Conversions
        /// <summary>
        /// W − Wr at W.
        /// </summary>
        double Deviation(double w)
        {
            if (w < 1) return a4 * (w - 1) + b4 * (w - 1) * Math.Log(w);
            double dw = a * (w - 1) + b * Math.Pow(w - 1, 2) + c * Math.Pow(w - 1, 3);
            if (W660_323 > 0 && w > W660_323) dw += d * Math.Pow(w - W660_323, 2);
            return dw;
        }

        /// <summary>
        /// T90 in °C of a resistance (Ω).
        /// </summary>
        public override double ConvertToTemperature(double ohm)
        {
            double w = ohm / Rtp;
            return T90(w - Deviation(w));
        }

        /// <summary>
        /// Resistance (Ω) at T90 in °C: W solved from W − ΔW(W) = Wr(T90).
        /// </summary>
        public override double ConvertToElectrical(double celsius)
        {
            double wr = Wr(celsius);
            double w = wr;
            for (int i = 0; i < 20; i++) w = wr + Deviation(w);
            return w * Rtp;
        }
        #endregion
    }
}
