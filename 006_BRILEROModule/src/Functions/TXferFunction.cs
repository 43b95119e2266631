using BRILERO.Module.Common;

namespace BRILERO.Module.Functions
{
    /// <summary>
    /// A transfer (scale) function between a nominal input and a nominal output.
    /// </summary>
    public abstract class TXferFunction
    {
        #region Fields
        /// <summary>
        /// The function's type.
        /// </summary>
        protected XferFunType _funType;

        /// <summary>
        /// Decimals of the output.
        /// </summary>
        protected int outputDecimal;
        #endregion

        #region Properties
        /// <summary>
        /// The function's type.
        /// </summary>
        public XferFunType FunType { get { return _funType; } }

        /// <summary>
        /// Decimals of the output.
        /// </summary>
        public int OutputDecimal { get { return outputDecimal; } set { outputDecimal = value; } }
        #endregion

        #region Constructors
        /// <summary>
        /// A linear function.
        /// </summary>
        protected TXferFunction() { }

        /// <summary>
        /// A function of the type.
        /// </summary>
        protected TXferFunction(XferFunType funType)
        {
            _funType = funType;
        }
        #endregion

        #region Methods
        /// <summary>
        /// The output for an input.
        /// </summary>
        public abstract double GetNominalOutput(double input);

        /// <summary>
        /// The input for an output.
        /// </summary>
        public abstract double GetNominalInput(double output);
        #endregion
    }
}
