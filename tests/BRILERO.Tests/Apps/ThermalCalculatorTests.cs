/*
 * Drives the thermal calculator opened from its home tile. Open writes the sensor into the static
 * ThermalSettings and queues a handler for ThermalCalculatorForm. It then taps the tile. The
 * handler runs the test's steps, taps Done, and closes the form with Abort if it is still visible.
 * Steps copy field texts into locals, which are asserted only after the dialog has closed. Type
 * turns characters into key centres on the scientific keypad.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BRILERO.App.ThermalCalculator;
using BRILERO.Tests.Controls;
using BRILERO.Tests.Screens;
using BRILERO.Windows.Forms;
using SelreFen.Formulae.Temperature;
using Xunit;

namespace BRILERO.Tests.Apps
{
    /// <summary>
    /// The thermal calculator, opened from its tile on the home screen and typed into through its
    /// keypad.
    /// </summary>
    public class ThermalCalculatorTests
    {
        /// <summary>
        /// Searches only the form's direct children; Single throws if the name matches no control
        /// or more than one.
        /// </summary>
        private static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, false).Single();
        }

        /// <summary>
        /// Taps the pad's keys: digits, '.', 'C' (clear) and '=' (Enter).
        /// </summary>
        private static void Type(Form form, string keys)
        {
            ucScientificNumericKeypad pad = Find<ucScientificNumericKeypad>(form, "keypad");
            foreach (char k in keys)
            {
                int col, row;
                // Digits 1 to 9 fill three columns row by row from the top left, so '5' is index
                // 4, giving column 1 and row 1. '0' and '.' share the fourth row. Every other
                // character goes to column 3: 'C' to row 1, and anything else, '=' included, to
                // row 3.
                if (k >= '1' && k <= '9') { col = (k - '1') % 3; row = (k - '1') / 3; }
                else if (k == '0') { col = 1; row = 3; }
                else if (k == '.') { col = 2; row = 3; }
                else { col = 3; row = k == 'C' ? 1 : 3; }
                // Keys are 82 px with 4 px gaps, which makes the pitch 86, plus a 5 px margin and
                // 41 px to the centre; '.' at column 2, row 3 taps (218, 304).
                Touch.Tap(pad, 5 + col * 86 + 41, 5 + row * 86 + 41);
            }
        }

        private static string Text(Form form, string name)
        {
            return Find<Control>(form, name).Text;
        }

        /// <summary>
        /// Stores the sensor, taps the calculator's tile and runs the steps on the calculator,
        /// which the Done button then closes.
        /// </summary>
        private static void Open(SensorType type, string name, Action<ThermalCalculatorForm> steps)
        {
            // ThermalSettings is static and keeps what the calculator writes back, so each test
            // sets the sensor before opening.
            ThermalSettings.iSensorType = (int)type;
            ThermalSettings.SensorName = name;
            // Lets the final assert catch the case where the calculator never showed.
            bool shown = false;
            Dialogs.WhenShown<ThermalCalculatorForm>(form =>
            {
                shown = true;
                try
                {
                    steps(form);
                    // Done is expected to close the form; the finally block closes it with Abort
                    // if a step threw or the form stayed open.
                    Touch.Tap(Find<ucButton>(form, "btnDone"), 10, 10);
                }
                finally
                {
                    if (form.Visible)
                        form.DialogResult = DialogResult.Abort;
                }
            });
            using (MainForm home = Home.Show())
            {
                // Direct children only; the tap lands at (75, 60) inside the tile.
                Touch.Tap(home.Controls.Find("ThermalCalculatorApp", false).Single(), 75, 60);
            }
            Assert.True(shown);
        }

        [Fact]
        public void Pt100ConvertsTemperatureToResistanceAndBack()
        {
            string resistance = null, temperature = null;
            Open(SensorType.RTD, "PT100(385)", form =>
            {
                // The temperature field takes the first entry; '=' enters it and fills the
                // resistance.
                Type(form, "100=");
                resistance = Text(form, "txtElectrical");
                // Tapping the resistance box makes it the entry field for the next keys.
                Touch.Tap(Find<ucTextBox>(form, "txtElectrical"), 10, 10);
                Type(form, "138.51=");
                temperature = Text(form, "txtTemperature");
            });
            // 100 °C on a Pt100 with alpha 0.00385 is 138.51 Ω.
            Assert.Equal("138.51", resistance);
            // 138.51 Ω is 100.0117 °C by IEC 60751.
            Assert.Equal("100.01", temperature);
        }

        [Fact]
        public void EmptyFieldIsRefused()
        {
            string temperature = null, resistance = null, message = null;
            Open(SensorType.RTD, "Pt100(385)", form =>
            {
                Type(form, "100=");
                // 'C' clears the entry, and '=' then enters an empty field.
                Type(form, "C=");
                temperature = Text(form, "txtTemperature");
                resistance = Text(form, "txtElectrical");
                message = Text(form, "lblMessage");
            });
            Assert.Equal("", temperature);
            // The resistance from the earlier entry of 100 stays as it was.
            Assert.Equal("138.51", resistance);
            Assert.Equal("Enter a value first.", message);
        }

        [Fact]
        public void ChosenThermocoupleIsStoredAndGivesMillivolts()
        {
            string unit = null, millivolts = null;
            Open(SensorType.RTD, "Pt100(385)", form =>
            {
                // A tap at (180, 30) opens the options popup; it is found among
                // Application.OpenForms, and Single requires exactly one.
                Touch.Tap(Find<ucComboButton>(form, "cmbSensorType"), 180, 30);
                Touch.Tap(Application.OpenForms.OfType<ucPopupForm>().Single().Controls.OfType<ucRadioItem>().First(), 10, 10);
                Touch.Tap(Find<ucComboButton>(form, "cmbSensorName"), 180, 30);
                // The fourth option is the one that must give "K", as the asserts below check.
                Touch.Tap(Application.OpenForms.OfType<ucPopupForm>().Single().Controls.OfType<ucRadioItem>().ElementAt(3), 10, 10);
                unit = Text(form, "lblElectricalUnit");
                Type(form, "100=");
                millivolts = Text(form, "txtElectrical");
            });
            // The choice is written back to the static ThermalSettings when the dialog closes.
            Assert.Equal((int)SensorType.TC, ThermalSettings.iSensorType);
            Assert.Equal("K", ThermalSettings.SensorName);
            Assert.Equal("mV", unit);
            // 4.096 mV is the type K value at 100 °C.
            Assert.Equal("4.096", millivolts);
        }
    }
}
