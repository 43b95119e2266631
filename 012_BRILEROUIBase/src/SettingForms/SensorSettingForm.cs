using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BRILERO.Module.ChannelConfigs;
using BRILERO.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.Formulae.Temperature;

namespace BRILERO.UI.Base.SettingForms
{
    /// <summary>
    /// The common part of the temperature channel settings screens: the channel's name, a choice
    /// of sensor, unit and decimals, OK and Cancel. OK builds the new configuration (Config of the
    /// derived form) and closes; Cancel leaves the channel as it was.
    /// </summary>
    public class SensorSettingForm : ucForm
    {
        #region Fields
        /// <summary>
        /// Height of a settings row and its distance to the next.
        /// </summary>
        protected const int RowHeight = 70;

        private static readonly TemperatureUnit[] units = { TemperatureUnit.C, TemperatureUnit.F, TemperatureUnit.K };
        private const int MaxDecimals = 4;

        private readonly List<TemperatureSensor> sensors;
        private readonly bool readOnly;
        private ucLabel lblTitle;
        protected ucComboButton cbSensor;
        protected ucComboButton cbUnit;
        protected ucComboButton cbDecimals;
        private ucButton btnOK;
        private ucButton btnCancel;
        #endregion

        #region Properties
        /// <summary>
        /// The top of the next free settings row.
        /// </summary>
        protected int NextRowTop { get; private set; }
        #endregion

        #region Methods
        /// <summary>
        /// Offers the sensors (the configured one first when it is not among them); readOnly shows
        /// the settings without letting them change.
        /// </summary>
        protected SensorSettingForm(string channelName, List<TemperatureSensor> sensors, SensorConfig config, bool readOnly)
        {
            this.sensors = sensors;
            this.readOnly = readOnly;
            if (config != null && config.Sensor != null && !sensors.Exists(s => s.Name == config.Sensor.Name))
                sensors.Insert(0, config.Sensor);
            InitializeComponent(channelName);
            if (config != null)
            {
                cbSensor.SelectedIndex = Math.Max(0, config.Sensor == null ? 0 : sensors.FindIndex(s => s.Name == config.Sensor.Name));
                cbUnit.SelectedIndex = Math.Max(0, Array.IndexOf(units, config.TUnit));
                cbDecimals.SelectedIndex = Math.Min(MaxDecimals, Math.Max(0, config.DecimalsForSensor));
            }
        }

        /// <summary>
        /// Writes the chosen sensor, unit and decimals into a configuration.
        /// </summary>
        protected void Fill(SensorConfig config)
        {
            config.Sensor = sensors[cbSensor.SelectedIndex];
            config.TUnit = units[cbUnit.SelectedIndex];
            config.DecimalsForSensor = cbDecimals.SelectedIndex;
        }

        /// <summary>
        /// Builds Config from the choices (done by the derived form).
        /// </summary>
        protected virtual void BuildConfig()
        {
        }

        /// <summary>
        /// A settings row (combo) below the ones already placed.
        /// </summary>
        protected ucComboButton AddRow(string head, string[] options)
        {
            ucComboButton row = new ucComboButton();
            row.HeadText = head;
            row.OptionsTexts = options;
            row.SelectedIndex = 0;
            row.Location = new Point(20, NextRowTop);
            row.Size = new Size(440, RowHeight - 10);
            row.Locked = readOnly;
            Controls.Add(row);
            NextRowTop += RowHeight;
            return row;
        }

        private void btnOK_Tapped(object sender, EventArgs e)
        {
            BuildConfig();
            DialogResult = DialogResult.OK;
        }

        protected override void FormEscapeTapped()
        {
            DialogResult = DialogResult.Cancel;
        }

        private void InitializeComponent(string channelName)
        {
            SuspendLayout();
            lblTitle = new ucLabel();
            lblTitle.Font = new Font("Lucida Sans Unicode", 18f, FontStyle.Bold);
            lblTitle.Text = channelName;
            lblTitle.Location = new Point(0, StatusBarHeight);
            lblTitle.Size = new Size(480, 60);
            Controls.Add(lblTitle);
            btnOK = new ucButton();
            btnOK.LocalizableTextKeyword = "Ok";
            btnOK.Text = "OK";
            btnOK.Location = new Point(240, 740);
            btnOK.Size = new Size(240, 60);
            btnOK.Visible = !readOnly;
            btnOK.Tapped += btnOK_Tapped;
            btnCancel = new ucButton();
            btnCancel.LocalizableTextKeyword = "Cancel";
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(0, 740);
            btnCancel.Size = new Size(240, 60);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            NextRowTop = lblTitle.Bottom + 10;
            cbSensor = AddRow("Sensor", sensors.ConvertAll(s => s.Name).ToArray());
            cbUnit = AddRow("Unit", Array.ConvertAll(units, u => u.Name));
            string[] decimals = new string[MaxDecimals + 1];
            for (int i = 0; i <= MaxDecimals; i++)
                decimals[i] = i.ToString();
            cbDecimals = AddRow("Decimals", decimals);
            ShowInTaskbar = false;
            ResumeLayout(false);
        }
        #endregion
    }
}
