using System.Linq;
using System.Windows.Forms;
using BRILERO.App.ThermalCalculator;
using BRILERO.Tests.Controls;
using BRILERO.Windows.Forms;
using SelreFen.Formulae.Temperature;
using Xunit;

namespace BRILERO.Tests.Apps
{
    /// <summary>
    /// The thermal calculator's screen, typed into through its keypad.
    /// </summary>
    public class ThermalCalculatorTests
    {
        private static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, false).Single();
        }

        /// <summary>
        /// Taps the pad's keys: digits, '.', 'C' (clear) and '=' (Enter).
        /// </summary>
        private static void Type(ucScientificNumericKeypad pad, string keys)
        {
            foreach (char k in keys)
            {
                int col, row;
                if (k >= '1' && k <= '9') { col = (k - '1') % 3; row = (k - '1') / 3; }
                else if (k == '0') { col = 1; row = 3; }
                else if (k == '.') { col = 2; row = 3; }
                else { col = 3; row = k == 'C' ? 1 : 3; }
                Touch.Tap(pad, 5 + col * 86 + 41, 5 + row * 86 + 41);
            }
        }

        private static ThermalCalculatorForm Open(SensorType type, string name)
        {
            ThermalSettings.iSensorType = (int)type;
            ThermalSettings.SensorName = name;
            ThermalCalculatorForm form = new ThermalCalculatorForm();
            form.Show();
            Application.DoEvents();
            return form;
        }

        [Fact]
        public void Pt100ConvertsTemperatureToResistanceAndBack()
        {
            using (ThermalCalculatorForm form = Open(SensorType.RTD, "PT100(385)"))
            {
                var pad = Find<ucScientificNumericKeypad>(form, "keypad");
                var temperature = Find<ucTextBox>(form, "txtTemperature");
                var resistance = Find<ucTextBox>(form, "txtElectrical");

                Type(pad, "100=");
                Assert.Equal("138.51", resistance.Text);

                // 138.51 Ω is 100.0117 °C by IEC 60751.
                Touch.Tap(resistance, 10, 10);
                Type(pad, "138.51=");
                Assert.Equal("100.01", temperature.Text);
            }
        }

        [Fact]
        public void EmptyFieldIsRefused()
        {
            using (ThermalCalculatorForm form = Open(SensorType.RTD, "Pt100(385)"))
            {
                var pad = Find<ucScientificNumericKeypad>(form, "keypad");
                Type(pad, "100=");
                Type(pad, "C=");

                Assert.Equal("", Find<ucTextBox>(form, "txtTemperature").Text);
                Assert.Equal("138.51", Find<ucTextBox>(form, "txtElectrical").Text);
                Assert.Equal("Enter a value first.", Find<ucLabel>(form, "lblMessage").Text);
            }
        }

        [Fact]
        public void ChosenThermocoupleIsStoredAndGivesMillivolts()
        {
            using (ThermalCalculatorForm form = Open(SensorType.RTD, "Pt100(385)"))
            {
                Touch.Tap(Find<ucComboButton>(form, "cmbSensorType"), 180, 30);
                Touch.Tap(Application.OpenForms.OfType<ucPopupForm>().Single().Controls.OfType<ucRadioItem>().First(), 10, 10);
                var names = Find<ucComboButton>(form, "cmbSensorName");
                Touch.Tap(names, 180, 30);
                Touch.Tap(Application.OpenForms.OfType<ucPopupForm>().Single().Controls.OfType<ucRadioItem>().ElementAt(3), 10, 10);

                Assert.Equal((int)SensorType.TC, ThermalSettings.iSensorType);
                Assert.Equal("K", ThermalSettings.SensorName);
                Assert.Equal("mV", Find<ucLabel>(form, "lblElectricalUnit").Text);
                Type(Find<ucScientificNumericKeypad>(form, "keypad"), "100=");
                Assert.Equal("4.096", Find<ucTextBox>(form, "txtElectrical").Text);
            }
        }
    }
}
