using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BRILERO.Windows.Forms;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.Formulae.Temperature.TCS;
using SelreFen.SensorLib;
using SelreFen.SensorLib.DataAccess;

namespace BRILERO.UI.Base.SensorLibrary
{
    /// <summary>
    /// The sensor library screen: the sensor kinds of SensorMgrFormMenu on the left, the sensors
    /// of the chosen kind on the right (the built-in thermocouples and RTDs, the library's SPRT
    /// and CVD entries). When opened to select, a tapped sensor is the choice and the form closes
    /// with OK.
    /// </summary>
    public class SensorTypeSelectForm : ucForm
    {
        #region Fields
        private const int Top0 = StatusBarHeight + 60;
        private const int RowHeight = 55;

        private readonly bool selectSensor;
        private ucLabel lblTitle;
        private ucButton btnDone;
        private SensorMgrFormMenu menu;
        private readonly List<ucButton> rows = new List<ucButton>();
        #endregion

        #region Properties
        /// <summary>
        /// The kind shown.
        /// </summary>
        public SensorsCheck SensorsCheck { get; private set; }

        /// <summary>
        /// The sensor chosen (select mode), else null.
        /// </summary>
        public string SensorName { get; private set; }
        #endregion

        #region Methods
        /// <summary>
        /// selectSensor: a tapped sensor is returned; otherwise the library is only shown.
        /// </summary>
        public SensorTypeSelectForm(bool selectSensor)
        {
            this.selectSensor = selectSensor;
            InitializeComponent();
            ShowKind(SensorsCheck.RTD);
        }

        private void item_Clicked(object sender, EventArgs e)
        {
            ShowKind((SensorsCheck)((ucMenuItem)sender).Tag);
        }

        /// <summary>
        /// Lists the sensors of a kind.
        /// </summary>
        private void ShowKind(SensorsCheck kind)
        {
            SensorsCheck = kind;
            foreach (ucMenuItem item in menu.Controls)
                item.Selected = (SensorsCheck)item.Tag == kind;
            foreach (ucButton row in rows)
            {
                Controls.Remove(row);
                row.Dispose();
            }
            rows.Clear();
            List<string> names = SensorNames(kind);
            for (int i = 0; i < names.Count; i++)
            {
                ucButton row = new ucButton();
                row.Text = names[i];
                row.Alignment = Alignment.MiddleLeft;
                row.Location = new Point(menu.Right + 5, Top0 + i * RowHeight);
                row.Size = new Size(Width - menu.Right - 5, RowHeight - 1);
                row.BackColor = Resources.ThemesManager.Theme.ListBackClr;
                row.ForeColor = Resources.ThemesManager.Theme.ListHeadForeClr;
                if (selectSensor)
                    row.Tapped += row_Tapped;
                rows.Add(row);
                Controls.Add(row);
            }
        }

        /// <summary>
        /// The names of the sensors of a kind; kinds with no built-in sensors list the library's
        /// entries of that kind (the library holds SPRT and CVD entries).
        /// </summary>
        private static List<string> SensorNames(SensorsCheck kind)
        {
            List<string> names = new List<string>();
            switch (kind)
            {
                case SensorsCheck.TC:
                    foreach (TC tc in new TC[] { TC.B, TC.E, TC.J, TC.K, TC.N, TC.R, TC.S, TC.T })
                        names.Add(tc.Name);
                    break;
                case SensorsCheck.RTD:
                    names.Add(RTD.Pt100_385.Name);
                    names.Add(RTD.Pt1000_385.Name);
                    break;
                case SensorsCheck.SPRTs:
                case SensorsCheck.CVDs:
                    SelreFen.SensorLib.Enums.SensorType type = kind == SensorsCheck.SPRTs
                        ? SelreFen.SensorLib.Enums.SensorType.RTDSPRT : SelreFen.SensorLib.Enums.SensorType.RTDCVD;
                    foreach (TemperatureSensorInfo info in TableUUTSensor.GetSensorInfo(new SearchCondition { SearchAll = true }))
                        if (info.Type == type)
                            names.Add(info.Name);
                    break;
            }
            return names;
        }

        private void row_Tapped(object sender, EventArgs e)
        {
            SensorName = ((ucButton)sender).Text;
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Shown modally, the menu (a form of its own) is disabled with the other open forms; it
        /// belongs to this screen.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            menu.Enabled = true;
        }

        protected override void FormEscapeTapped()
        {
            DialogResult = DialogResult.Cancel;
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            lblTitle = new ucLabel();
            lblTitle.Font = new Font("Lucida Sans Unicode", 18f, FontStyle.Bold);
            lblTitle.Text = Resources.StringsManager.GetString("Sensor_SensorLib");
            lblTitle.Alignment = Alignment.MiddleLeft;
            lblTitle.Location = new Point(15, StatusBarHeight);
            lblTitle.Size = new Size(320, 55);
            btnDone = new ucButton();
            btnDone.LocalizableTextKeyword = selectSensor ? "Cancel" : "Done";
            btnDone.Text = selectSensor ? "Cancel" : "Done";
            btnDone.DialogResult = DialogResult.Cancel;
            btnDone.Location = new Point(340, StatusBarHeight + 2);
            btnDone.Size = new Size(135, 50);
            menu = new SensorMgrFormMenu(SensorsGroup.all);
            menu.TopLevel = false;
            menu.Location = new Point(0, Top0);
            foreach (ucMenuItem item in menu.Controls)
                item.ClickedHandler = item_Clicked;
            Controls.Add(lblTitle);
            Controls.Add(btnDone);
            Controls.Add(menu);
            menu.Show();
            ShowInTaskbar = false;
            ResumeLayout(false);
        }
        #endregion
    }
}
