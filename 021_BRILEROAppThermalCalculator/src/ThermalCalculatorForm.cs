/*
 * Converts a temperature in °C to the electrical value of a chosen sensor and back. The
 * constructor reads the stored sensor type and name from ThermalSettings, fills the name list for
 * that type and resolves the sensor. Each combo change writes its choice back to ThermalSettings
 * and then reloads, in the order type, names, sensor. The keypad writes into the field tapped
 * last, and its Enter converts that field into the other one through the current sensor.
 * SelectField must run after InitializeComponent, because it needs the keypad.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using BRILERO.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.Formulae.Temperature.TCS;
using SelreFen.SensorLib;
using SelreFen.SensorLib.DataAccess;

namespace BRILERO.App.ThermalCalculator
{
    /// <summary>
    /// The thermal calculator: the sensor chosen in ThermalSettings converts a temperature (°C) to
    /// its electrical value (mV or Ω) and back. The keypad's Enter converts the field it writes
    /// into; a field that holds no number is refused.
    /// </summary>
    public class ThermalCalculatorForm : ucForm
    {
        #region Fields
        private ucLabel lblTitle;
        private ucButton btnDone;
        private ucComboButton cmbSensorType;
        private ucComboButton cmbSensorName;
        private ucTextBox txtTemperature;
        private ucTextBox txtElectrical;
        private ucLabel lblTemperatureUnit;
        private ucLabel lblElectricalUnit;
        private ucLabel lblMessage;
        private ucScientificNumericKeypad keypad;

        /// <summary>
        /// Null when ThermalSettings resolves no sensor; Enter then does nothing.
        /// </summary>
        private TemperatureSensor sensor = null;
        /// <summary>
        /// Kept index-aligned with cmbSensorName's options, so a selected index maps straight back
        /// to a name.
        /// </summary>
        private string[] sensorNames = new string[0];
        #endregion

        #region Methods
        public ThermalCalculatorForm()
        {
            InitializeComponent();
            // The combo's index and iSensorType are the same number, so LoadSensorNames reads back
            // the type shown here.
            cmbSensorType.SelectedIndex = ThermalSettings.iSensorType;
            LoadSensorNames();
            SelectField(txtTemperature);
        }

        /// <summary>
        /// The sensor names of the chosen type: the built-in thermocouples or RTDs, or the entries
        /// of the sensor library. The stored name is selected, else the first one.
        /// </summary>
        private void LoadSensorNames()
        {
            List<string> names = new List<string>();
            // The combo index is compared with SensorType values, so the option order set in
            // InitializeComponent (TC, RTD, library) must match them. Any other value lists the
            // sensor library.
            switch (ThermalSettings.iSensorType)
            {
                case (int)SensorType.TC:
                    foreach (TC tc in new TC[] { TC.B, TC.E, TC.J, TC.K, TC.N, TC.R, TC.S, TC.T })
                        names.Add(tc.Name);
                    break;
                case (int)SensorType.RTD:
                    names.Add(RTD.Pt100_385.Name);
                    names.Add(RTD.Pt1000_385.Name);
                    break;
                default:
                    SearchCondition sc = new SearchCondition();
                    sc.SearchAll = true;
                    foreach (TemperatureSensorInfo info in TableUUTSensor.GetSensorInfo(sc))
                        names.Add(info.Name);
                    break;
            }
            sensorNames = names.ToArray();
            // Matching ignores case, so a stored "k" selects "K". When nothing matches, the first
            // name is saved back, so GetSensor resolves the sensor that is shown. An empty list
            // leaves the index at -1 and the setting unchanged.
            int index = Array.FindIndex(sensorNames, n => n.Equals(ThermalSettings.SensorName, StringComparison.OrdinalIgnoreCase));
            if (index < 0 && sensorNames.Length > 0)
            {
                index = 0;
                ThermalSettings.SensorName = sensorNames[0];
            }
            cmbSensorName.OptionsTexts = sensorNames;
            cmbSensorName.SelectedIndex = index;
            cmbSensorName.Refresh();
            // Runs after SensorName is settled, so GetSensor reads the final name.
            LoadSensor();
        }

        /// <summary>
        /// Takes the sensor ThermalSettings resolves and shows its electrical unit; the
        /// electrical value of the old sensor is cleared.
        /// </summary>
        private void LoadSensor()
        {
            sensor = ThermalSettings.GetSensor();
            Unit unit = sensor == null ? null : Units.GetUnitById(sensor.ElectricalUnitId);
            lblElectricalUnit.Text = unit == null ? string.Empty : unit.Name;
            // The old value belonged to the previous sensor and would be misleading.
            txtElectrical.Text = string.Empty;
            lblMessage.Text = sensor == null ? Resources.StringsManager.GetString("Invalid sensor! support sensor from setting") : string.Empty;
        }

        private void cmbSensorType_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            ThermalSettings.iSensorType = cmbSensorType.SelectedIndex;
            LoadSensorNames();
        }

        private void cmbSensorName_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // Relies on sensorNames holding the same entries, in the same order, as the combo
            // options.
            ThermalSettings.SensorName = sensorNames[cmbSensorName.SelectedIndex];
            LoadSensor();
        }

        private void txtField_Tapped(object sender, EventArgs e)
        {
            SelectField((ucTextBox)sender);
        }

        /// <summary>
        /// The keypad writes into the field; its text is selected, so the next key replaces it.
        /// </summary>
        private void SelectField(ucTextBox field)
        {
            keypad.TextBox = field;
            Selection = field;
            field.TextSelected = true;
        }

        /// <summary>
        /// Converts the field the keypad writes into and fills the other one: °C to mV or Ω through
        /// the sensor, or back. An empty field or one that holds no number is refused with a
        /// message and changes nothing.
        /// </summary>
        private void keypad_OnPadEnter(object sender, EventArgs e)
        {
            double value;
            // Returns without a message; LoadSensor has already shown the invalid-sensor text.
            if (sensor == null)
                return;
            // The text is read with the current culture, and exponents are allowed. For example,
            // "1.5e2" gives 150 where '.' is the decimal mark.
            if (!double.TryParse(keypad.TextBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
            {
                lblMessage.Text = Resources.StringsManager.GetString("ThermalCalculator_NoValue");
                return;
            }
            lblMessage.Text = string.Empty;
            // A reference comparison picks the direction. Millivolts get three decimals (e.g.
            // 4.096); other units, such as Ω, get two.
            if (keypad.TextBox == txtTemperature)
                txtElectrical.Text = sensor.ConvertToElectrical(value).ToString(sensor.ElectricalUnitId == ElectricUnit.mV.Id ? "F3" : "F2");
            else
                txtTemperature.Text = sensor.ConvertToTemperature(value).ToString("F2");
        }

        private ucLabel NewLabel(string name, string text, Rectangle bounds, Alignment alignment)
        {
            ucLabel label = new ucLabel();
            label.Name = name;
            label.Text = text;
            label.Bounds = bounds;
            label.Alignment = alignment;
            this.Controls.Add(label);
            return label;
        }

        private ucTextBox NewField(string name, Rectangle bounds, int row)
        {
            ucTextBox field = new ucTextBox();
            field.Name = name;
            field.Bounds = bounds;
            // Twelve characters bound what the keypad can enter.
            field.MaxLength = 12;
            // Row numbers follow the screen order: type 0, name 1, temperature 2, electrical 3.
            field.SetSelectedFeatures(row, 0);
            field.Tapped += new EventHandler(this.txtField_Tapped);
            this.Controls.Add(field);
            return field;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.lblTitle = NewLabel("lblTitle", Resources.StringsManager.GetString("Applications_ThermalCalculator"), new Rectangle(20, 40, 300, 50), Alignment.MiddleLeft);
            this.lblTitle.Font = new Font("Lucida Sans Unicode", 18f, FontStyle.Bold);

            this.btnDone = new ucButton();
            this.btnDone.Name = "btnDone";
            this.btnDone.LocalizableTextKeyword = "Done";
            this.btnDone.Bounds = new Rectangle(340, 40, 120, 50);
            this.btnDone.Round = true;
            this.btnDone.Border = true;
            this.btnDone.DialogResult = DialogResult.OK;
            this.Controls.Add(this.btnDone);

            this.cmbSensorType = new ucComboButton();
            this.cmbSensorType.Name = "cmbSensorType";
            this.cmbSensorType.Bounds = new Rectangle(20, 100, 440, 60);
            this.cmbSensorType.LocalizableHeadTextKeyword = "ThermalCalculator_SensorType";
            this.cmbSensorType.OptionsTexts = new string[] { Resources.StringsManager.GetString("IndustryTC"), Resources.StringsManager.GetString("IndustryRTD"), Resources.StringsManager.GetString("Sensor_SensorLib") };
            this.cmbSensorType.SetSelectedFeatures(0, 0);
            this.cmbSensorType.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(this.cmbSensorType_OnOptionsSelectedChanged);
            this.Controls.Add(this.cmbSensorType);

            this.cmbSensorName = new ucComboButton();
            this.cmbSensorName.Name = "cmbSensorName";
            this.cmbSensorName.Bounds = new Rectangle(20, 170, 440, 60);
            this.cmbSensorName.LocalizableHeadTextKeyword = "ThermalCalculator_Sensor";
            this.cmbSensorName.SetSelectedFeatures(1, 0);
            this.cmbSensorName.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(this.cmbSensorName_OnOptionsSelectedChanged);
            this.Controls.Add(this.cmbSensorName);

            this.txtTemperature = NewField("txtTemperature", new Rectangle(20, 250, 360, 56), 2);
            this.lblTemperatureUnit = NewLabel("lblTemperatureUnit", TemperatureUnit.C.Name, new Rectangle(390, 250, 70, 56), Alignment.MiddleLeft);
            this.txtElectrical = NewField("txtElectrical", new Rectangle(20, 316, 360, 56), 3);
            this.lblElectricalUnit = NewLabel("lblElectricalUnit", string.Empty, new Rectangle(390, 316, 70, 56), Alignment.MiddleLeft);
            this.lblMessage = NewLabel("lblMessage", string.Empty, new Rectangle(20, 378, 440, 36), Alignment.MiddleCenter);
            this.lblMessage.ForeColor = Resources.ThemesManager.Theme.AlarmTextClr;

            this.keypad = new ucScientificNumericKeypad();
            this.keypad.Name = "keypad";
            this.keypad.Bounds = new Rectangle(64, 424, 352, 352);
            this.keypad.OnPadEnter += new OnPadEnterEventHandler(this.keypad_OnPadEnter);
            this.Controls.Add(this.keypad);

            this.Text = Resources.StringsManager.GetString("Applications_ThermalCalculator");
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The Escape key closes the calculator.
        /// </summary>
        protected override void FormEscapeTapped()
        {
            // Done closes with OK, while Escape closes with Cancel.
            this.DialogResult = DialogResult.Cancel;
        }
        #endregion
    }
}
