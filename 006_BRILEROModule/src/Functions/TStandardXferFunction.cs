/*
 * Maps between an input span and an output span in both directions, using a linear, square,
 * square-root, 1.5-power or 2.5-power law. The ends and units are copied into plain fields from
 * two TRange objects or from a ScaleConfig, and every conversion reads only those fields, not
 * InputInfo or OutputInfo. GetNominalOutput normalizes the input to the input span, applies PowerN
 * and scales the result onto the output span. GetNominalInput undoes this with AntiPowerN.
 */
using BRILERO.Module.Common;
using System;
using SelreFen.Application.Core;
using SelreFen.Conversion;

namespace BRILERO.Module.Functions {
    public class TStandardXferFunction : TXferFunction {
        private TRange _inputInfo;
        public TRange InputInfo { get { return _inputInfo; } set { _inputInfo = value; } }

        private TRange _outputInfo;
        public TRange OutputInfo { get { return _outputInfo; } set { _outputInfo = value; } }

        private Unit inputUnit;
        public Unit InputUnit { get => inputUnit; set => inputUnit = value; }

        private double inputLrv;
        public double InputLrv { get => inputLrv; set => inputLrv = value; }

        private double inputUrv;
        public double InputUrv { get => inputUrv; set => inputUrv = value; }

        private Unit outputUnit;
        public Unit OutputUnit { get => outputUnit; set => outputUnit = value; }

        private double outputLrv;
        public double OutputLrv { get => outputLrv; set => outputLrv = value; }

        private double outputUrv;
        public double OutputUrv { get => outputUrv; set => outputUrv = value; }

        /// <summary>
        /// Signed spans: a descending range gives a negative span, unlike TRange.Span.
        /// </summary>
        public double InputSpan => inputUrv - inputLrv;
        public double OutputSpan => outputUrv - outputLrv;

        protected TStandardXferFunction(XferFunType functionType) : base(functionType) { }

        /// <summary>
        /// Copies the range ends and units once, so later changes to the TRange objects do not
        /// change the conversion. OutputDecimal follows outRange's decimals.
        /// </summary>
        public TStandardXferFunction(XferFunType functionType, TRange inRange, TRange outRange) : base(functionType) {
            InputInfo = inRange;
            OutputInfo = outRange;

            inputLrv = inRange.LRV;
            inputUrv = inRange.URV;
            inputUnit = inRange.Unit;

            outputLrv = outRange.LRV;
            outputUrv = outRange.URV;
            outputUnit = outRange.Unit;

            OutputDecimal = outRange.Decimals;
        }

        /// <summary>
        /// With a null config nothing is set, leaving zero ends and whatever function type the base
        /// parameterless constructor gives. For a TextualUnit, the unit's name is overwritten with
        /// the stored name.
        /// </summary>
        public TStandardXferFunction(ScaleConfig config) {
            if (config != null) {
                _funType = config.XferFuncType;
                inputLrv = config.InputLrv;
                inputUrv = config.InputUrv;
                inputUnit = Units.GetUnitById(config.InputUnitID);
                if (inputUnit is TextualUnit) inputUnit.Name = config.InputUnitName;
                outputLrv = config.OutputLrv;
                outputUrv = config.OutputUrv;
                outputUnit = Units.GetUnitById(config.OutputUnitID);
                if (outputUnit is TextualUnit) outputUnit.Name = config.OutputUnitName;
                outputDecimal = config.OutputDecimals;
            }
        }

        public override double GetNominalOutput(double input) {
            return GetNominalOutput(input, false);
        }

        /// <summary>
        /// Linear: input 12 on 4..20 mapped to 0..100 gives 0 + 8*100/16 = 50. The other laws use
        /// the magnitude of the normalized input and restore the sign from input &lt; InputLrv, so
        /// SquareRoot with the same spans and input 8 gives sqrt(0.25)*100 = 50. A zero input span
        /// returns 0 for Linear but OutputLrv for the other laws.
        /// </summary>
        public double GetNominalOutput(double input, bool isTask) {
            double A = 0, delX = (InputUrv - InputLrv), delY = (OutputUrv - OutputLrv);
            if (_funType == XferFunType.Linear) {
                if (delX != 0) return OutputLrv + (input - InputLrv) * delY / delX;
                else return 0.0;
            } else {
                // With isTask set, a SquareRoot input outside the input span is extrapolated along
                // the straight line instead of through the root.
                if (isTask && _funType == XferFunType.SquareRoot && (input < InputLrv || input > InputUrv)) {
                    if (delX != 0) return OutputLrv + (input - InputLrv) * delY / delX;
                    else return 0.0;
                }
                if (delX != 0) A = PowerN((input - InputLrv) / delX, _funType);
                double B = A * delY;
                return OutputLrv + (input < InputLrv ? -B : B);
            }
        }

        public override double GetNominalInput(double output) {
            return GetNominalInput(output, false);
        }

        /// <summary>
        /// Inverse of GetNominalOutput. For SquareRoot, output 50 on 0..100 gives 0.5² = 0.25,
        /// times 16 plus 4 gives 8, which recovers the input of the example above. Linear returns 0
        /// when the output span is zero.
        /// </summary>
        public double GetNominalInput(double output, bool isTask) {
            double A = 0, delX = (InputUrv - InputLrv), delY = (OutputUrv - OutputLrv);
            if (_funType == XferFunType.Linear) {
                if (delY != 0) return InputLrv + (output - OutputLrv) * delX / delY;
                else return 0.0;
            } else {
                if (isTask && _funType == XferFunType.SquareRoot && (output < OutputLrv || output > OutputUrv)) {
                    if (delY != 0) return InputLrv + (output - OutputLrv) * delX / delY;
                    else return 0.0;
                }
                if (delX != 0) A = AntiPowerN((output - OutputLrv) / delY, _funType);
                double B = A * delX;
                return InputLrv + (output < OutputLrv ? -B : B);
            }
        }

        /// <summary>
        /// Works on the normalized value. Linear, Square and unknown types keep the sign of x,
        /// while the root-based laws return magnitudes only.
        /// </summary>
        protected double PowerN(double x, XferFunType funcType) {
            switch (funcType) {
                case XferFunType.Linear: return x;
                case XferFunType.Square: return x * x;
                // Abs keeps the roots defined for inputs below InputLrv; the caller restores the
                // direction.
                case XferFunType.SquareRoot: return Math.Sqrt(Math.Abs(x));
                case XferFunType.Pow3SquareRoot: return Math.Pow(Math.Abs(x), 1.5);
                case XferFunType.Pow5SquareRoot: return Math.Pow(Math.Abs(x), 2.5);
                default: return x;
            }
        }

        /// <summary>
        /// Inverse law of PowerN for each type: a square undoes the root, a root undoes the square,
        /// and exponents 2/3 and 0.4 undo the 1.5 and 2.5 powers. Unknown types pass x through
        /// unchanged.
        /// </summary>
        protected double AntiPowerN(double x, XferFunType funcType) {
            switch (funcType) {
                case XferFunType.Linear: return x;
                case XferFunType.Square: return Math.Sqrt(Math.Abs(x));
                case XferFunType.SquareRoot: return x * x;
                case XferFunType.Pow3SquareRoot: return Math.Pow(Math.Abs(x), 2.0 / 3.0);
                case XferFunType.Pow5SquareRoot: return Math.Pow(Math.Abs(x), 0.4);
                default: return x;
            }
        }

        /// <summary>
        /// Defers entirely to the base class; the ends, units and ranges added here take no part in
        /// it.
        /// </summary>
        public override bool Equals(object obj) {
            return base.Equals(obj);
        }
    }
}
