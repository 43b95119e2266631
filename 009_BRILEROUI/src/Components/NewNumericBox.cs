using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using BRILERO.Windows.Forms;

namespace BRILERO.UI.Components
{
    /// <summary>
    /// Numeric entry dialog: a title, the entered text, the allowed range and the scientific
    /// keypad. Enter accepts a number within min..max with at most the given decimals and closes
    /// with OK; any other entry is refused (the range turns to the alarm colour and the text is
    /// selected, so the next key replaces it).
    /// </summary>
    public class NewNumericBox : ucForm
    {
        #region Fields
        private readonly double min;
        private readonly double max;
        private readonly int decimals;
        private double value;

        private ucLabel lblTitle;
        private ucTextBox txtValue;
        private ucLabel lblRange;
        private ucScientificNumericKeypad keypad;
        private ucButton btnCancel;
        #endregion

        #region Properties
        /// <summary>
        /// The title line above the entry.
        /// </summary>
        public string Title
        {
            get { return lblTitle.Text; }
            set { lblTitle.Text = value; }
        }

        /// <summary>
        /// Which keys the keypad offers (Integer has no sign and no point).
        /// </summary>
        public TextStyle Style
        {
            get { return keypad.Style; }
            set { keypad.Style = value; }
        }

        /// <summary>
        /// The shown text is selected: the first key replaces it.
        /// </summary>
        public bool TextSelected
        {
            get { return txtValue.TextSelected; }
            set { txtValue.TextSelected = value; }
        }

        /// <summary>
        /// The value shown at the start (written with the allowed decimals), and the accepted one
        /// after OK.
        /// </summary>
        public double Value
        {
            get { return value; }
            set
            {
                this.value = value;
                bool selected = txtValue.TextSelected;
                txtValue.Text = value.ToString("F" + decimals, CultureInfo.InvariantCulture);
                txtValue.TextSelected = selected;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// A box that accepts numbers from min to max with at most decimals places.
        /// </summary>
        public NewNumericBox(double min, double max, int decimals)
        {
            this.min = min;
            this.max = max;
            this.decimals = decimals;
            InitializeComponent();
            lblRange.Text = string.Format(CultureInfo.InvariantCulture, "{0} ~ {1}",
                min.ToString("F" + decimals, CultureInfo.InvariantCulture), max.ToString("F" + decimals, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Takes the entry when it is a number within the range and the decimals; true when taken.
        /// </summary>
        private bool Accept()
        {
            double v;
            if (double.TryParse(txtValue.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out v)
                && v >= min && v <= max && Math.Round(v, decimals) == v)
            {
                value = v;
                DialogResult = DialogResult.OK;
                return true;
            }
            lblRange.ForeColor = Resources.ThemesManager.Theme.AlarmTextClr;
            txtValue.TextSelected = true;
            return false;
        }

        private void keypad_OnPadEnter(object sender, EventArgs e)
        {
            Accept();
        }

        private void keypad_OnPadKeyPressed(object sender, Keys key)
        {
            if (key != Keys.Enter)
                lblRange.ForeColor = Resources.ThemesManager.Theme.InfoTextClr;
        }

        protected override void FormEnterTapped()
        {
            Accept();
        }

        protected override void FormEscapeTapped()
        {
            DialogResult = DialogResult.Cancel;
        }

        private void InitializeComponent()
        {
            lblTitle = new ucLabel();
            txtValue = new ucTextBox();
            lblRange = new ucLabel();
            keypad = new ucScientificNumericKeypad();
            btnCancel = new ucButton();
            SuspendLayout();
            lblTitle.Font = new Font("Lucida Sans Unicode", 18f, FontStyle.Bold);
            lblTitle.Alignment = Alignment.MiddleCenter;
            lblTitle.Location = new Point(0, 5);
            lblTitle.Size = new Size(480, 50);
            txtValue.Location = new Point(20, 60);
            txtValue.Size = new Size(440, 60);
            lblRange.Alignment = Alignment.MiddleRight;
            lblRange.ForeColor = Resources.ThemesManager.Theme.InfoTextClr;
            lblRange.Location = new Point(20, 122);
            lblRange.Size = new Size(440, 30);
            keypad.Size = new Size(352, 352);
            keypad.Location = new Point(64, 158);
            keypad.TextBox = txtValue;
            keypad.OnPadEnter += keypad_OnPadEnter;
            keypad.OnPadKeyPressed += keypad_OnPadKeyPressed;
            btnCancel.LocalizableTextKeyword = "Cancel";
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(0, 520);
            btnCancel.Size = new Size(480, 60);
            Controls.Add(lblTitle);
            Controls.Add(txtValue);
            Controls.Add(lblRange);
            Controls.Add(keypad);
            Controls.Add(btnCancel);
            StatusBarVisible = false;
            Border = true;
            BackColor = Resources.ThemesManager.Theme.DiaglogBackClr;
            ClientSize = new Size(480, 580);
            Location = new Point(0, 800 - 580);
            ShowInTaskbar = false;
            ResumeLayout(false);
        }
        #endregion
    }
}
