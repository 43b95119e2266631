using System;
using System.Drawing;
using BRILERO.Module.Base;

namespace BRILERO.Module.BaseChannels
{
    /// <summary>
    /// A humidity channel (its stability members are those of BaseChannel).
    /// </summary>
    public abstract class HumidityChannel : BaseChannel
    {
        #region Constructors
        /// <summary>
        /// A humidity channel with its id, name, function and icons.
        /// </summary>
        protected HumidityChannel(Guid id, string name, FunctionType functionType, Image image, Image activeImage)
            : base(id, name, functionType, image, activeImage)
        {
        }
        #endregion
    }
}
