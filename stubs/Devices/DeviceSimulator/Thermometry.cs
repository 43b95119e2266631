// DeviceSimulator: what a temperature sensor gives at a temperature, by the public standards:
// platinum resistance by the Callendar–Van Dusen equation (IEC 60751), type K thermocouple EMF by
// the ITS-90 reference function (IEC 60584-1).
using System;

namespace DeviceSimulator
{
    public static class Thermometry
    {
        private const double A = 3.9083e-3, B = -5.775e-7, C = -4.183e-12;

        private static readonly double[] KBelowZero =
        {
            0, 0.394501280250e-1, 0.236223735980e-4, -0.328589067840e-6, -0.499048287770e-8, -0.675090591730e-10,
            -0.574103274280e-12, -0.310888728940e-14, -0.104516093650e-16, -0.198892668780e-19, -0.163226974860e-22,
        };
        private static readonly double[] KAboveZero =
        {
            -0.176004136860e-1, 0.389212049750e-1, 0.185587700320e-4, -0.994575928740e-7, 0.318409457190e-9,
            -0.560728448890e-12, 0.560750590590e-15, -0.320207200030e-18, 0.971511471520e-22, -0.121047212750e-25,
        };

        /// <summary>
        /// Resistance (Ω) of a platinum sensor with resistance r0 at 0 °C.
        /// </summary>
        public static double PlatinumResistance(double celsius, double r0)
        {
            double t = celsius;
            double r = r0 * (1 + A * t + B * t * t);
            if (t < 0) r += r0 * C * (t - 100) * t * t * t;
            return r;
        }

        /// <summary>
        /// EMF (mV) of a type K thermocouple with its reference junction at 0 °C.
        /// </summary>
        public static double TypeKEmf(double celsius)
        {
            double t = celsius;
            double[] c = t < 0 ? KBelowZero : KAboveZero;
            double e = 0, power = 1;
            foreach (double ci in c)
            {
                e += ci * power;
                power *= t;
            }
            if (t >= 0) e += 0.118597600000 * Math.Exp(-0.118343200000e-3 * (t - 126.9686) * (t - 126.9686));
            return e;
        }
    }
}
