using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BRILERO.Windows.Forms
{
    /// <summary>
    /// Text and/or image label drawn on the parent's background; tappable.
    /// </summary>
    public class ucLabel : ucBaseControl
    {
        #region Properties
        private Image image = null;
        public Image Image
        {
            get { return image; }
            set { image = value; Invalidate(); }
        }

        private Alignment alignment = Alignment.MiddleCenter;
        public Alignment Alignment
        {
            get { return alignment; }
            set { alignment = value; Invalidate(); }
        }

        private TextImageRelationStyle textImageRelationStyle = TextImageRelationStyle.ImageBeforeText;
        public TextImageRelationStyle TextImageRelationStyle
        {
            get { return textImageRelationStyle; }
            set { textImageRelationStyle = value; Invalidate(); }
        }

        /// <summary>
        /// A dashed outline (the designer's outline of an empty label).
        /// </summary>
        public bool DashBorder { get; set; }

        /// <summary>
        /// A solid outline in the theme's line colour.
        /// </summary>
        public bool Border { get; set; }

        /// <summary>
        /// Draw the image with the default colour key (key-coloured pixels left out).
        /// </summary>
        public bool IsDefaultColorKey { get; set; } = true;

        /// <summary>
        /// Shrink the font until a one-line text fits.
        /// </summary>
        public bool AutoAdjustmentFont { get; set; }

        /// <summary>
        /// Wrap the text over several lines (the default); when the lines overflow the height the
        /// text is drawn as one line shrunk to fit. False keeps one line.
        /// </summary>
        public bool Wrapped { get; set; } = true;

        /// <summary>
        /// Keep the text in its rectangle as one line, ending an overlong text in "...".
        /// </summary>
        public bool FormatTextAsRange { get; set; }

        /// <summary>
        /// Fill a rounded block behind the text.
        /// </summary>
        public bool OpenTextRectBackgroundBlock { get; set; }

        public override string Text
        {
            get { return base.Text; }
            set
            {
                if (base.Text != value)
                {
                    base.Text = value;
                    Invalidate();
                }
            }
        }
        #endregion

        #region Methods
        public ucLabel()
        {
            Font = new Font("Lucida Sans Unicode", 12f, FontStyle.Regular);
            ForeColor = global::Resources.ThemesManager.Theme.ForeColor;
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
                    Rectangle textRect = ClientRectangle;
                    if (image != null)
                    {
                        Rectangle imageRect = TextImageRelation.CalculateTextImageRelationRectangle(textImageRelationStyle, ClientRectangle, image, out textRect);
                        if (IsDefaultColorKey)
                            GraphicsHelper.DrawImageWithDefaultColorKey(g, image, imageRect, string.IsNullOrEmpty(Text) ? alignment : Alignment.MiddleCenter);
                        else
                            GraphicsHelper.DrawImage(g, image, imageRect, string.IsNullOrEmpty(Text) ? alignment : Alignment.MiddleCenter);
                    }
                    if (!string.IsNullOrEmpty(Text))
                    {
                        if (OpenTextRectBackgroundBlock)
                            SelreFen.OS.Native.RoundRect(g, DashStyle.Solid, 1, global::Resources.ThemesManager.Theme.LabelBoxBackColor,
                                global::Resources.ThemesManager.Theme.LabelBoxBackColor, textRect, 8, 8);
                        Color color = Enabled ? ForeColor : global::Resources.ThemesManager.Theme.DisabledTextClr;
                        if (Wrapped && !FormatTextAsRange && !AutoAdjustmentFont
                            && g.MeasureString(Text, Font, Math.Max(1, textRect.Width)).Height <= textRect.Height)
                        {
                            using (StringFormat sf = new StringFormat())
                            using (SolidBrush brush = new SolidBrush(color))
                            {
                                HorizontalAlignment h = alignment.HorizonAlign();
                                VerticalAlignment v = alignment.VerticalAlign();
                                sf.Alignment = h == HorizontalAlignment.Left ? StringAlignment.Near : h == HorizontalAlignment.Center ? StringAlignment.Center : StringAlignment.Far;
                                sf.LineAlignment = v == VerticalAlignment.Top ? StringAlignment.Near : v == VerticalAlignment.Middle ? StringAlignment.Center : StringAlignment.Far;
                                g.DrawString(Text, Font, brush, textRect, sf);
                            }
                        }
                        else
                            GraphicsHelper.DrawString(g, Text, Font, color, textRect, alignment, AutoAdjustmentFont || Wrapped, FormatTextAsRange);
                    }
                    if (Border || DashBorder)
                    {
                        using (Pen pen = new Pen(global::Resources.ThemesManager.Theme.LineClr))
                        {
                            pen.DashStyle = Border ? DashStyle.Solid : DashStyle.Dash;
                            GraphicsHelper.DrawRectangle(g, pen, ClientRectangle);
                        }
                    }
                    if (Selected)
                        GraphicsHelper.DrawHollowRoundRectangle(g, DashStyle.Solid, 2, global::Resources.ThemesManager.Theme.LabelBoxSelectedBorderClr, ClientRectangle, 8, 8);
                }
                if (Weakened)
                {
                    using (Bitmap dark = BRILERO.Windows.Drawing.ImageConverter.MakeDarker(bmp))
                        e.Graphics.DrawImage(dark, 0, 0);
                }
                else
                    e.Graphics.DrawImage(bmp, 0, 0);
            }
        }
        #endregion
    }
}
