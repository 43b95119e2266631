/*
 * Connects the sensor library to the application framework by overriding base members: it supplies
 * button images and a localized name, shows a modal sensor type selection dialog when opened, and
 * does nothing on factory restore.
 */
using System.Text;

using BRILERO.App.Base;

using System.Drawing;

using Resources;

using BRILERO.UI.Base.SensorLibrary;



using SelreFen.Application.Core;



namespace BRILERO.App.SensorLibrary
{
    class SensorLibraryApp : ApplicationBase
    {
        #region ApplicationBase Overrides

        /// <summary>
        /// The getter always returns the fixed active image, so a value passed to the setter goes
        /// to the base but is never read back here.
        /// </summary>
        public override System.Drawing.Image AppActiveImage
        {
            get
            {
                return Resources.ImagesManager.Application.SensorLibrary_Active;
            }
            set
            {
                base.AppActiveImage = value;
            }
        }

        public override string AppName
        {
            get
            {
                // Return the application name for the application button.
                return Resources.StringsManager.GetString("Sensor_SensorLib");
            }
        }

        public override void Open()
        {
            // Open the Sensor Library Form.
            using (SensorTypeSelectForm form = new SensorTypeSelectForm(false))
            {
                // Blocks until the dialog closes; the using block then disposes the form.
                form.ShowDialog();
            }
        }

        public override System.Drawing.Image AppImage
        {
            get
            {
                return Resources.ImagesManager.Application.SensorLibrary;
            }
        }

        /// <summary>
        /// Left empty, so a factory restore changes nothing here for any role.
        /// </summary>
        public override void FactoryRestore(SelreFen.Application.Core.Roles role)
        {

        }

        #endregion
    }
}
