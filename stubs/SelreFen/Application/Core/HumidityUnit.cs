// Stand-in for SelreFen.Application.Core.HumidityUnit (SelreFen framework): relative humidity.
namespace SelreFen.Application.Core
{
    /// <summary>
    /// Humidity units.
    /// </summary>
    public class HumidityUnit : Unit
    {
        #region Fields
        /// <summary>
        /// Percent relative humidity.
        /// </summary>
        public static readonly HumidityUnit RH = new HumidityUnit(3001, "%RH");
        #endregion

        #region Constructors
        private HumidityUnit(int id, string name) : base(id, name)
        {
        }
        #endregion
    }
}
