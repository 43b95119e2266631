/*
 * Plugs the thermal calculator into the application framework. It supplies a localized name and
 * two images, and Open shows ThermalCalculatorForm as a modal dialog. On factory restore it resets
 * the stored sensor choice through ThermalSettings.
 */
using System.Text;
using System.Drawing;
using BRILERO.UI.Base;
using BRILERO.App.Base;
using Resources;
using SelreFen.Application.Core;
using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.RTDS;

namespace BRILERO.App.ThermalCalculator
{
    public class ThermalCalculatorApp : ApplicationBase
    {
        public override string AppName
        {
            get { return Resources.StringsManager.GetString("Applications_ThermalCalculator"); }
        }

        public override Image AppImage
        {
            get { return ImagesManager.Application.Thermal; }
        }

        public override Image AppActiveImage
        {
            get { return ImagesManager.Application.Thermal_Active; }
        }

        public override void Open()
        {
            // The using block disposes the form once the modal dialog returns.
            using (ThermalCalculatorForm form = new ThermalCalculatorForm())
            {
                form.ShowDialog();
            }
        }

        public override void  FactoryRestore(Roles role)
        {
            // Each setter writes to the profile file only if the value changes, so a restore that
            // matches the current settings writes nothing.
            ThermalSettings.iSensorType = (int)SensorType.RTD;
            ThermalSettings.SensorName = RTD.Pt100_385.Name;
        }
    }
}
