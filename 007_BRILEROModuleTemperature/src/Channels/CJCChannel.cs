using BRILERO.Module.Base;
using BRILERO.Module.Common;
using SelreFen.Application.Core;
using SelreFen.Formulae.Temperature;

namespace BRILERO.Module.Temperature.Channels
{
    /// <summary>
    /// A thermocouple channel's cold junction: measured inside the module, a fixed value, or an
    /// RTD on the other channel (External).
    /// </summary>
    public class CJCChannel
    {
        #region Fields
        private CJCType cjcType;
        private double fixedCJC_Celsius;
        private double extCJC_Celsius;
        #endregion

        public CJCChannel(CJCType cjcType, double fixedCJC_Celsius, int decimals, string extRtdName)
        {
            InnerCJC = new TVar(TemperatureUnit.C, 8, decimals);
            FixedCJC = new TVar(TemperatureUnit.C, 8, decimals);
            ExtCJCSensor = SelreFen.Formulae.Temperature.RTDS.RTD.GetRTDByName(extRtdName, false);
            this.cjcType = cjcType;
            FixedCJC_Celsius = fixedCJC_Celsius;
        }

        #region Properties
        public CJCType CjcType
        {
            get { return cjcType; }
        }

        /// <summary>
        /// The cold junction as the module measures it (°C kept in the channel's unit).
        /// </summary>
        public TVar InnerCJC { get; private set; }

        /// <summary>
        /// The fixed cold junction in the channel's unit.
        /// </summary>
        public TVar FixedCJC { get; private set; }

        public double FixedCJC_Celsius
        {
            get { return fixedCJC_Celsius; }
            set
            {
                fixedCJC_Celsius = value;
                TVar.SetValue(FixedCJC, value, TemperatureUnit.C);
            }
        }

        /// <summary>
        /// The RTD on the other channel that measures the cold junction when External.
        /// </summary>
        public TemperatureSensor ExtCJCSensor { get; private set; }

        /// <summary>
        /// The cold junction in effect: fixed, or measured (inside, or by the external RTD).
        /// </summary>
        public TVar CurrentCjc
        {
            get { return cjcType == CJCType.Fixed ? FixedCJC : InnerCJC; }
        }

        public double CurrentCjc_Celsius
        {
            get
            {
                switch (cjcType)
                {
                    case CJCType.Fixed: return fixedCJC_Celsius;
                    case CJCType.External: return extCJC_Celsius;
                    default: return Unit.Convert(InnerCJC.Value, InnerCJC.Unit, TemperatureUnit.C);
                }
            }
        }
        #endregion

        public void SetCjcType(CJCType type)
        {
            cjcType = type;
        }

        /// <summary>
        /// Takes the other channel's resistance (Ω) as the cold junction, through ExtCJCSensor.
        /// </summary>
        public void UpdateExtCJC(double ohm)
        {
            if (ExtCJCSensor == null) return;
            extCJC_Celsius = ExtCJCSensor.ConvertToTemperature(ohm);
            TVar.SetValue(InnerCJC, extCJC_Celsius, TemperatureUnit.C);
        }
    }
}
