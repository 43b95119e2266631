/*
 * Describes a value range for display: its ends, unit, accuracy text, number of significant digits
 * and the resulting decimals. It also holds limits that bound where the ends may be moved and a
 * ceiling on digits. Decimals is Digits minus the integer digits of the larger absolute end,
 * floored at 0. The static SetUnit, SetDigits and SetLrvUrv helpers recompute it each time they
 * change the range. Because the setters for ends, unit and digits are protected, outside code
 * changes them through these helpers, which return false and change nothing when they reject a
 * request.
 */
using System;
using System.Linq;
using System.Text;
using SelreFen.Application.Core;
using SelreFen.Conversion;

namespace BRILERO.Module.Common {
    /// <summary>
    /// 表示值范围，包括范围数值的单位、小数点位数等。
    /// </summary>
    public class TRange {
        /// <summary>
        /// Default ceiling for DigitsLimit. SetDigits refuses more digits than the limit, and
        /// IsUnitFit uses it to bound both the smallest and the largest converted end.
        /// </summary>
        public const int DIGITS_LIMIT = 7;

        private string _name;
        /// <summary>
        /// 获取范围名称。
        /// </summary>
        public string Name { get { return _name; } protected set { _name = value; } }
        private int _digits;
        /// <summary>
        /// 获取或设置范围显示的有效位数
        /// </summary>
        public int Digits { get { return _digits; } protected set { _digits = value; } }
        private int _decimals;
        /// <summary>
        /// 获取范围小数位数
        /// </summary>
        public int Decimals { get { return _decimals; } protected set { _decimals = value; } }
        private double _lrv;
        /// <summary>
        /// 获取范围下限值
        /// </summary>
        public double LRV { get { return _lrv; } protected set { _lrv = value; } }
        private double _urv;
        /// <summary>
        /// 获取范围上限值
        /// </summary>
        public double URV { get { return _urv; } protected set { _urv = value; } }
        private Unit _unit;
        /// <summary>
        /// 获取范围单位
        /// </summary>
        public virtual Unit Unit { get { return _unit; } protected set { _unit = value; } }
        private string _accuracy;
        /// <summary>
        /// 获取范围精度
        /// </summary>
        public string Accuracy { get { return _accuracy; } protected set { _accuracy = value; } }

        private double _lrvLimit;
        public double LrvLimit { get { return _lrvLimit; } protected set { _lrvLimit = value; } }

        private double _urvLimit;
        public double UrvLimit { get { return _urvLimit; } protected set { _urvLimit = value; } }

        private int _digitsLimit;
        /// <summary>
        /// Unlike the other properties this setter is public, so the ceiling checked by SetDigits
        /// and IsUnitFit can be changed directly.
        /// </summary>
        public int DigitsLimit { get => _digitsLimit; set => _digitsLimit = value; }

        /// <summary>
        /// Integer digits of the larger absolute end as counted by TextConverter. The cast to long
        /// drops the fraction first, so ends of 0.75 and 0 give the same input.
        /// </summary>
        public int Integerbits { get { return TextConverter.Integerbits((long)Math.Max(Math.Abs(URV), Math.Abs(LRV))); } }

        /// <summary>
        /// Always non-negative; for ends -150 and 100 it is 150.
        /// </summary>
        public double MaxAbsValue {
            get {
                return Math.Abs(URV) > Math.Abs(LRV) ? Math.Abs(URV) : Math.Abs(LRV);
            }
        }

        /// <summary>
        /// 获取范围跨度
        /// </summary>
        public double Span { get { return Math.Abs(URV - LRV); } }

        /// <summary>
        /// 获取范围单位
        /// </summary>
        public virtual string UnitName {
            get {
                if (Unit == null) return "???";
                else return string.Format("{0}", Unit.Name);
            }
        }

        /// <summary>
        /// 获取范围当量单位
        /// </summary>
        public virtual string RangeText { get { return string.Format("({0}~{1}) {2}", TextConverter.Format(LRV, Decimals, false), TextConverter.Format(URV, Decimals, false), UnitName); } }

        /// <summary>
        /// 获取范围当量单位
        /// </summary>
        public virtual string RangeTextWithoutUnit { get { return string.Format("({0}~{1})", TextConverter.Format(LRV, Decimals, false), TextConverter.Format(URV, Decimals, false)); } }

        /// <summary>
        /// 初始化 <see cref="TRange"/> 类的新实例。
        /// </summary>
        public TRange(int digits, double lrv, double urv, Unit unit, string accuracy) : this("", digits, lrv, urv, unit, accuracy, double.MinValue, double.MaxValue, DIGITS_LIMIT) { }

        public TRange(string name, int digits, double lrv, double urv, Unit unit, string accuracy, int digitsLimit) : this(name, digits, lrv, urv, unit, accuracy, double.MinValue, double.MaxValue, digitsLimit) { }

        public TRange(string name, int digits, double lrv, double urv, Unit unit, string accuracy, double lrvLimit, double urvLimit) : this(name, digits, lrv, urv, unit, accuracy, lrvLimit, urvLimit, DIGITS_LIMIT) { }

        /// <summary>
        /// Derives decimals rather than taking them. If the larger absolute end has 4 integer
        /// digits and digits is 6, decimals is 2; when the integer part needs digits or more,
        /// decimals is 0.
        /// </summary>
        public TRange(string name, int digits, double lrv, double urv, Unit unit, string accuracy, double lrvLimit, double urvLimit, int digitsLimit) {
            _name = name;
            _digits = digits;
            _lrv = lrv;
            _urv = urv;
            _unit = unit;
            _accuracy = accuracy;
            int intLength = TextConverter.Integerbits((long)Math.Max(Math.Abs(lrv), Math.Abs(urv)));
            _decimals = intLength < digits ? digits - intLength : 0;
            _lrvLimit = lrvLimit;
            _urvLimit = urvLimit;
            _digitsLimit = digitsLimit;
        }

        /// <summary>
        /// Goes through the explicit-decimals constructor, so the copy keeps the source's Decimals
        /// instead of deriving them again.
        /// </summary>
        public TRange(TRange range) : this(range.Name, range.Digits, range.Decimals, range.LRV, range.URV, range.Unit, range.Accuracy, range.LrvLimit, range.UrvLimit, range.DigitsLimit) { }

        /// <summary>
        /// Without accuracy text, as HumidityModule builds its %RH range.
        /// </summary>
        public TRange(string name, int digits, int decimals, double lrv, double urv, Unit unit) : this(name, digits, decimals, lrv, urv, unit, string.Empty) { }

        public TRange(string name, int digits, int decimals, double lrv, double urv, Unit unit, string accuracy) : this(name, digits, decimals, lrv, urv, unit, accuracy, double.MinValue, double.MaxValue, DIGITS_LIMIT) { }

        /// <summary>
        /// With limits and the default DigitsLimit, as TC_MChannel builds its temperature range.
        /// </summary>
        public TRange(string name, int digits, int decimals, double lrv, double urv, Unit unit, string accuracy, double lrvLimit, double urvLimit) : this(name, digits, decimals, lrv, urv, unit, accuracy, lrvLimit, urvLimit, DIGITS_LIMIT) { }

        /// <summary>
        /// Takes decimals as given, so they may disagree with Digits until one of the Set helpers
        /// recomputes them.
        /// </summary>
        public TRange(string name, int digits, int decimals, double lrv, double urv, Unit unit, string accuracy, double lrvLimit, double urvLimit, int digitsLimit) {
            _name = name;
            _digits = digits;
            _decimals = decimals;
            _lrv = lrv;
            _urv = urv;
            _unit = unit;
            _accuracy = accuracy;
            _lrvLimit = lrvLimit;
            _urvLimit = urvLimit;
            _digitsLimit = digitsLimit;
        }

        public override string ToString() {
            return RangeText;
        }

        /// <summary>
        /// Shared placeholder range; IsNullOrEmpty matches it by reference only.
        /// </summary>
        public static readonly TRange Empty = new TRange(6, 0.0, 0.0, Unit.Empty, string.Empty);

        public static bool IsNullOrEmpty(TRange range) {
            return range == null || range == Empty;
        }

        /// <summary>
        /// Rejects a null range, or a unit whose concrete type differs from range.Unit's; the
        /// GetType match is exact, so subclasses don't fit. Both unit and range.Unit must be
        /// non-null. The larger converted end must be at least 0.1^(DigitsLimit-1), which is
        /// 0.000001 for the default 7, and its integer digits must not exceed DigitsLimit.
        /// </summary>
        public static bool IsUnitFit(TRange range, Unit unit) {
            if (range == null || !unit.GetType().Equals(range.Unit.GetType())) return false;
            double max = Math.Max(Math.Abs(Unit.Convert(range.LRV, range.Unit, unit)), Math.Abs(Unit.Convert(range.URV, range.Unit, unit)));
            if (max < Math.Pow(0.1, range.DigitsLimit - 1)) return false;
            return TextConverter.Integerbits((long)max) <= range.DigitsLimit;
        }

        /// <summary>
        /// Converts ends and limits to the new unit, recomputes decimals from the unchanged Digits
        /// and sets Unit last. When IsUnitFit fails, the range is left exactly as it was.
        /// </summary>
        public static bool SetUnit(TRange range, Unit unit) {
            if (!IsUnitFit(range, unit)) return false;
            double nLrv = Unit.Convert(range.LRV, range.Unit, unit);
            double nUrv = Unit.Convert(range.URV, range.Unit, unit);
            double nLrvLimit = Unit.Convert(range.LrvLimit, range.Unit, unit);
            double nUrvLimit = Unit.Convert(range.UrvLimit, range.Unit, unit);
            int intLength = TextConverter.Integerbits((long)Math.Max(Math.Abs(nLrv), Math.Abs(nUrv)));
            int deci = intLength < range.Digits ? range.Digits - intLength : 0;
            range.Decimals = deci;
            range.LRV = nLrv;
            range.URV = nUrv;
            range.LrvLimit = nLrvLimit;
            range.UrvLimit = nUrvLimit;
            range.Unit = unit;
            return true;
        }

        /// <summary>
        /// Refuses a null range or digits above DigitsLimit. Zero or negative digits are accepted
        /// and give 0 decimals. With digits 5 and 3 integer digits, Decimals becomes 2.
        /// </summary>
        public static bool SetDigits(TRange range, int digits) {
            if (range == null || digits > range.DigitsLimit) return false;
            range.Digits = digits;
            range.Decimals = range.Integerbits < range.Digits ? range.Digits - range.Integerbits : 0;
            return true;
        }

        /// <summary>
        /// Both ends must lie inside [LrvLimit, UrvLimit], inclusive. Their order isn't checked, so
        /// lrv may exceed urv; Span still comes out positive through Math.Abs.
        /// </summary>
        public static bool SetLrvUrv(TRange range, double lrv, double urv) {
            if (range == null || lrv < range.LrvLimit || lrv > range.UrvLimit || urv < range.LrvLimit || urv > range.UrvLimit) return false;
            range.LRV = lrv;
            range.URV = urv;
            range.Decimals = range.Integerbits < range.Digits ? range.Digits - range.Integerbits : 0;
            return true;
        }
    }
}
