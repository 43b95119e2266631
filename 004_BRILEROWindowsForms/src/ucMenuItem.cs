/*
 * Implements a pressable menu row. Mouse down and up set a private pressed state while the item is
 * enabled and not locked. A tap plays the touch sound, calls base.OnTap and then runs
 * ClickedHandler. Painting builds the whole row in an off-screen bitmap: the background, a shape
 * rounded at the chosen corners and filled with the pressed colour or BackColor, ActiveImage while
 * pressed, the text, the separator and the selection frame. It then copies the bitmap to the
 * screen, darkened first when Weakened.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BRILERO.Windows.Forms
{
    /// <summary>
    /// A row of a ucMenu: text (localisable), optional image while pressed, rounded corners
    /// chosen one by one, and a separator line below.
    /// </summary>
    public class ucMenuItem : ucBaseControl
    {
        #region Properties
        private string localizableTextKeyword = string.Empty;
        public string LocalizableTextKeyword
        {
            get { return localizableTextKeyword; }
            // Text reads this keyword, so changing it must repaint even though base.Text is
            // unchanged.
            set { localizableTextKeyword = value; Invalidate(); }
        }

        /// <summary>
        /// The language text of LocalizableTextKeyword when the language has it, else the text set.
        /// </summary>
        public override string Text
        {
            get
            {
                if (!string.IsNullOrEmpty(localizableTextKeyword))
                {
                    // The lookup runs on every read of Text, so a change of language shows at the
                    // next paint without resetting Text.
                    string text = global::Resources.StringsManager.GetString(localizableTextKeyword);
                    if (!string.IsNullOrEmpty(text))
                        return text;
                }
                return base.Text;
            }
            set { base.Text = value; Invalidate(); }
        }

        public Image ActiveImage { get; set; }
        /// <summary>
        /// Passed to GraphicsHelper.DrawString as its font-adjustment flag.
        /// </summary>
        public bool AutoAdjustmentFont { get; set; }
        public bool Border { get; set; }
        public Color BorderColor { get; set; } = global::Resources.ThemesManager.Theme.LineClr;
        public bool IsDefaultColorKey { get; set; } = true;

        /// <summary>
        /// Round corners at all (each corner then by its own flag).
        /// </summary>
        public bool Round { get; set; }
        public bool TopLeftRound { get; set; }
        public bool TopRightRound { get; set; }
        public bool BottomLeftRound { get; set; }
        public bool BottomRightRound { get; set; }

        /// <summary>
        /// A separator line along the bottom edge.
        /// </summary>
        public bool DownBorder { get; set; }

        /// <summary>
        /// Run when the item is tapped.
        /// </summary>
        public EventHandler ClickedHandler { get; set; }

        /// <summary>
        /// How image and text are laid out (hides the Control.Layout event).
        /// </summary>
        public new TextImageLayout Layout { get; set; }

        private bool active = false;
        /// <summary>
        /// The pressed state. Refresh repaints at once rather than waiting for the message queue,
        /// so the press colour shows while the finger is still down. It runs only when the value
        /// actually changes.
        /// </summary>
        private bool Active
        {
            get { return active; }
            set
            {
                if (active != value)
                {
                    active = value;
                    Refresh();
                }
            }
        }
        #endregion

        #region Methods
        public ucMenuItem()
        {
            BackColor = global::Resources.ThemesManager.Theme.ListBackClr;
            ForeColor = global::Resources.ThemesManager.Theme.ListHeadForeClr;
            Font = new Font("Lucida Sans Unicode", 14f, FontStyle.Bold);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A disabled or locked item shows no press and does not pass the mouse down on to the
            // base class.
            if (Enabled && !Locked)
            {
                Active = true;
                base.OnMouseDown(e);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // This is cleared unconditionally, so a press never stays drawn if the item became
            // disabled or locked while it was held.
            Active = false;
            base.OnMouseUp(e);
        }

        protected override void OnTap(GestureEventArgs e)
        {
            if (Enabled && !Locked)
            {
                // The handler runs after base.OnTap, so the base class's tap handling finishes
                // before ClickedHandler.
                Utils.TouchingSound();
                base.OnTap(e);
                if (ClickedHandler != null)
                    ClickedHandler(this, e);
            }
        }

        /// <summary>
        /// This is left empty because OnPaint covers the whole client area with its bitmap, so a
        /// separate background pass would only be overdrawn.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Bitmap rejects a zero width or height, so a collapsed control still gets a 1 by 1
            // bitmap.
            using (Bitmap bmp = new Bitmap(Math.Max(1, Width), Math.Max(1, Height)))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    GraphicsHelper.DrawBackground(g, this);
                    Color back = Active ? global::Resources.ThemesManager.Theme.ButtonActivedBackClr : BackColor;
                    // The theme value is doubled into an arc diameter, so it acts as a radius. For
                    // example, a theme value of 6 gives quarter arcs inside 12 by 12 boxes.
                    int d = 2 * global::Resources.ThemesManager.Theme.Button_Round_Diameter;
                    using (GraphicsPath path = new GraphicsPath())
                    using (SolidBrush brush = new SolidBrush(back))
                    {
                        // The shape is one pixel smaller than the control, so the Border outline
                        // on the right and bottom edges stays inside the bitmap.
                        Rectangle r = new Rectangle(0, 0, Width - 1, Height - 1);
                        // Corners are added clockwise from the top left. GraphicsPath joins each
                        // one to the previous one with a straight edge, and CloseFigure joins the
                        // bottom left back to the top left. A corner is rounded only when Round
                        // and its own flag are both set.
                        AddCorner(path, Round && TopLeftRound, r.Left, r.Top, d, 180);
                        AddCorner(path, Round && TopRightRound, r.Right - d, r.Top, d, 270);
                        AddCorner(path, Round && BottomRightRound, r.Right - d, r.Bottom - d, d, 0);
                        AddCorner(path, Round && BottomLeftRound, r.Left, r.Bottom - d, d, 90);
                        path.CloseFigure();
                        // Anti-aliasing is on just for the fill and is turned off again before the
                        // outline and everything drawn later.
                        g.SmoothingMode = SmoothingMode.AntiAlias;
                        g.FillPath(brush, path);
                        g.SmoothingMode = SmoothingMode.None;
                        if (Border)
                            using (Pen pen = new Pen(BorderColor))
                                g.DrawPath(pen, path);
                    }
                    Rectangle textRect = ClientRectangle;
                    // The image appears only while pressed. CalculateTextImageRelationRectangle
                    // places it before the text and narrows textRect to the space left over.
                    if (Active && ActiveImage != null)
                    {
                        Rectangle imageRect = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle.ImageBeforeText, ClientRectangle, ActiveImage, out textRect);
                        if (IsDefaultColorKey)
                            GraphicsHelper.DrawImageWithDefaultColorKey(g, ActiveImage, imageRect, Alignment.MiddleCenter);
                        else
                            GraphicsHelper.DrawImage(g, ActiveImage, imageRect, Alignment.MiddleCenter);
                    }
                    // Disabled items draw their text in the theme's disabled colour instead of
                    // ForeColor.
                    GraphicsHelper.DrawString(g, Text, Font, Enabled ? ForeColor : global::Resources.ThemesManager.Theme.DisabledTextClr,
                        textRect, Alignment.MiddleCenter, AutoAdjustmentFont, true);
                    // The separator uses the last pixel row, which lies outside the filled shape
                    // and below the rounded bottom corners.
                    if (DownBorder)
                        using (Pen pen = new Pen(BorderColor))
                            g.DrawLine(pen, 0, Height - 1, Width, Height - 1);
                    if (Selected)
                        GraphicsHelper.DrawHollowRoundRectangle(g, DashStyle.Solid, 2, global::Resources.ThemesManager.Theme.LabelBoxSelectedBorderClr, ClientRectangle, 8, 8);
                }
                // The darkened copy is its own bitmap and is disposed right after it is drawn.
                if (Weakened)
                    using (Bitmap dark = BRILERO.Windows.Drawing.ImageConverter.MakeDarker(bmp))
                        e.Graphics.DrawImage(dark, 0, 0);
                else
                    e.Graphics.DrawImage(bmp, 0, 0);
            }
        }

        /// <summary>
        /// Adds a quarter arc of diameter d at (x, y), or the square corner point.
        /// </summary>
        private static void AddCorner(GraphicsPath path, bool round, int x, int y, int d, int startAngle)
        {
            // A square corner is marked by a zero-length line at the matching corner of the d by d
            // box, so the path still turns there. For example, startAngle 270 with x = r.Right - d
            // and y = r.Top gives px = r.Right and py = r.Top, which is the top-right corner.
            if (round)
                path.AddArc(x, y, d, d, startAngle, 90);
            else
            {
                int px = startAngle == 180 || startAngle == 90 ? x : x + d;
                int py = startAngle == 180 || startAngle == 270 ? y : y + d;
                path.AddLine(px, py, px, py);
            }
        }
        #endregion
    }
}
