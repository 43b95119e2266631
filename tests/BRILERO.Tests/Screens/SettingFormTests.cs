/*
 * Opens the RTD and thermocouple settings forms as modeless windows, drives their combos and OK
 * button with simulated taps, then reads the configuration the form exposes. Choose finds a combo
 * by its head text and taps it to open its popup. It then taps a radio item by position, so each
 * option index depends on the order in which the popup lists its items. In the read-only case no
 * popup opens and the form returns the very config object it was given.
 */
using System.Linq;
using System.Windows.Forms;
using BRILERO.Module.ChannelConfigs;
using BRILERO.Module.Common;
using BRILERO.Tests.Controls;
using BRILERO.UI.Base.SettingForms;
using BRILERO.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.Formulae.Temperature.TCS;
using Xunit;

namespace BRILERO.Tests.Screens
{
    /// <summary>
    /// The temperature channel settings screens: choices made on their combos come back as the
    /// new configuration on OK.
    /// </summary>
    public class SettingFormTests
    {
        /// <summary>
        /// Opens a combo of the form and taps one of its options.
        /// </summary>
        private static void Choose(Form form, string head, int option)
        {
            // Single throws when no combo, or more than one, has this head text, so a renamed or
            // duplicated label fails the test here.
            ucComboButton combo = form.Controls.OfType<ucComboButton>().Single(c => c.HeadText == head);
            // Tap coordinates are relative to the control.
            Touch.Tap(combo, 200, 30);
            // The opened popup is found as the visible one among the open forms; Single fails if
            // the tap opened none or several.
            ucPopupForm popup = Application.OpenForms.OfType<ucPopupForm>().Single(p => p.Visible);
            // ElementAt counts from zero, so option 1 is the popup's second item.
            Touch.Tap(popup.Controls.OfType<ucRadioItem>().ElementAt(option), 10, 10);
        }

        private static void Ok(Form form)
        {
            Touch.Tap(form.Controls.OfType<ucButton>().Single(b => b.LocalizableTextKeyword == "Ok"), 10, 10);
        }

        [Fact]
        public void RtdFormReturnsTheChosenSensorUnitAndDecimals()
        {
            // Starting from Pt100_385, °C and 2 decimals, the indexes chosen below give
            // Pt1000_385, kelvin and 3 decimals.
            using (RTDSettingForm form = new RTDSettingForm("CH1", new RTDConfig(RTD.Pt100_385, TemperatureUnit.C, 2), true, false))
            {
                // Show rather than ShowDialog lets the test go on while the form is open.
                form.Show();
                Choose(form, "Sensor", 1);
                Choose(form, "Unit", 2);
                Choose(form, "Decimals", 3);
                Ok(form);

                Assert.Equal(DialogResult.OK, form.DialogResult);
                // Assert.Same shows that the form hands back the shared sensor and unit instances
                // from the lists, not new copies.
                Assert.Same(RTD.Pt1000_385, form.Config.Sensor);
                Assert.Same(TemperatureUnit.K, form.Config.TUnit);
                Assert.Equal(3, form.Config.DecimalsForSensor);
            }
        }

        [Fact]
        public void TcFormKeepsTheFixedJunctionAndTakesAnExternalOne()
        {
            TCConfig old = new TCConfig(TC.K, TemperatureUnit.C, 1, CJCType.Fixed, 23.5, null);
            using (TCSettingForm form = new TCSettingForm("CH2", old))
            {
                form.Show();
                // K is at index 3 of the sensor list, and index 7, chosen next, gives T.
                Assert.Equal(3, form.Controls.OfType<ucComboButton>().Single(c => c.HeadText == "Sensor").SelectedIndex);
                Choose(form, "Sensor", 7);
                // The third CJC option is External, and the second item of the CJC sensor combo
                // that follows is Pt1000_385.
                Choose(form, "CJC", 2);
                Choose(form, "CJC sensor", 1);
                Ok(form);

                Assert.Same(TC.T, form.Config.Sensor);
                Assert.Equal(CJCType.External, form.Config.CjcType);
                Assert.Same(RTD.Pt1000_385, form.Config.ExtCJCSensor);
                // The fixed junction value from the old config is carried over even though the
                // junction type is now external.
                Assert.Equal(23.5, form.Config.FixedCJCValue_Celsius);
            }
        }

        [Fact]
        public void ReadOnlyFormOffersNoOkAndNoChoice()
        {
            RTDConfig config = new RTDConfig(RTD.Pt100_385, TemperatureUnit.C, 2);
            using (RTDSettingForm form = new RTDSettingForm("CH1", config, false, true))
            {
                form.Show();
                Assert.False(form.Controls.OfType<ucButton>().Single(b => b.LocalizableTextKeyword == "Ok").Visible);
                // A tap on a combo of the read-only form must not open a popup.
                Touch.Tap(form.Controls.OfType<ucComboButton>().First(), 200, 30);
                Assert.DoesNotContain(Application.OpenForms.OfType<ucPopupForm>(), p => p.Visible);
                // The form returns the same config instance it was given, so nothing was rebuilt.
                Assert.Same(config, form.Config);
            }
        }
    }
}
