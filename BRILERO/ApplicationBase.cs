using System.Drawing;
using SelreFen.Application.Core;

namespace BRILERO.App.Base
{
    /// <summary>
    /// An application of the home screen: its tile (name and images) and what a tap on it opens.
    /// </summary>
    public abstract class ApplicationBase
    {
        #region Properties
        /// <summary>
        /// The tile's image.
        /// </summary>
        public virtual Image AppImage
        {
            get { return null; }
        }

        private Image appActiveImage = null;
        /// <summary>
        /// The tile's image while pressed.
        /// </summary>
        public virtual Image AppActiveImage
        {
            get { return appActiveImage; }
            set { appActiveImage = value; }
        }

        /// <summary>
        /// The tile's text.
        /// </summary>
        public virtual string AppName
        {
            get { return GetType().Name; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Runs the application; a screen is shown modally.
        /// </summary>
        public virtual void Open()
        {
        }

        /// <summary>
        /// Restores the application's settings for a factory reset of the role.
        /// </summary>
        public virtual void FactoryRestore(Roles role)
        {
        }
        #endregion
    }
}
