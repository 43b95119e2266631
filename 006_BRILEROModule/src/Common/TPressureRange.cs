/*
 * Extends TRange with a pressure type and limits its unit to pressure units. Switching to or from
 * Absolute shifts the ends and limits by 100 kPa expressed in the current unit. SetPressureType
 * does this in place on one range. SetPUnitAndPType does it while rebuilding a range from a source
 * range in a new unit. The guarded setters keep the shared Empty instance from having its type or
 * unit changed.
 */
using System;
using System.Linq;
using System.Text;
using SelreFen.Application.Core;
using SelreFen.Conversion;

namespace BRILERO.Module.Common {
    public class TPressureRange : TRange {
        private PressureType _pType;
        public PressureType PType {
            get { return _pType; }
            protected set {
                // Writes are refused on null-or-Empty, so the shared Empty keeps
                // PressureType.UnDefined.
                if (!IsNullOrEmpty(this)) _pType = value;
            }
        }

        public override Unit Unit {
            get {
                return base.Unit;
            }
            protected set {
                // Only a PressureUnit is accepted, and never on Empty; any other unit is silently
                // ignored. This keeps PUnit non-null for ranges built with a pressure unit.
                if (!IsNullOrEmpty(this) && value is PressureUnit)
                    base.Unit = (PressureUnit)value;
            }
        }

        public PressureUnit PUnit {
            get {
                return Unit as PressureUnit;
            }
        }

        public bool IsAbsolute { get { return PType == PressureType.Absolute; } }

        public override string UnitName {
            get {
                if (PUnit == null) return "???";
                // Absolute ranges get a ".a" suffix, so a unit named kPa shows as kPa.a; without a
                // pressure unit the name is "???".
                return string.Format("{0}{1}", PUnit.Name, IsAbsolute ? ".a" : "");
            }
        }

        /// <summary>
        /// Hides TRange.Empty. IsNullOrEmpty compares by reference against this instance, so
        /// another range with the same values does not count as empty.
        /// </summary>
        public static readonly new TPressureRange Empty = new TPressureRange(6, 0.0, 0.0, PressureUnit.kPa, string.Empty, PressureType.UnDefined);

        public static bool IsNullOrEmpty(TPressureRange range) {
            return range == null || range == Empty;
        }

        /// <summary>
        /// Returns false only for a null range, and true at once when the type already matches.
        /// Going to Absolute adds the offset and clamps LRV and LrvLimit at 0, so an LRV of -120
        /// kPa becomes 0, not -20. Leaving Absolute subtracts the offset without clamping, so a
        /// round trip need not restore the old values. Switching between two non-absolute types
        /// only changes PType.
        /// </summary>
        public static bool SetPressureType(TPressureRange range, PressureType pType) {
            if (range != null) {
                if (range.PType == pType) return true;
                double nLrv = range.LRV;
                double nUrv = range.URV;
                double nLrvLimit = range.LrvLimit;
                double nUrvLimit = range.UrvLimit;
                double p = PressureUnit.ConvertFromKPa(100, range.PUnit);
                if (pType == PressureType.Absolute) {
                    nLrv += p;
                    if (nLrv < 0) nLrv = 0;
                    nUrv += p;
                    nLrvLimit += p;
                    if (nLrvLimit < 0) nLrvLimit = 0;
                    nUrvLimit += p;
                } else if (range.PType == PressureType.Absolute) {
                    nLrv -= p;
                    nUrv -= p;
                    nLrvLimit -= p;
                    nUrvLimit -= p;
                }
                range.PType = pType;
                range.LRV = nLrv;
                range.URV = nUrv;
                range.LrvLimit = nLrvLimit;
                range.UrvLimit = nUrvLimit;
                return true;
            } else return false;
        }

        /// <summary>
        /// One lock shared by every SetPUnitAndPType call, so conversions into different ranges are
        /// serialized too.
        /// </summary>
        private static object syncObj = new object();
        /// <summary>
        /// Rebuilds pRange from orgRange's values, unit and type rather than from pRange's own
        /// values, so repeated calls don't accumulate offsets. Both ranges must be non-null. The
        /// method returns early when a non-empty pRange already has the requested unit and type.
        /// </summary>
        public static void SetPUnitAndPType(TPressureRange pRange, PressureUnit pUnit, PressureType pType, TPressureRange orgRange) {
            if (!IsNullOrEmpty(pRange) && pRange.Unit == pUnit && pRange.PType == pType) return;
            lock (syncObj) {
                double nLrv = orgRange.LRV;
                double nUrv = orgRange.URV;
                double nLrvLimit = orgRange.LrvLimit;
                double nUrvLimit = orgRange.UrvLimit;
                PressureUnit pUnit_ = orgRange.PUnit;
                PressureType pType_ = orgRange.PType;
                // The offset is computed in orgRange's unit because the values are still in that
                // unit here; conversion to pUnit happens only afterwards.
                if (pType == PressureType.Absolute && pType_ != PressureType.Absolute) {
                    double p = PressureUnit.ConvertFromKPa(100, pUnit_);
                    nLrv += p;
                    if (nLrv < 0) nLrv = 0;
                    nUrv += p;
                    nLrvLimit += p;
                    if (nLrvLimit < 0) nLrvLimit = 0;
                    nUrvLimit += p;
                } else if (pType != PressureType.Absolute && pType_ == PressureType.Absolute) {
                    double p = PressureUnit.ConvertFromKPa(100, pUnit_);
                    nLrv -= p;
                    nUrv -= p;
                    nLrvLimit -= p;
                    nUrvLimit -= p;
                }
                nLrv = Unit.Convert(nLrv, pUnit_, pUnit);
                nUrv = Unit.Convert(nUrv, pUnit_, pUnit);
                nLrvLimit = Unit.Convert(nLrvLimit, pUnit_, pUnit);
                nUrvLimit = Unit.Convert(nUrvLimit, pUnit_, pUnit);
                // Decimals are recomputed from pRange.Digits. If the integer part takes 3 digits
                // and Digits is 5, Decimals becomes 2; if it takes Digits or more, Decimals is 0.
                int intLength = TextConverter.Integerbits((long)Math.Max(Math.Abs(nLrv), Math.Abs(nUrv)));
                int deci = intLength < pRange.Digits ? pRange.Digits - intLength : 0;

                pRange.Decimals = deci;
                pRange.PType = pType;
                pRange.LRV = nLrv;
                pRange.URV = nUrv;
                pRange.Unit = pUnit;
                pRange.LrvLimit = nLrvLimit;
                pRange.UrvLimit = nUrvLimit;
            }
        }

        /// <summary>
        /// Without explicit limits the range is unbounded (double.MinValue to double.MaxValue).
        /// Without explicit decimals, the base constructor derives them from digits and the larger
        /// absolute end.
        /// </summary>
        public TPressureRange(int digits, double lrv, double urv, PressureUnit unit, string accuracy, PressureType pType) : this("", digits, lrv, urv, unit, accuracy, double.MinValue, double.MaxValue, DIGITS_LIMIT, pType) { }

        public TPressureRange(string name, int digits, double lrv, double urv, PressureUnit unit, string accuracy, int digitsLimit, PressureType pType) : this(name, digits, lrv, urv, unit, accuracy, double.MinValue, double.MaxValue, digitsLimit, pType) { }

        public TPressureRange(string name, int digits, double lrv, double urv, PressureUnit unit, string accuracy, double lrvLimit, double urvLimit, int digitsLimit, PressureType pType) : base(name, digits, lrv, urv, unit, accuracy, lrvLimit, urvLimit, digitsLimit) {
            _pType = pType;
        }

        /// <summary>
        /// Copies every field of range, including its current Decimals and PType.
        /// </summary>
        public TPressureRange(TPressureRange range) : this(range.Name, range.Digits, range.Decimals, range.LRV, range.URV, range.PUnit, range.Accuracy, range.LrvLimit, range.UrvLimit,range.DigitsLimit, range.PType) { }

        public TPressureRange(string name, int digits, int decimals, double lrv, double urv, PressureUnit unit, string accuracy, PressureType pType) : this(name, digits, decimals, lrv, urv, unit, accuracy, double.MinValue, double.MaxValue, DIGITS_LIMIT, pType) { }

        public TPressureRange(string name, int digits, int decimals, double lrv, double urv, PressureUnit unit, string accuracy, double lrvLimit, double urvLimit, int digitsLimit, PressureType pType) : base(name, digits, decimals, lrv, urv, unit, accuracy, lrvLimit, urvLimit, digitsLimit) {
            _pType = pType;
        }
    }
}
