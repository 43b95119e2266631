using System;
using System.Drawing;
using System.Windows.Forms;

using SelreFen.OS;

namespace BRILERO.Windows.Forms
{
    /// <summary>
    /// Borderless 480 x 800 base form of the instrument's screens: paints one cached background
    /// (with an optional border and status bar), turns hardware keys into key navigation and the
    /// Enter/Escape hooks, and draws its controls darker while a popup covers it.
    /// </summary>
    public class ucForm : global::System.Windows.Forms.Form
    {
        #region Fields
        protected static readonly bool IsDesignMode = Utility.IsDesignTime;

        /// <summary>
        /// Height of the status bar strip at the top.
        /// </summary>
        public const int StatusBarHeight = 30;

        /// <summary>
        /// Raised by the lock button of a screen.
        /// </summary>
        public static event EventHandler OnLockClickEvent;

        private System.Drawing.Image image = null;
        private System.Drawing.Bitmap background = null;
        private readonly Timer statusTimer = new Timer();
        #endregion

        #region Properties
        private bool _border = false;
        public bool Border
        {
            get { return this._border; }
            set { this._border = value; }
        }

        private bool statusBarVisible = true;
        /// <summary>
        /// A strip at the top with the clock.
        /// </summary>
        public bool StatusBarVisible
        {
            get { return statusBarVisible; }
            set
            {
                statusBarVisible = value;
                Invalidate(new Rectangle(0, 0, Width, StatusBarHeight));
            }
        }

        protected bool _WeakenControls = true;
        /// <summary>
        /// Whether this form, while shown, weakens the forms below it.
        /// </summary>
        public virtual bool WeakenControls
        {
            get { return _WeakenControls; }
            set { _WeakenControls = value; }
        }

        private ucBaseControl selection = null;
        /// <summary>
        /// The control key navigation has selected; it gets the keys first.
        /// </summary>
        public ucBaseControl Selection
        {
            get { return selection; }
            set
            {
                if (selection != null)
                    selection.Selected = false;
                selection = value;
                if (selection != null)
                    selection.Selected = true;
            }
        }

        private System.Drawing.Font font = new System.Drawing.Font("Lucida Sans Unicode", 12f, System.Drawing.FontStyle.Bold);
        /// <summary>
        /// At run time the form owns its font: assigning a new one disposes the previous one.
        /// </summary>
        public override System.Drawing.Font Font
        {
            get { return this.font; }
            set
            {
                if (IsDesignMode)
                    this.font = value;
                else if (!object.ReferenceEquals(this.font, value))
                {
                    Font old = this.font;
                    this.font = value;
                    if (old != null)
                        old.Dispose();
                }
            }
        }

        public System.Drawing.Image Image
        {
            get { return this.image; }
            set { this.image = value; }
        }

        /// <summary>
        /// Built once, at the size current on first access: the Image, or the BackColor with the
        /// optional border.
        /// </summary>
        public System.Drawing.Image Background
        {
            get
            {
                if (background == null && Width > 0 && Height > 0)
                {
                    background = new Bitmap(this.Width, this.Height);
                    using (Graphics graphics = Graphics.FromImage(background))
                    {
                        if (this.image != null)
                            graphics.DrawImage(this.image, 0, 0);
                        else
                        {
                            graphics.Clear(this.BackColor);
                            if (this.Border)
                                using (Pen pen = new Pen(global::Resources.ThemesManager.Theme.LineClr, 2))
                                    GraphicsHelper.DrawRectangle(graphics, pen, this.ClientRectangle);
                        }
                    }
                }
                return background;
            }
        }
        #endregion

        #region Methods
        public ucForm()
        {
            this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = global::Resources.ThemesManager.Theme.FormBackColor;
            this.ForeColor = global::Resources.ThemesManager.Theme.ForeColor;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.StartPosition = FormStartPosition.Manual;
            this.KeyPreview = true;
            statusTimer.Interval = 1000;
            statusTimer.Tick += delegate
            {
                if (statusBarVisible)
                    Invalidate(new Rectangle(0, 0, Width, StatusBarHeight));
            };
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    statusTimer.Dispose();
                    if (background != null)
                    {
                        background.Dispose();
                        background = null;
                    }
                    if (!IsDesignMode && font != null)
                    {
                        font.Dispose();
                        font = null;
                    }
                }
            }
            catch
            { }
            finally
            {
                base.Dispose(disposing);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            statusTimer.Start();
        }

        /// <summary>
        /// Redraws the forms below when this one shows or hides.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            GraphicsHelper.NotifyActivedFormWeakened();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            Visible = false;
            GraphicsHelper.NotifyActivedFormWeakened();
        }

        /// <summary>
        /// Marks every control of the form weakened or not.
        /// </summary>
        internal void SetWeakened(bool weakened)
        {
            SetWeakened(Controls, weakened);
        }

        private static void SetWeakened(Control.ControlCollection controls, bool weakened)
        {
            foreach (Control c in controls)
            {
                ucBaseControl b = c as ucBaseControl;
                if (b != null)
                    b.Weakened = weakened;
                SetWeakened(c.Controls, weakened);
            }
        }

        /// <summary>
        /// Raises OnLockClickEvent.
        /// </summary>
        protected void RaiseLockClick()
        {
            if (OnLockClickEvent != null)
                OnLockClickEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Hardware keys go to ProcessKeyUp.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (ProcessKeyUp(new XKeyEventArgs((int)e.KeyCode, (int)e.Modifiers)))
                e.Handled = true;
        }

        /// <summary>
        /// The selected control gets the key first; arrows then move the selection over the
        /// key-navigation grid, Enter and Escape run the form's hooks.
        /// </summary>
        protected virtual bool ProcessKeyUp(XKeyEventArgs e)
        {
            if (Selection != null && Selection.ProcessKeyUp(e))
                return true;
            switch (e.KeyCode)
            {
                case Keys.Up: return MoveSelection(-1, 0);
                case Keys.Down: return MoveSelection(1, 0);
                case Keys.Left: return MoveSelection(0, -1);
                case Keys.Right: return MoveSelection(0, 1);
                case Keys.Enter:
                    FormEnterTapped();
                    return true;
                case Keys.Escape:
                    FormEscapeTapped();
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Selects the visible control in the neighbouring cell (the first cell when none is
        /// selected).
        /// </summary>
        private bool MoveSelection(int dRow, int dCol)
        {
            int row = Selection == null ? 0 : Selection.SelectedRow + dRow;
            int col = Selection == null ? 0 : Selection.SelectedColumn + dCol;
            foreach (Control c in Controls)
            {
                ucBaseControl b = c as ucBaseControl;
                if (b != null && b.Visible && b != Selection && b.SelectedRow == row && b.SelectedColumn == col)
                {
                    Selection = b;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The Enter key, when no control used it.
        /// </summary>
        protected virtual void FormEnterTapped()
        {
        }

        /// <summary>
        /// The Escape key, when no control used it.
        /// </summary>
        protected virtual void FormEscapeTapped()
        {
        }

        protected override void OnPaint(global::System.Windows.Forms.PaintEventArgs e)
        {
            if (this.Background != null)
                e.Graphics.DrawImage(this.Background, 0, 0, new Rectangle(0, 0, background.Width, background.Height), GraphicsUnit.Pixel);
            if (statusBarVisible)
            {
                Rectangle bar = new Rectangle(0, 0, Width, StatusBarHeight);
                using (SolidBrush brush = new SolidBrush(global::Resources.ThemesManager.Theme.WorkspaceBackClr))
                    e.Graphics.FillRectangle(brush, bar);
                GraphicsHelper.DrawString(e.Graphics, DateTime.Now.ToString("HH:mm"), this.Font,
                    global::Resources.ThemesManager.Theme.ForeColor, bar, Alignment.MiddleCenter, false);
            }
        }

        /// <summary>
        /// Empty: OnPaint covers the whole surface.
        /// </summary>
        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
        }
        #endregion
    }
}
