// Stand-in for SelreFen.Formulae.Temperature.TCS.TC of the SelreFen framework: the thermocouples of
// IEC 60584-1 by their ITS-90 reference functions E(t90) (coefficients as the standard publishes them),
// t90(E) by solving the same function, cold-junction compensation, and the mV pass-through.
using System;
using System.Linq;
using SelreFen.Application.Core;

namespace SelreFen.Formulae.Temperature.TCS
{
    /// <summary>
    /// A thermocouple type: E in mV against t90 in °C, reference junction at 0 °C unless a CJC is given.
    /// </summary>
    public class TC : TemperatureSensor
    {
        #region Fields
        /// <summary>
        /// Upper end (°C) of each range of the reference function but the last.
        /// </summary>
        readonly double[] _limits;

        /// <summary>
        /// Polynomial coefficients c0..cn of each range.
        /// </summary>
        readonly double[][] _coefficients;

        /// <summary>
        /// Lowest t where E rises with t (type B falls below about 21 °C).
        /// </summary>
        readonly double _risingFrom;
        #endregion

        TC(string name, double tMin, double tMax, double risingFrom, double[] limits, params double[][] coefficients)
            : base(name, name, ElectricUnit.mV.Id, tMin, tMax)
        {
            _limits = limits;
            _coefficients = coefficients;
            _risingFrom = risingFrom;
            if (coefficients.Length == 0)
            {
                EMin = tMin;
                EMax = tMax;
            }
            else
            {
                EMin = ConvertToElectrical(tMin);
                EMax = ConvertToElectrical(tMax);
            }
        }

        #region Conversions
        /// <summary>
        /// False for the mV pass-through.
        /// </summary>
        public override bool IsTemperatureConvertible { get { return _coefficients.Length > 0; } }

        /// <summary>
        /// The reference function E(t90) in mV, reference junction at 0 °C.
        /// </summary>
        public override double ConvertToElectrical(double celsius)
        {
            if (!IsTemperatureConvertible) return celsius;
            int range = 0;
            while (range < _limits.Length && celsius > _limits[range]) range++;
            double[] c = _coefficients[range];
            double e = 0;
            for (int i = c.Length - 1; i >= 0; i--) e = e * celsius + c[i];
            // Type K above 0 °C adds a0·exp(a1·(t − a2)²).
            if (Name == "K" && celsius >= 0) e += 0.118597600000E+00 * Math.Exp(-0.118343200000E-03 * Math.Pow(celsius - 0.126968600000E+03, 2));
            return e;
        }

        /// <summary>
        /// The emf measured with the reference junction at cjcCelsius: E(t) − E(tcjc).
        /// </summary>
        public override double ConvertToElectrical(double celsius, double cjcCelsius)
        {
            return ConvertToElectrical(celsius) - ConvertToElectrical(cjcCelsius);
        }

        /// <summary>
        /// t90 in °C of an emf (mV) with the reference junction at 0 °C.
        /// </summary>
        public override double ConvertToTemperature(double mV)
        {
            if (!IsTemperatureConvertible) return mV;
            return Solve(ConvertToElectrical, mV, _risingFrom, TMax);
        }

        /// <summary>
        /// t90 in °C of an emf (mV) measured with the reference junction at cjcCelsius: t(E + E(tcjc)).
        /// </summary>
        public override double ConvertToTemperature(double mV, double cjcCelsius)
        {
            if (!IsTemperatureConvertible) return mV;
            return ConvertToTemperature(mV + ConvertToElectrical(cjcCelsius));
        }
        #endregion

        #region Types
        /// <summary>
        /// The millivolt pass-through: no conversion.
        /// </summary>
        public static readonly TC mV = new TC("mV", -10, 100, 0, new double[0]);

        /// <summary>
        /// Type B (Pt-30%Rh / Pt-6%Rh), 250 °C to 1820 °C (below, E is too small to resolve t).
        /// </summary>
        public static readonly TC B = new TC("B", 250, 1820, 21, new double[] { 630.615 },
            new double[] { 0, -0.246508183460E-03, 0.590404211710E-05, -0.132579316360E-08, 0.156682919010E-11, -0.169445292400E-14, 0.629903470940E-18 },
            new double[] { -0.389381686210E+01, 0.285717474700E-01, -0.848851047850E-04, 0.157852801640E-06, -0.168353448640E-09, 0.111097940130E-12, -0.445154310330E-16, 0.989756408210E-20, -0.937913302890E-24 });

        /// <summary>
        /// Type E (Ni-Cr / Cu-Ni), −270 °C to 1000 °C.
        /// </summary>
        public static readonly TC E = new TC("E", -270, 1000, -270, new double[] { 0 },
            new double[] { 0, 0.586655087080E-01, 0.454109771240E-04, -0.779980486860E-06, -0.258001608430E-07, -0.594525830570E-09, -0.932140586670E-11, -0.102876055340E-12, -0.803701236210E-15, -0.439794973910E-17, -0.164147763550E-19, -0.396736195160E-22, -0.558273287210E-25, -0.346578420130E-28 },
            new double[] { 0, 0.586655087100E-01, 0.450322755820E-04, 0.289084072120E-07, -0.330568966520E-09, 0.650244032700E-12, -0.191974955040E-15, -0.125366004970E-17, 0.214892175690E-20, -0.143880417820E-23, 0.359608994810E-27 });

        /// <summary>
        /// Type J (Fe / Cu-Ni), −210 °C to 1200 °C.
        /// </summary>
        public static readonly TC J = new TC("J", -210, 1200, -210, new double[] { 760 },
            new double[] { 0, 0.503811878150E-01, 0.304758369300E-04, -0.856810657200E-07, 0.132281952950E-09, -0.170529583370E-12, 0.209480906970E-15, -0.125383953360E-18, 0.156317256970E-22 },
            new double[] { 0.296456256810E+03, -0.149761277860E+01, 0.317871039240E-02, -0.318476867010E-05, 0.157208190040E-08, -0.306913690560E-12 });

        /// <summary>
        /// Type K (Ni-Cr / Ni-Al), −270 °C to 1372 °C.
        /// </summary>
        public static readonly TC K = new TC("K", -270, 1372, -270, new double[] { 0 },
            new double[] { 0, 0.394501280250E-01, 0.236223735980E-04, -0.328589067840E-06, -0.499048287770E-08, -0.675090591730E-10, -0.574103274280E-12, -0.310888728940E-14, -0.104516093650E-16, -0.198892668780E-19, -0.163226974860E-22 },
            new double[] { -0.176004136860E-01, 0.389212049750E-01, 0.185587700320E-04, -0.994575928740E-07, 0.318409457190E-09, -0.560728448890E-12, 0.560750590590E-15, -0.320207200030E-18, 0.971511471520E-22, -0.121047212750E-25 });

        /// <summary>
        /// Type N (Ni-Cr-Si / Ni-Si), −270 °C to 1300 °C.
        /// </summary>
        public static readonly TC N = new TC("N", -270, 1300, -270, new double[] { 0 },
            new double[] { 0, 0.261591059620E-01, 0.109574842280E-04, -0.938411115540E-07, -0.464120397590E-10, -0.263033577160E-11, -0.226534380030E-13, -0.760893007910E-16, -0.934196678350E-19 },
            new double[] { 0, 0.259293946010E-01, 0.157101418800E-04, 0.438256272370E-07, -0.252611697940E-09, 0.643118193390E-12, -0.100634715190E-14, 0.997453389920E-18, -0.608632456070E-21, 0.208492293390E-24, -0.306821961510E-28 });

        /// <summary>
        /// Type R (Pt-13%Rh / Pt), −50 °C to 1768.1 °C.
        /// </summary>
        public static readonly TC R = new TC("R", -50, 1768.1, -50, new double[] { 1064.18, 1664.5 },
            new double[] { 0, 0.528961729765E-02, 0.139166589782E-04, -0.238855693017E-07, 0.356916001063E-10, -0.462347666298E-13, 0.500777441034E-16, -0.373105886191E-19, 0.157716482367E-22, -0.281038625251E-26 },
            new double[] { 0.295157925316E+01, -0.252061251332E-02, 0.159564501865E-04, -0.764085947576E-08, 0.205305291024E-11, -0.293359668173E-15 },
            new double[] { 0.152232118209E+03, -0.268819888545E+00, 0.171280280471E-03, -0.345895706453E-07, -0.934633971046E-14 });

        /// <summary>
        /// Type S (Pt-10%Rh / Pt), −50 °C to 1768.1 °C.
        /// </summary>
        public static readonly TC S = new TC("S", -50, 1768.1, -50, new double[] { 1064.18, 1664.5 },
            new double[] { 0, 0.540313308631E-02, 0.125934289740E-04, -0.232477968689E-07, 0.322028823036E-10, -0.331465196389E-13, 0.255744251786E-16, -0.125068871393E-19, 0.271443176145E-23 },
            new double[] { 0.132900444085E+01, 0.334509311344E-02, 0.654805192818E-05, -0.164856259209E-08, 0.129989605174E-13 },
            new double[] { 0.146628232636E+03, -0.258430516752E+00, 0.163693574641E-03, -0.330439046987E-07, -0.943223690612E-14 });

        /// <summary>
        /// Type T (Cu / Cu-Ni), −270 °C to 400 °C.
        /// </summary>
        public static readonly TC T = new TC("T", -270, 400, -270, new double[] { 0 },
            new double[] { 0, 0.387481063640E-01, 0.441944343470E-04, 0.118443231050E-06, 0.200329735540E-07, 0.901380195590E-09, 0.226511565930E-10, 0.360711542050E-12, 0.384939398830E-14, 0.282135219250E-16, 0.142515947790E-18, 0.487686622860E-21, 0.107955392700E-23, 0.139450270620E-26, 0.797951539270E-30 },
            new double[] { 0, 0.387481063640E-01, 0.332922278800E-04, 0.206182434040E-06, -0.218822568460E-08, 0.109968809280E-10, -0.308157587720E-13, 0.454791352900E-16, -0.275129016730E-19 });

        /// <summary>
        /// Every built-in thermocouple, the pass-through last.
        /// </summary>
        static readonly TC[] All = { B, E, J, K, N, R, S, T, mV };

        /// <summary>
        /// The built-in sensor of that name (case ignored), or null.
        /// </summary>
        public static TC GetTCByName(string name)
        {
            return All.FirstOrDefault(tc => string.Equals(tc.Name, name, StringComparison.OrdinalIgnoreCase));
        }
        #endregion
    }
}
