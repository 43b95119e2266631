using BRILERO.Module.Common;

namespace BRILERO.Module.Functions
{
    /// <summary>
    /// Scale (transfer function) settings: the input and output ranges with their units, compared
    /// by value through == and !=.
    /// </summary>
    public class ScaleConfig
    {
        #region Properties
        /// <summary>
        /// Whether the scale function runs.
        /// </summary>
        public bool ScaleEnable { get; set; }

        /// <summary>
        /// The function's type.
        /// </summary>
        public XferFunType XferFuncType { get; set; }

        /// <summary>
        /// Lower input value.
        /// </summary>
        public double InputLrv { get; set; }

        /// <summary>
        /// Upper input value.
        /// </summary>
        public double InputUrv { get; set; }

        /// <summary>
        /// Input unit id.
        /// </summary>
        public int InputUnitID { get; set; }

        /// <summary>
        /// Input unit name (the text of a textual unit).
        /// </summary>
        public string InputUnitName { get; set; }

        /// <summary>
        /// Lower output value.
        /// </summary>
        public double OutputLrv { get; set; }

        /// <summary>
        /// Upper output value.
        /// </summary>
        public double OutputUrv { get; set; }

        /// <summary>
        /// Output unit id.
        /// </summary>
        public int OutputUnitID { get; set; }

        /// <summary>
        /// Output unit name (the text of a textual unit).
        /// </summary>
        public string OutputUnitName { get; set; }

        /// <summary>
        /// Digits of the output.
        /// </summary>
        public int OutputDigits { get; set; }

        /// <summary>
        /// Decimals of the output.
        /// </summary>
        public int OutputDecimals { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// For the JSON settings reader.
        /// </summary>
        public ScaleConfig() { }

        /// <summary>
        /// A scale from the input range to the output range.
        /// </summary>
        public ScaleConfig(bool enable, XferFunType type, TRange input, TRange output)
        {
            ScaleEnable = enable;
            XferFuncType = type;
            InputLrv = input.LRV;
            InputUrv = input.URV;
            InputUnitID = input.Unit.Id;
            InputUnitName = input.Unit.Name;
            OutputLrv = output.LRV;
            OutputUrv = output.URV;
            OutputUnitID = output.Unit.Id;
            OutputUnitName = output.Unit.Name;
            OutputDigits = output.Digits;
            OutputDecimals = output.Decimals;
        }

        /// <summary>
        /// A copy; the source config must not be null.
        /// </summary>
        public ScaleConfig(ScaleConfig c)
        {
            ScaleEnable = c.ScaleEnable;
            XferFuncType = c.XferFuncType;
            InputLrv = c.InputLrv;
            InputUrv = c.InputUrv;
            InputUnitID = c.InputUnitID;
            InputUnitName = c.InputUnitName;
            OutputLrv = c.OutputLrv;
            OutputUrv = c.OutputUrv;
            OutputUnitID = c.OutputUnitID;
            OutputUnitName = c.OutputUnitName;
            OutputDigits = c.OutputDigits;
            OutputDecimals = c.OutputDecimals;
        }
        #endregion

        #region Operators
        /// <summary>
        /// True when both sides are null or every field matches.
        /// </summary>
        public static bool operator ==(ScaleConfig c1, ScaleConfig c2)
        {
            if (object.Equals(c1, null) || object.Equals(c2, null)) return object.Equals(c1, c2);
            return c1.ScaleEnable == c2.ScaleEnable && c1.XferFuncType == c2.XferFuncType
                && c1.InputLrv == c2.InputLrv && c1.InputUrv == c2.InputUrv && c1.InputUnitID == c2.InputUnitID && c1.InputUnitName == c2.InputUnitName
                && c1.OutputLrv == c2.OutputLrv && c1.OutputUrv == c2.OutputUrv && c1.OutputUnitID == c2.OutputUnitID && c1.OutputUnitName == c2.OutputUnitName
                && c1.OutputDigits == c2.OutputDigits && c1.OutputDecimals == c2.OutputDecimals;
        }

        /// <summary>
        /// The negation of ==.
        /// </summary>
        public static bool operator !=(ScaleConfig c1, ScaleConfig c2)
        {
            return !(c1 == c2);
        }
        #endregion
    }
}
