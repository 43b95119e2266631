using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BRILERO.Windows.Forms
{
    /// <summary>
    /// The text field the on-screen keypads write into. It has no caret: the whole text is
    /// either selected (the next key replaces it) or not.
    /// </summary>
    public class ucTextBox : ucBaseControl
    {
        #region Properties
        private bool textSelected = false;
        /// <summary>
        /// The whole text is selected; it is drawn highlighted. Any change of Text clears it.
        /// </summary>
        public bool TextSelected
        {
            get { return textSelected; }
            set
            {
                if (textSelected != value)
                {
                    textSelected = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// The most digits the keypads add.
        /// </summary>
        public int MaxLength { get; set; } = 32767;

        public override string Text
        {
            get { return base.Text; }
            set
            {
                textSelected = false;
                base.Text = value;
                Invalidate();
            }
        }
        #endregion

        #region Methods
        public ucTextBox()
        {
            BackColor = global::Resources.ThemesManager.Theme.KeyPadTextBackColor;
            ForeColor = global::Resources.ThemesManager.Theme.KeyPadTextColor;
            Font = new Font("Lucida Sans Unicode", 20f, FontStyle.Bold);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (Bitmap bmp = new Bitmap(Math.Max(1, Width), Math.Max(1, Height)))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    GraphicsHelper.DrawBackground(g, this);
                    SelreFen.OS.Native.RoundRect(g, DashStyle.Solid, 1, global::Resources.ThemesManager.Theme.LineClr, BackColor, ClientRectangle, 8, 8);
                    Rectangle textRect = new Rectangle(8, 0, Width - 16, Height);
                    if (textSelected && !string.IsNullOrEmpty(Text))
                    {
                        SizeF size = g.MeasureString(Text, Font);
                        using (SolidBrush brush = new SolidBrush(global::Resources.ThemesManager.Theme.ActiveButtonColor))
                            g.FillRectangle(brush, textRect.Right - size.Width, (Height - size.Height) / 2, size.Width, size.Height);
                    }
                    GraphicsHelper.DrawString(g, Text, Font, ForeColor, textRect, Alignment.MiddleRight, true);
                }
                e.Graphics.DrawImage(bmp, 0, 0);
            }
        }
        #endregion
    }
}
