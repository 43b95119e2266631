/*
 * Transfer function described by input and output formula text plus input and output range info.
 * It does no numeric conversion itself, since both nominal methods return NaN.
 */
using BRILERO.Module.Common;
using System;

namespace BRILERO.Module.Functions {
    public class TFormulaXferFunction : TXferFunction {
        private TRange _inputInfo;
        public TRange InputInfo { get { return _inputInfo; } set { _inputInfo = value; } }

        private string _InputFormula = string.Empty;
        public string InputFormula { get { return _InputFormula; } set { _InputFormula = value; } }

        private TRange _outputInfo;
        public TRange OutputInfo { get { return _outputInfo; } set { _outputInfo = value; } }

        private string _OutputFormula = string.Empty;
        public string OutputFormula { get { return _OutputFormula; } set { _OutputFormula = value; } }

        public TFormulaXferFunction() : base(XferFunType.Formula) { }

        /// <summary>
        /// NaN in both directions, so callers get no usable number from this type. They have to
        /// test with double.IsNaN, because NaN never equals itself.
        /// </summary>
        public override double GetNominalOutput(double input) {
            return double.NaN;
        }

        public override double GetNominalInput(double output) {
            return double.NaN;
        }

        public override int GetHashCode() {
            return base.GetHashCode() ^ InputFormula.GetHashCode() ^ OutputFormula.GetHashCode();
        }

        public override bool Equals(object obj) {
            return base.Equals(obj);
        }

        /// <summary>
        /// Two nulls are equal and one null is not. Otherwise equal means the same InputInfo and
        /// OutputInfo objects and formulas that match ignoring case. TRange defines no == of its
        /// own, so the range check compares references. Base-class state such as the function type
        /// is not compared.
        /// </summary>
        public static bool operator ==(TFormulaXferFunction xfun1, TFormulaXferFunction xfun2) {
            if (object.Equals(xfun1, null) || object.Equals(xfun2, null))
                return object.Equals(xfun1, xfun2);
            if (xfun1.InputInfo == xfun2.InputInfo && xfun1.OutputInfo == xfun2.OutputInfo &&
                xfun1.InputFormula.Equals(xfun2.InputFormula, StringComparison.OrdinalIgnoreCase) && xfun1.OutputFormula.Equals(xfun2.OutputFormula, StringComparison.OrdinalIgnoreCase))
                return true;
            return false;
        }

        /// <summary>
        /// Exact negation of ==, written out term by term, so the two operators always disagree.
        /// </summary>
        public static bool operator !=(TFormulaXferFunction xfun1, TFormulaXferFunction xfun2) {
            if (object.Equals(xfun1, null) || object.Equals(xfun2, null))
                return !object.Equals(xfun1, xfun2);
            if (xfun1.InputInfo != xfun2.InputInfo || xfun1.OutputInfo != xfun2.OutputInfo ||
                !xfun1.InputFormula.Equals(xfun2.InputFormula, StringComparison.OrdinalIgnoreCase) || !xfun1.OutputFormula.Equals(xfun2.OutputFormula, StringComparison.OrdinalIgnoreCase))
                return true;
            return false;
        }
    }
}
