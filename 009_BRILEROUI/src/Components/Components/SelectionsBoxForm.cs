using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BRILERO.Module.Common;
using BRILERO.Windows.Forms;
using SelreFen.Application.Core;

namespace BRILERO.UI.Components.Components
{
    /// <summary>
    /// Unit choice: a title and one radio row per offered unit (the current one checked), above
    /// a Cancel button, at the bottom of the screen. A tapped row is the choice: `unit` takes it
    /// and the dialog closes with OK.
    /// </summary>
    public class SelectionsBoxForm : ucForm
    {
        #region Fields
        private const int TitleHeight = 60;
        private const int ButtonHeight = 60;
        private const int MaxItemHeight = 55;

        private ucLabel lblTitle;
        private ucButton btnCancel;
        #endregion

        #region Properties
        /// <summary>
        /// The title line.
        /// </summary>
        public string Title
        {
            get { return lblTitle.Text; }
            set { lblTitle.Text = value; }
        }

        /// <summary>
        /// The chosen unit (the current one until a row is tapped).
        /// </summary>
        public Unit unit { get; private set; }
        #endregion

        #region Methods
        /// <summary>
        /// Offers the units marked true in units; current is checked.
        /// </summary>
        public SelectionsBoxForm(Dictionary<Unit, bool> units, Unit current)
        {
            unit = current;
            List<Unit> offered = new List<Unit>();
            foreach (KeyValuePair<Unit, bool> pair in units)
                if (pair.Value)
                    offered.Add(pair.Key);
            InitializeComponent(offered);
        }

        /// <summary>
        /// The pressure channel's form: besides its units it may offer customCount user-defined
        /// units (when customEnabled) in the range's kind. The unit table holds no user-defined
        /// units, so the list is that of the units.
        /// </summary>
        public SelectionsBoxForm(Dictionary<Unit, bool> units, Unit current, int customCount, bool customEnabled, TPressureRange range)
            : this(units, current)
        {
        }

        private void item_Tapped(object sender, EventArgs e)
        {
            unit = (Unit)((ucRadioItem)sender).Tag;
            DialogResult = DialogResult.OK;
        }

        protected override void FormEscapeTapped()
        {
            DialogResult = DialogResult.Cancel;
        }

        private void InitializeComponent(List<Unit> offered)
        {
            SuspendLayout();
            int maxRows = (800 - TitleHeight - ButtonHeight) / MaxItemHeight;
            int itemHeight = offered.Count > maxRows ? (800 - TitleHeight - ButtonHeight) / offered.Count : MaxItemHeight;
            int height = TitleHeight + offered.Count * itemHeight + ButtonHeight;

            lblTitle = new ucLabel();
            lblTitle.Font = new Font("Lucida Sans Unicode", 18f, FontStyle.Bold);
            lblTitle.Alignment = Alignment.MiddleCenter;
            lblTitle.Location = new Point(0, 0);
            lblTitle.Size = new Size(480, TitleHeight);
            Controls.Add(lblTitle);

            for (int i = 0; i < offered.Count; i++)
            {
                ucRadioItem item = new ucRadioItem();
                item.Tag = offered[i];
                item.Text = offered[i].Name;
                item.Checked = unit != null && offered[i].Id == unit.Id;
                item.Location = new Point(0, TitleHeight + i * itemHeight);
                item.Size = new Size(480, itemHeight);
                item.BorderColor = Resources.ThemesManager.Theme.ListComboItemOptionsSeparateLineColor;
                item.TextAlignment = Alignment.MiddleRight;
                item.SetSelectedFeatures(i, 0);
                item.Tapped += item_Tapped;
                Controls.Add(item);
            }

            btnCancel = new ucButton();
            btnCancel.LocalizableTextKeyword = "Cancel";
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(0, height - ButtonHeight);
            btnCancel.Size = new Size(480, ButtonHeight);
            btnCancel.SetSelectedFeatures(offered.Count, 0);
            Controls.Add(btnCancel);

            StatusBarVisible = false;
            Border = true;
            BackColor = Resources.ThemesManager.Theme.ListComboItemOptionsBackColor;
            ClientSize = new Size(480, height);
            Location = new Point(0, 800 - height);
            ShowInTaskbar = false;
            ResumeLayout(false);
        }
        #endregion
    }
}
