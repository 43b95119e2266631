using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BRILERO.Windows.Forms
{
    /// <summary>
    /// Image and text button; the state model is ucTextButton's (Active while pressed, Focused,
    /// grayed while locked, DialogResult pushed to the form on a tap).
    /// </summary>
    public class ucButton : ucBaseButton
    {
        #region Properties
        /// <summary>
        /// The normal image; ActiveImage is drawn while pressed (the normal one when it is null).
        /// </summary>
        public Image Image { get; set; }
        public Image ActiveImage { get; set; }

        /// <summary>
        /// Paint the parent's background instead of BackColor.
        /// </summary>
        public bool TransParent { get; set; }

        /// <summary>
        /// A rounded background (Theme.Button_Round_Diameter) instead of a square one.
        /// </summary>
        public bool Round { get; set; }

        public bool Border { get; set; }

        /// <summary>
        /// Draw images with the default colour key.
        /// </summary>
        public bool IsDefaultColorKey { get; set; } = true;

        public bool AutoAdjustmentFont { get; set; }

        /// <summary>
        /// Height of the text line when the image is drawn above the text; 0 draws text and image
        /// by TextImageRelationStyle.
        /// </summary>
        public int TextHeight { get; set; }

        public Alignment Alignment { get; set; } = Alignment.MiddleCenter;

        public TextImageRelationStyle TextImageRelationStyle { get; set; } = TextImageRelationStyle.Overlay;

        public Color ActivedBackColor { get; set; } = global::Resources.ThemesManager.Theme.ButtonActivedBackClr;

        /// <summary>
        /// No pressed background: the button keeps BackColor while pressed.
        /// </summary>
        public bool CancelSelectedColor { get; set; }

        /// <summary>
        /// The language text of LocalizableTextKeyword when the language has it, else the text set.
        /// </summary>
        public override string Text
        {
            get
            {
                if (!string.IsNullOrEmpty(LocalizableTextKeyword))
                {
                    string text = global::Resources.StringsManager.GetString(LocalizableTextKeyword);
                    if (!string.IsNullOrEmpty(text))
                        return text;
                }
                return base.Text;
            }
            set { base.Text = value; Invalidate(); }
        }

        private bool active = false;
        /// <summary>
        /// Pressed, from mouse down to mouse up; a change repaints.
        /// </summary>
        public bool Active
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

        private bool focused = false;
        /// <summary>
        /// A stored flag drawn like Active, not input focus.
        /// </summary>
        public new bool Focused
        {
            get { return focused; }
            set
            {
                if (focused != value)
                {
                    focused = value;
                    Refresh();
                }
            }
        }

        protected bool isGrayed = false;

        [DefaultValue(DialogResult.None)]
        public virtual DialogResult DialogResult { get; set; } = DialogResult.None;

        /// <summary>
        /// Locking grays the button; unlocking ungrays it.
        /// </summary>
        public override bool Locked
        {
            get { return base.Locked; }
            set
            {
                isGrayed = value;
                base.Locked = value;
            }
        }
        #endregion

        #region Methods
        public ucButton()
        {
            BackColor = global::Resources.ThemesManager.Theme.TextButtonBackClr;
            ForeColor = global::Resources.ThemesManager.Theme.TextButtonForeClr;
            Font = new Font("Lucida Sans Unicode", 15, FontStyle.Bold);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (Enabled && !Locked)
            {
                Active = true;
                base.OnMouseDown(e);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (Enabled && !Locked)
            {
                Active = false;
                base.OnMouseUp(e);
            }
        }

        /// <summary>
        /// Pushes the DialogResult to the owning form before the Tapped handlers run.
        /// </summary>
        protected override void OnTap(GestureEventArgs e)
        {
            if (!Locked)
            {
                Utils.TouchingSound();
                Form form = FindFormInternal();
                if (form != null && DialogResult != DialogResult.None && form.DialogResult != DialogResult)
                    form.DialogResult = DialogResult;
                base.OnTap(e);
                Active = false;
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Bitmap bitmap = new Bitmap(Math.Max(1, Width), Math.Max(1, Height));
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                bool pressed = Enabled && !isGrayed && (Active || Focused);
                Color back = pressed && !CancelSelectedColor ? ActivedBackColor : BackColor;
                if (TransParent || Round)
                    GraphicsHelper.DrawBackground(g, this);
                if (!TransParent || pressed)
                {
                    if (Round)
                        SelreFen.OS.Native.RoundRect(g, DashStyle.Solid, 1, back, back, ClientRectangle,
                            global::Resources.ThemesManager.Theme.Button_Round_Diameter, global::Resources.ThemesManager.Theme.Button_Round_Diameter);
                    else
                        g.Clear(back);
                }

                Rectangle textRect = ClientRectangle;
                Image img = pressed && ActiveImage != null ? ActiveImage : Image;
                if (img != null)
                {
                    Rectangle imageRect;
                    if (TextHeight > 0)
                    {
                        imageRect = new Rectangle(0, 0, Width, Height - TextHeight);
                        textRect = new Rectangle(0, Height - TextHeight, Width, TextHeight);
                    }
                    else
                        imageRect = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, ClientRectangle, img, out textRect);
                    Image draw = Enabled && !isGrayed ? img : BRILERO.Windows.Drawing.ImageConverter.ConvertToGray(img);
                    if (IsDefaultColorKey)
                        GraphicsHelper.DrawImageWithDefaultColorKey(g, draw, imageRect, TextHeight > 0 ? Alignment.MiddleCenter : Alignment);
                    else
                        GraphicsHelper.DrawImage(g, draw, imageRect, TextHeight > 0 ? Alignment.MiddleCenter : Alignment);
                    if (!object.ReferenceEquals(draw, img))
                        draw.Dispose();
                }

                string text = Text;
                if (!string.IsNullOrEmpty(text))
                {
                    Color fore = !Enabled || isGrayed ? global::Resources.ThemesManager.Theme.DisabledTextClr
                        : pressed ? global::Resources.ThemesManager.Theme.TextButtonActivedForeClr : ForeColor;
                    GraphicsHelper.DrawString(g, text, Font, fore, textRect, TextHeight > 0 ? Alignment.MiddleCenter : Alignment, AutoAdjustmentFont, true);
                }

                if (Border)
                    using (Pen pen = new Pen(global::Resources.ThemesManager.Theme.TextButtonBorderClr, 2))
                        GraphicsHelper.DrawRectangle(g, pen, ClientRectangle);
                if (Selected)
                    GraphicsHelper.DrawHollowRoundRectangle(g, DashStyle.Solid, 2, global::Resources.ThemesManager.Theme.LabelBoxSelectedBorderClr, ClientRectangle, 8, 8);
            }
            if (Weakened)
            {
                Bitmap dark = BRILERO.Windows.Drawing.ImageConverter.MakeDarker(bitmap);
                bitmap.Dispose();
                bitmap = dark;
            }
            e.Graphics.DrawImage(bitmap, 0, 0);
            bitmap.Dispose();
        }
        #endregion
    }
}
