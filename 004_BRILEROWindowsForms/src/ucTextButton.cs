/*
 * Draws a flat text button and manages its pressed, focused, grayed and locked states, plus an
 * optional DialogResult. Mouse down sets Active and mouse up clears it. Click or tap copies
 * DialogResult onto the containing form, and every tap or gesture path is skipped while Locked.
 * OnPaint builds an off-screen bitmap: a state-dependent background, an optional border, text
 * shrunk to fit and a darker copy when Weakened, then copies it to the screen. OnPaintBackground
 * is left empty, so the background comes only from OnPaint. The ShouldSerialize helpers keep
 * default values out of designer-generated code.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using SelreFen.IO.Log;
using SelreFen.OS;
using BRILERO.Windows.Drawing;
using BRILERO.Windows.Forms;
using BRILERO.Windows.Forms.Action;
using BRILERO.Windows.Definitions;
using BRILERO.Windows.Resources;
using BRILERO.Windows.Resources.XResources;
using System.Drawing.Drawing2D;

namespace BRILERO.Windows.Forms
{
    /// <summary>
    /// Text button.
    /// </summary>
    public class ucTextButton : ucBaseButton
    {
        #region XLang

        private object bindingObject = null;
        public object BindingObject
        {
            get { return this.bindingObject; }
            set { this.bindingObject = value; }
        }

        // Helper method to determine if property should be serialized
        // in the form's InitializeComponent() method.
        private bool ShouldSerializeBindingObject()
        {
            // Always false, so the binding object is never written into designer code and has to
            // be set at run time.
            return false;
        }

        // This is a helper method for the serializer to decide whether the
        // property calling it should be serialized in the InitializeComponent
        // method.  It is called because the property has a ShouldSerialize
        // method.  
        private bool ShouldSerializeFont()
        {
            // Serialised only when the font differs from the constructor's default of Lucida Sans
            // Unicode, 15 pt, bold. If any of the three differs, the whole font is written.
            return !this.Font.Name.Equals("Lucida Sans Unicode") ||
                this.Font.Size != 15 ||
                 this.Font.Style != FontStyle.Bold;
        }
        #endregion

        #region Properties
      
        private bool focused = false;
        public bool Focused
        {
            get { return this.focused; }
            set
            {
                // Repaints only on an actual change; OnPaint uses this flag together with Active
                // to choose the highlighted colours.
                if (this.focused != value)
                {
                    this.focused = value;
                    this.Refresh();
                }
            }
        }
        // Helper method to determine if property should be serialized
        // in the form's InitializeComponent() method.
        private bool ShouldSerializeFocused()
        {
            return this.focused;
        }

        private bool autoAdjustmentFont = false;
        /// <summary>
        /// Read only by OnPaint, and setting it does not repaint, so the change shows on the next
        /// paint.
        /// </summary>
        [DefaultValue(false)]
        public bool AutoAdjustmentFont
        {
            get { return this.autoAdjustmentFont; }
            set
            {
                this.autoAdjustmentFont = value;
            }
        }
        // Helper method to determine if property should be serialized
        // in the form's InitializeComponent() method.
        private bool ShouldSerializeAutoAdjustmentFont()
        {
            return this.autoAdjustmentFont;
        }

        private Alignment alignment = Alignment.MiddleCenter;
        public Alignment Alignment
        {
            get { return alignment; }
            set { this.alignment = value; }
        }
        private bool ShouldSerializeAlignment()
        {
            // MiddleCenter is the default, so only other alignments are written by the designer.
            return this.alignment != Alignment.MiddleCenter;
        }

        private bool active = false;
        /// <summary>
        /// 激活状态，从Mouse Down到Mouse Up的状态。
        /// </summary>
        public bool Active
        {
            get { return this.active; }
            set
            {
                // Repaints on change, so press and release are visible straight away.
                if (this.active != value)
                {
                    this.active = value;
                    this.Refresh();
                }
            }
        }
        /// <summary>
        /// OnPaint treats a grayed button like a disabled one; the setter does not repaint.
        /// </summary>
        protected bool isGrayed = false;//半灰的颜色
        public bool IsGrayed
        {
            get { return this.isGrayed; }
            set { this.isGrayed = value; }
        }
        private bool ShouldSerializeIsGrayed()
        {
            return this.isGrayed;
        }
        // Helper method to determine if property should be serialized
        // in the form's InitializeComponent() method.
        private bool ShouldSerializeActive()
        {
            return this.active;
        }

        private bool transparent = false;
        public bool TransParent
        {
            get { return this.transparent; }
            set { this.transparent = value; }
        }
        private bool ShouldSerializeTransparent()
        {
            return this.transparent;
        }

        private bool border = false;
        public bool Border
        {
            get { return border; }
            set { this.border = value; }
        }
        private bool ShouldSerializeBorder()
        {
            return this.border;
        }

        protected Color borderColor = Color.Empty;
        public Color BorderColor
        {
            get { return borderColor; }
            set { this.borderColor = value; }
        }
        private bool ShouldSerializeBorderColor()
        {
            // The colour is saved only when Border is on, so with the border off a custom colour
            // is not kept by the designer.
            return border;
        }



        // Helper method to determine if property should be serialized
        // in the form's InitializeComponent() method.
        private bool ShouldSerializeDialogResult()
        {
            // Serialised only when the button actually sets a result on its form.
            return this.dialogResult != DialogResult.None;
        }


        private DialogResult dialogResult = DialogResult.None;
        [DefaultValue(DialogResult.None)]
        public virtual DialogResult DialogResult
        {
            get { return dialogResult; }
            set
            {
                dialogResult = value;
            }
        }

        public override bool Locked
        {
            get
            {
                return base.Locked;
            }
            set
            {
                // Locking also grays the button, and unlocking clears IsGrayed even if it was set
                // separately beforehand.
                this.IsGrayed = value;
                base.Locked = value;
            }
        }

        #endregion

        #region Methods

        public ucTextButton()
        {
            // Theme colours and the default font set here are the values the ShouldSerialize
            // helpers compare against.
            BackColor = Resources.ThemesManager.Theme.TextButtonBackClr;
            this.ForeColor = Resources.ThemesManager.Theme.TextButtonForeClr;
            this.BorderColor = Resources.ThemesManager.Theme.TextButtonBorderClr;
            this.Font = new Font("Lucida Sans Unicode", 15, FontStyle.Bold);
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // Drops the reference to the bound object; base.Dispose runs in finally whatever
                // happens here.
                if (disposing)
                {
                    this.bindingObject = null;
                }
            }
            catch { }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Read from the theme once, when the type is first used.
        /// </summary>
        private static readonly Color activedBackClr = Resources.ThemesManager.Theme.TextButtonActivedBackClr;

        private static readonly Color activedForeClr = Resources.ThemesManager.Theme.TextButtonActivedForeClr;

        private static readonly Color disabledForeClr = Resources.ThemesManager.Theme.DisabledTextClr;
        private int lastCursorCoordinateX = 0, lastCursorCoordinateY = 0;
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // While disabled or locked, presses neither activate the button nor reach base
            // handlers.
            if (Enabled && !Locked)
            {
                lastCursorCoordinateX = e.X;
                lastCursorCoordinateY = e.Y;
                Active = true;

                base.OnMouseDown(e);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (Enabled && !Locked)
            {
                base.OnMouseMove(e);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (Enabled && !Locked)
            {
                // Releasing clears the pressed look before base handlers run.
                Active = false;

                base.OnMouseUp(e);
            }
        }

        protected override void OnClick(EventArgs e)
        {
            // The form's DialogResult is set before base.OnClick, so click handlers already see
            // it. Setting it on a form shown with ShowDialog closes that form; a button whose
            // result is None resets the form to None.
            if (!Locked)
            {
                Form form = FindFormInternal();
                if (form != null && form.DialogResult != this.dialogResult)
                {
                    form.DialogResult = this.dialogResult;
                }

                base.OnClick(e);
            }
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            // A double click is handled as one more click, so quick repeated presses are not lost.
            this.OnClick(e);
        }

        protected override void OnTap(GestureEventArgs e)
        {
            if (!Locked)
            {
                // Plays the touch sound, then applies the same DialogResult rule as OnClick.
                Utils.TouchingSound();

                Form form = FindFormInternal();
                if (form != null && form.DialogResult != this.dialogResult)
                {
                    form.DialogResult = this.dialogResult;
                }

                base.OnTap(e);

                // Clears the pressed state after the tap handlers have run.
                this.Active = false;
            }
        }

        protected override void OnDoubleTap(GestureEventArgs e)
        {
            if (!Locked)
            {
                Utils.TouchingSound();
                base.OnDoubleTap(e);
            }
        }

        protected override void OnHold(GestureEventArgs e)
        {
            if (!Locked)
            {
                Utils.TouchingSound();
                base.OnHold(e);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Everything is drawn to this bitmap and copied to the screen in one step at the end.
            Bitmap bitmap = new Bitmap(this.Width, this.Height);
            Graphics g = Graphics.FromImage(bitmap);
            var clipRegion = new Region(this.ClientRectangle);
            g.Clip = clipRegion;

            // Starts as ForeColor; active and disabled states switch it for this paint only.
            Color currentForeColor = this.ForeColor;//仅在一次OnPaint周期变化
            var paintRect = this.ClientRectangle;

            //--Draw back
            if (Enabled && !isGrayed)
            {
                // Pressed or focused fills with the theme's active colours, and transparency is
                // ignored in that state.
                if (Active || Focused)
                {
                    g.Clear(activedBackClr);
                    currentForeColor = activedForeClr;
                }
                else
                {
                    //此目的是为了实现透明
                    if (TransParent)
                    {
                        // Transparent mode draws what lies behind the control rather than filling
                        // with BackColor.
                        GraphicsHelper.DrawBackground(g, this);
                    }
                    else
                    {
                        g.Clear(this.BackColor);
                    }
                }
            }
            else
            {
                //此目的是为了实现透明
                if (TransParent)
                    GraphicsHelper.DrawBackground(g, this);
                else
                    g.Clear(BackColor);

                // Disabled or grayed text uses the theme's disabled colour over a normal or
                // transparent background.
                currentForeColor = disabledForeClr;
            }

            //--Draw border
            Pen pen;
            // In the designer a dashed 1-pixel outline is always drawn, inset to Width-1 and
            // Height-1 so it stays inside the bitmap.
            if (IsDesignMode)
            {
                pen = new Pen(BorderColor);
                pen.DashStyle = DashStyle.Dash;
                g.DrawRectangle(pen, 0, 0, this.Width - 1, this.Height - 1);
                pen.Dispose();
            }
            else if (Border)
            {
                pen = new Pen(BorderColor, 2);
                GraphicsHelper.DrawRectangle(g, pen, this.ClientRectangle);
                pen.Dispose();
            }

            //---Draw text
            string text = this.Text;
            if (!String.IsNullOrEmpty(text))
            {
                bool isMustBeDispose = false;
                Font font = this.Font;

                //计算宽度并且计算字体大小
                SizeF fontSize = e.Graphics.MeasureString(text, font);
                if (AutoAdjustmentFont)
                {
                    // Shrinks the font 1 point at a time until the text fits in 95% of the client
                    // width. Below 10 pt it stops shrinking and takes one native measurement with
                    // a 95%-wide rectangle. Example: 95 pixels allowed out of 100.
                    while ((fontSize.Width > paintRect.Width * 0.95f))
                    {
                        if (font.Size < 10)
                        {
                            Size size = Native.MeasureString(this.Handle, text, new Rectangle(paintRect.Left,
                                paintRect.Top, (int)(paintRect.Width * 0.95f), paintRect.Height), font);
                            fontSize = new SizeF(size.Width, size.Height);
                            break;
                        }

                        var old = font;
                        font = new Font(font.Name, font.Size - 1, font.Style);

                        // Only fonts made in this loop are disposed, never the control's own Font.
                        if (isMustBeDispose)
                        {
                            old.Dispose();
                            old = null;
                        }

                        fontSize = e.Graphics.MeasureString(text, font);
                        isMustBeDispose = true;
                    }
                }

                float x, y;
                StringFormat sf = new StringFormat();
                sf.FormatFlags = StringFormatFlags.NoClip;

                System.Windows.Forms.HorizontalAlignment ha = this.Alignment.HorizonAlign();
                // Centred text is offset by half the spare width; any negative offset, from text
                // wider than the control, is clamped to 2 below.
                if (ha == HorizontalAlignment.Center)
                {
                    sf.Alignment = StringAlignment.Center;
                    x = (paintRect.Width - fontSize.Width) / 2;
                }
                else if (ha == HorizontalAlignment.Left)
                {
                    sf.Alignment = StringAlignment.Near;
                    x = 2;
                }
                else
                {
                    sf.Alignment = StringAlignment.Far;
                    x = paintRect.Width - fontSize.Width - 2;
                }
                if (x < 2)
                    x = 2;


                // Vertical position comes from y, so the format keeps a Near line alignment.
                sf.LineAlignment = StringAlignment.Near;
                VerticalAlignment va = this.Alignment.VerticalAlign();
                if (va == VerticalAlignment.Middle)
                {
                    y = (paintRect.Height - fontSize.Height) / 2;
                }
                else if (va == VerticalAlignment.Top)
                {
                    y = 2;
                }
                else
                {
                    y = paintRect.Height - fontSize.Height - 2;
                }

                SolidBrush brush = new SolidBrush(currentForeColor);
                // Width is capped at client width minus 4. Example: 100-wide button, 120-wide text
                // gives x = 2 and width 96.
                RectangleF textRect = new RectangleF(paintRect.Left + x, paintRect.Top + y,
                    paintRect.Width - 4 > fontSize.Width ? fontSize.Width : paintRect.Width - 4, fontSize.Height);
                g.DrawString(text, font, brush, textRect, sf);

                if (isMustBeDispose)
                {
                    font.Dispose();
                    font = null;
                }
            }

            // When Weakened, a darkened copy replaces the bitmap and the original is disposed, so
            // only the copy remains to dispose at the end.
            if (this.Weakened)
            {
                var img = bitmap;
                bitmap = BRILERO.Windows.Drawing.ImageConverter.MakeDarker(img);
                img.Dispose();
            }


            e.Graphics.DrawImage(bitmap, 0, 0);

            g.Dispose();
            bitmap.Dispose();
            clipRegion.Dispose();
        }

        /// <summary>
        /// Left empty so the base class paints no background; OnPaint fills or copies the whole
        /// area itself.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
        #endregion
    }
}
