namespace BRILERO.Module.Functions
{
    /// <summary>
    /// Stability detection settings, compared by value through == and !=.
    /// </summary>
    public class StableConfig
    {
        #region Properties
        /// <summary>
        /// Whether stability is detected.
        /// </summary>
        public bool Enable { get; set; }

        /// <summary>
        /// Unit id of the tolerance.
        /// </summary>
        public int UnitID { get; set; }

        /// <summary>
        /// Seconds the value must stay inside the tolerance.
        /// </summary>
        public int StableTimeSeconds { get; set; }

        /// <summary>
        /// Allowed deviation, in percent of the span.
        /// </summary>
        public double StableTolerance { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// For the JSON settings reader.
        /// </summary>
        public StableConfig() { }

        /// <summary>
        /// A disabled stability config.
        /// </summary>
        public StableConfig(int unitId, int seconds, double tolerance) : this(false, unitId, seconds, tolerance) { }

        /// <summary>
        /// A stability config.
        /// </summary>
        public StableConfig(bool enable, int unitId, int seconds, double tolerance)
        {
            Enable = enable;
            UnitID = unitId;
            StableTimeSeconds = seconds;
            StableTolerance = tolerance;
        }

        /// <summary>
        /// A copy; the source config must not be null.
        /// </summary>
        public StableConfig(StableConfig config) : this(config.Enable, config.UnitID, config.StableTimeSeconds, config.StableTolerance) { }
        #endregion

        #region Operators
        /// <summary>
        /// True when both sides are null or every field matches.
        /// </summary>
        public static bool operator ==(StableConfig c1, StableConfig c2)
        {
            if (object.Equals(c1, null) || object.Equals(c2, null)) return object.Equals(c1, c2);
            return c1.Enable == c2.Enable && c1.UnitID == c2.UnitID && c1.StableTimeSeconds == c2.StableTimeSeconds && c1.StableTolerance == c2.StableTolerance;
        }

        /// <summary>
        /// The negation of ==.
        /// </summary>
        public static bool operator !=(StableConfig c1, StableConfig c2)
        {
            return !(c1 == c2);
        }
        #endregion
    }
}
