using SelreFen.Application.Core;

namespace BRILERO.Module.Functions
{
    /// <summary>
    /// Subtracts the tare value (stored in its own unit) from the readings.
    /// </summary>
    public class TareFunction
    {
        #region Fields
        private readonly bool support;
        #endregion

        #region Properties
        /// <summary>
        /// The tare settings.
        /// </summary>
        public TareConfig TareConfig { get; set; }

        /// <summary>
        /// Whether the channel supports tare and the config enables it.
        /// </summary>
        public bool IsRunning
        {
            get { return support && TareConfig != null && TareConfig.Enable; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// A tare function for a channel that does or does not support tare.
        /// </summary>
        public TareFunction(bool support, TareConfig config)
        {
            this.support = support;
            TareConfig = config;
        }
        #endregion

        #region Methods
        /// <summary>
        /// The value less the tare value, the tare converted from its unit into the value's unit.
        /// </summary>
        public double GetTaredValue(double value, Unit unit)
        {
            if (!IsRunning) return value;
            return value - Unit.Convert(TareConfig.TareValue, Units.GetUnitById(TareConfig.UnitID), unit);
        }
        #endregion
    }
}
