namespace BRILERO.Module.Base
{
    /// <summary>
    /// A band of a measuring range with the resolution shown inside it.
    /// </summary>
    public class RangeInfo
    {
        #region Properties
        /// <summary>
        /// Lower end of the band.
        /// </summary>
        public double Lrv { get; private set; }

        /// <summary>
        /// Upper end of the band.
        /// </summary>
        public double Urv { get; private set; }

        /// <summary>
        /// Digits shown in the band.
        /// </summary>
        public int Digits { get; private set; }

        /// <summary>
        /// Decimals shown in the band.
        /// </summary>
        public int Decimals { get; private set; }
        #endregion

        #region Constructors
        /// <summary>
        /// A band and its resolution.
        /// </summary>
        public RangeInfo(double lrv, double urv, int digits, int decimals)
        {
            Lrv = lrv;
            Urv = urv;
            Digits = digits;
            Decimals = decimals;
        }
        #endregion
    }
}
