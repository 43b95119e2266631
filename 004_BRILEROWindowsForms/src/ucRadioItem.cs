/*
 * Implements one row of a radio list. A private pressed flag, set on mouse down and cleared on
 * mouse up, chooses the background colour. A tap that is allowed plays the touch sound, unchecks
 * every other ucRadioItem with the same Parent, checks this one and then calls base.OnTap.
 * Painting composes the background, the checked or unchecked image, the text, the bottom band and
 * the selection frame in an off-screen bitmap before copying it to the screen.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BRILERO.Windows.Forms
{
    /// <summary>
    /// A row of a radio list: a radio image and a text; a tap checks it and unchecks the radio
    /// items beside it.
    /// </summary>
    public class ucRadioItem : ucBaseControl
    {
        #region Properties
        private bool _checked = false;
        public bool Checked
        {
            get { return _checked; }
            set
            {
                // Setting Checked from code only repaints this item. It does not uncheck siblings;
                // only a tap does that.
                if (_checked != value)
                {
                    _checked = value;
                    Invalidate();
                }
            }
        }

        public Image CheckedImage { get; set; } = global::Resources.ImagesManager.Control.Radio_Checked;
        public Image UnCheckedImage { get; set; } = global::Resources.ImagesManager.Control.Radio_UnChecked;
        public Alignment ImageAlignment { get; set; } = Alignment.MiddleLeft;
        public Alignment TextAlignment { get; set; } = Alignment.MiddleLeft;
        public TextImageRelationStyle TextImageRelationStyle { get; set; } = TextImageRelationStyle.ImageBeforeText;

        /// <summary>
        /// A separator line of BorderWidth along the bottom edge.
        /// </summary>
        public bool Border { get; set; } = true;
        public int BorderWidth { get; set; } = 1;
        public Color BorderColor { get; set; } = global::Resources.ThemesManager.Theme.LineClr;

        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; Invalidate(); }
        }

        /// <summary>
        /// The pressed flag is set directly and followed by Refresh with no change check, so every
        /// mouse down and mouse up repaints at once.
        /// </summary>
        private bool active = false;
        #endregion

        #region Methods
        public ucRadioItem()
        {
            BackColor = global::Resources.ThemesManager.Theme.ListComboItemOptionsBackColor;
            ForeColor = global::Resources.ThemesManager.Theme.ListComboItemOptionsForeColor;
            Font = new Font("Lucida Sans Unicode", 15f, FontStyle.Bold);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A disabled or locked item shows no press and does not forward the mouse down.
            if (Enabled && !Locked)
            {
                active = true;
                Refresh();
                base.OnMouseDown(e);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // This is cleared even when disabled or locked, so no press stays drawn.
            active = false;
            Refresh();
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Checks this item and unchecks its sibling radio items, then raises Tapped.
        /// </summary>
        protected override void OnTap(GestureEventArgs e)
        {
            if (Enabled && !Locked)
            {
                Utils.TouchingSound();
                // Only ucRadioItem controls inside the same Parent are affected. Items in another
                // container keep their state, and without a Parent just this item is checked.
                if (Parent != null)
                    foreach (Control c in Parent.Controls)
                    {
                        ucRadioItem item = c as ucRadioItem;
                        if (item != null && item != this)
                            item.Checked = false;
                    }
                // Siblings are cleared first and this item is checked last. base.OnTap runs after
                // that, so tap listeners already see the new Checked state.
                Checked = true;
                base.OnTap(e);
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Bitmap rejects zero sizes, so the size is kept at 1 or more.
            using (Bitmap bmp = new Bitmap(Math.Max(1, Width), Math.Max(1, Height)))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    // Clear fills the whole bitmap, so the row is square and flat with no rounded
                    // shape.
                    g.Clear(active ? global::Resources.ThemesManager.Theme.ButtonActivedBackClr : BackColor);
                    // This leaves a 10 pixel margin on each side. For example, Width 200 gives an
                    // inner area from x 10 to 190, which is 180 wide.
                    Rectangle inner = new Rectangle(10, 0, Width - 20, Height);
                    Rectangle textRect = inner;
                    Image img = _checked ? CheckedImage : UnCheckedImage;
                    if (img != null)
                    {
                        // The image rectangle is laid out inside inner according to
                        // TextImageRelationStyle, and textRect receives the rest. With no image,
                        // the text uses all of inner.
                        Rectangle imageRect = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, inner, img, out textRect, 10);
                        GraphicsHelper.DrawImageWithDefaultColorKey(g, img, imageRect, ImageAlignment);
                    }
                    GraphicsHelper.DrawString(g, Text, Font, Enabled ? ForeColor : global::Resources.ThemesManager.Theme.DisabledTextClr,
                        textRect, TextAlignment, true, true);
                    // The band is a filled rectangle of BorderWidth rows at the bottom. For
                    // example, Height 50 with BorderWidth 2 fills rows 48 and 49. Border off or a
                    // width of 0 draws nothing.
                    if (Border && BorderWidth > 0)
                        using (SolidBrush brush = new SolidBrush(BorderColor))
                            g.FillRectangle(brush, 0, Height - BorderWidth, Width, BorderWidth);
                    if (Selected)
                        GraphicsHelper.DrawHollowRoundRectangle(g, DashStyle.Solid, 2, global::Resources.ThemesManager.Theme.LabelBoxSelectedBorderClr, ClientRectangle, 8, 8);
                }
                e.Graphics.DrawImage(bmp, 0, 0);
            }
        }
        #endregion
    }
}
