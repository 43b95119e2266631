using System.Drawing;
using System.Windows.Forms;
using BRILERO.Module.Base;
using BRILERO.Windows.Forms;

namespace BRILERO.UI.Base.ModuleInformation
{
    /// <summary>
    /// An external module's details: its image and name, serial number, software and hardware
    /// versions and status, with a Done button.
    /// </summary>
    public class ModuleInformationForm : ucForm
    {
        #region Fields
        private const int RowHeight = 70;
        private int nextRowTop = StatusBarHeight + 80;
        #endregion

        #region Methods
        /// <summary>
        /// The details of the module; sn and swVersion as the caller reads them.
        /// </summary>
        public ModuleInformationForm(IModule module, string sn, string swVersion)
        {
            SuspendLayout();
            ucLabel lblName = new ucLabel();
            lblName.Font = new Font("Lucida Sans Unicode", 18f, FontStyle.Bold);
            lblName.Image = module.Image;
            lblName.Text = module.Name;
            lblName.Alignment = Alignment.MiddleLeft;
            lblName.Location = new Point(20, StatusBarHeight + 10);
            lblName.Size = new Size(440, 60);
            Controls.Add(lblName);
            AddRow("SN", sn);
            AddRow("SW", swVersion);
            AddRow("HW", module.HWVersion == null ? string.Empty : module.HWVersion.ToString());
            AddRow("Status", module.ModuleStatus.ToString());
            ucButton btnDone = new ucButton();
            btnDone.LocalizableTextKeyword = "Done";
            btnDone.Text = "Done";
            btnDone.DialogResult = DialogResult.OK;
            btnDone.Location = new Point(0, 740);
            btnDone.Size = new Size(480, 60);
            Controls.Add(btnDone);
            ShowInTaskbar = false;
            ResumeLayout(false);
        }

        /// <summary>
        /// A row of a caption and its value below the rows already placed.
        /// </summary>
        private void AddRow(string caption, string value)
        {
            ucLabelButton row = new ucLabelButton();
            row.Text = caption;
            row.ValueText = value;
            row.Location = new Point(20, nextRowTop);
            row.Size = new Size(440, RowHeight - 10);
            Controls.Add(row);
            nextRowTop += RowHeight;
        }

        protected override void FormEnterTapped()
        {
            DialogResult = DialogResult.OK;
        }

        protected override void FormEscapeTapped()
        {
            DialogResult = DialogResult.OK;
        }
        #endregion
    }
}
