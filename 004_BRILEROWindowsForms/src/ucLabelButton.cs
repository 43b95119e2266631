/*
 * Draws a rounded, theme-coloured button that shows a caption (Text) and an optional head image on
 * its top row, a right-aligned ValueText in the area below, and a right-aligned TopValueText on
 * the top row. Pressing the control (mouse down or touch hold) sets Active, which switches the box
 * and text colours until release or tap. OnPaint builds the whole picture in an off-screen bitmap,
 * darkens it when Weakened, and copies it to the screen in one DrawImage call. ValueTextFont is
 * disposed when replaced or when the control is disposed, unless the font is in the theme's
 * StaticFontList.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using SelreFen.OS;

using BRILERO.Windows.Drawing;
using BRILERO.Windows.Forms.Device;
using BRILERO.Windows.Forms.Images;
using BRILERO.Windows.Forms.Themes;
using BRILERO.Windows.Forms.Themes.Loaders;
using BRILERO.Windows.Forms.Designer;
using BRILERO.Windows;

namespace BRILERO.Windows.Forms
{
    public class ucLabelButton : ucBaseControl
    {
        /// <summary>
        /// The designer writes ForeColor only when it differs from the theme head-text colour that
        /// the constructor assigns.
        /// </summary>
        private bool ShouldSerializeForeColor()
        {
            return ForeColor != Resources.ThemesManager.Theme.LabelBoxHeadTextForeClr;
        }

        /// <summary>
        /// Taken from the current theme when the instance is created. The setter does not repaint,
        /// so a new colour appears on the next paint.
        /// </summary>
        private Color _BoxBackColor = Resources.ThemesManager.Theme.LabelBoxBackColor;
        public Color BoxBackColor
        {
            get { return _BoxBackColor; }
            set { _BoxBackColor = value; }
        }

        /// <summary>
        /// Returning false keeps the designer from writing this property, so each instance starts
        /// from the theme value.
        /// </summary>
        private bool ShouldSerializeBoxBackColor()
        {
            return false;
        }

        /// <summary>
        /// Horizontal inset applied to both sides of the text areas. OnPaint makes them Width - 2 *
        /// TextPadding wide, so the default 360-wide control with padding 10 gives 340.
        /// </summary>
        private int textPadding = 10;
        public int TextPadding
        {
            get { return textPadding; }
            set { textPadding = value; }
        }
        private bool ShouldSerializeTextPadding()
        {
            return false;
        }

        /// <summary>
        /// The y position where OnPaint splits the control. With the defaults, the head row covers
        /// y 0 to 29 and the value area covers the remaining 30 pixels of the 60-high control.
        /// </summary>
        private int textHeight = 30;
        public int TextHeight
        {
            get { return textHeight; }
            set { textHeight = value; }
        }

        /// <summary>
        /// Drawn only when non-empty. The setter repaints on every assignment, even when the value
        /// is unchanged.
        /// </summary>
        private string valueText = string.Empty;
        public string ValueText
        {
            get { return valueText; }
            set
            {
                valueText = value;
                Refresh();
            }
        }

        private bool ShouldSerializeValueText()
        {
            return string.IsNullOrEmpty(valueText) == false;
        }

        /// <summary>
        /// Drawn right-aligned in the same head rectangle as the caption, using ValueTextFont
        /// rather than Font.
        /// </summary>
        private string _topValueText = string.Empty;
        public string TopValueText
        {
            get { return _topValueText; }
            set
            {
                _topValueText = value;
                Refresh();
            }
        }

        private bool ShouldSerializeTopValueText()
        {
            return string.IsNullOrEmpty(_topValueText) == false;
        }

        private Color valueTextForeColor = Resources.ThemesManager.Theme.LabelBoxValueTextForeClr;
        public Color ValueTextForeColor
        {
            get { return valueTextForeColor; }
            set
            {
                // Repaints only on a real change, so reassigning the same colour costs nothing.
                if (valueTextForeColor != value)
                {
                    valueTextForeColor = value;
                    Refresh();
                }
            }
        }
        private bool ShouldSerializeValueTextForeColor()
        {
            return false;
        }

        private Color topValueTextForeColor = Resources.ThemesManager.Theme.LabelBoxValueTextForeClr;
        public Color TopValueTextForeColor
        {
            get { return topValueTextForeColor; }
            set
            {
                if (topValueTextForeColor != value)
                {
                    topValueTextForeColor = value;
                    Refresh();
                }
            }
        }
        private bool ShouldSerializeTopValueTextForeColor()
        {
            return false;
        }

        /// <summary>
        /// The control owns this font. The setter and Dispose release it unless the theme's
        /// StaticFontList holds it.
        /// </summary>
        private Font valueTextFont = new Font("Lucida Sans Unicode", 16, FontStyle.Bold);
        public Font ValueTextFont
        {
            get { return valueTextFont; }
            set
            {
                // In design mode assignments are ignored entirely, so the font stays at its
                // default.
                if (IsDesignMode == false)
                {
                    // Without this check, assigning the current font would dispose the very font
                    // that is then kept.
                    if (object.ReferenceEquals(valueTextFont, value) == false)
                    {
                        Font old = valueTextFont;

                        valueTextFont = value;

                        if (old != null)
                        {
                            // Fonts in the theme's StaticFontList are shared, so only fonts
                            // outside that list are disposed here.
                            if (Resources.ThemesManager.Theme.StaticFontList.Contains(old) == false)
                            {
                                old.Dispose();
                                old = null;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Serialized only when the font differs from the field's default: Lucida Sans Unicode, 16
        /// pt, bold.
        /// </summary>
        private bool ShouldSerializeValueTextFont()
        {
            return valueTextFont.Name.Equals("Lucida Sans Unicode") == false || valueTextFont.Size != 16 || valueTextFont.Style != FontStyle.Bold;
        }

        /// <summary>
        /// Pressed state. OnPaint uses the theme's active back colour and active text colour while
        /// it is true, unless the control is disabled.
        /// </summary>
        private bool active = false;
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
        private bool ShouldSerializeActive()
        {
            return active == true;
        }

        /// <summary>
        /// Passed to every GraphicsHelper.DrawString call in OnPaint, together with IsEllipsis.
        /// </summary>
        private bool autoAdjustmentFont = true;
        public bool AutoAdjustmentFont
        {
            get { return autoAdjustmentFont; }
            set { autoAdjustmentFont = value; }
        }
        private bool ShouldSerializeAutoAdjustmentFont()
        {
            return autoAdjustmentFont == false;
        }

        private bool isEllipsis = false;
        public bool IsEllipsis
        {
            get { return isEllipsis; }
            set { isEllipsis = value; }
        }
        private bool ShouldSerializeIsEllipsis()
        {
            return isEllipsis == true;
        }

        /// <summary>
        /// Laid out before the caption on the top row. The setter repaints.
        /// </summary>
        private Image _HeadImage = null;
        public Image HeadImage
        {
            get { return _HeadImage; }
            set
            {
                _HeadImage = value;
                Refresh();
            }
        }
        private bool ShouldSerializeHeadImage()
        {
            return false;
        }

        public ucLabelButton()
        {
            // Defaults to 360 by 60. Font is the caption font, and ForeColor is the theme
            // head-text colour that ShouldSerializeForeColor compares against.
            Size = new Size(360, 60);
            Font = new Font("Lucida Sans Unicode", 16, FontStyle.Bold);
            BackColor = Resources.ThemesManager.Theme.WorkspaceBackClr;
            ForeColor = Resources.ThemesManager.Theme.LabelBoxHeadTextForeClr;
        }
        /// <summary>
        /// Releases the owned value font. Any exception is swallowed so that base.Dispose still
        /// runs in the finally block.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    if (IsDesignMode == false && valueTextFont != null)
                    {
                        if (Resources.ThemesManager.Theme.StaticFontList.Contains(valueTextFont) == false)
                        {
                            valueTextFont.Dispose();
                            valueTextFont = null;
                        }
                    }
                }
            }
            catch { }
            finally
            {
                base.Dispose(disposing);
            }
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Disabled or locked controls neither become Active nor forward the event to base
            // handlers.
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
        protected override void OnClick(EventArgs e)
        {
            // Only Locked blocks Click. Enabled is not checked here.
            if (!Locked)
            {
                base.OnClick(e);
            }
        }
        /// <summary>
        /// The sound and the base tap handling run only when a TappedEvent handler exists. Active
        /// is cleared either way, so a highlight left by a hold or mouse down does not stay.
        /// </summary>
        protected override void OnTap(GestureEventArgs e)
        {
            if (!Locked)
            {
                if (TappedEvent != null)
                {
                    Utils.TouchingSound();
                    Active = false;
                    base.OnTap(e);                    
                }

                Active = false;
            }
        }

        protected override void OnHold(GestureEventArgs e)
        {
            if (!Locked)
            {
                // Holding lights the button by setting Active, then forwards the gesture.
                Utils.TouchingSound();
                Active = true;
                base.OnHold(e);
            }
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            // A double click is handled as one more click, so the Locked check in OnClick applies
            // to it as well.
            OnClick(e);
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // Everything is drawn into this bitmap first, and the screen receives one finished
            // image. With OnPaintBackground empty, the Clear below paints every pixel.
            Bitmap bufferImage = new Bitmap(Width, Height);
            Graphics gImage = Graphics.FromImage(bufferImage);
            Region r = new Region(ClientRectangle);
            gImage.Clip = r;

            // Example with the defaults: w = 360 - 20 = 340. The head rect is (10, 0, 340, 30) and
            // the value rect is (10, 30, 340, 30).
            int w = Width - TextPadding * 2;
            Rectangle textHeadRect = new Rectangle(TextPadding, 0, w, TextHeight);
            Rectangle textValueRect = new Rectangle(TextPadding, TextHeight, w, Height - TextHeight);

            gImage.Clear(BackColor);

            // The box is filled with a rounded rectangle using an 8 by 8 corner size. The active
            // colour replaces BoxBackColor while the control is pressed.
            Color backClr = Active ? Resources.ThemesManager.Theme.LabelBoxActivedBackColor : BoxBackColor;
            Native.RoundRect(gImage, System.Drawing.Drawing2D.DashStyle.Solid, 1, backClr, backClr, new Rectangle(0, 0, Width, Height), 8, 8);
                    
            // Head Image
            if (HeadImage != null)
            {
                // The out argument overwrites textHeadRect, so the caption and TopValueText are
                // drawn in the rectangle this call returns instead of the full head row.
                Rectangle imageRect = TextImageRelation.CalculateTextImageRelationRectangle
                (TextImageRelationStyle.ImageBeforeText, textHeadRect, HeadImage, out textHeadRect, TextHeight);
                GraphicsHelper.DrawImageWithDefaultColorKey(gImage, HeadImage, imageRect, Alignment.MiddleLeft);
            }

            // Head Text

            string text = Text;
            if (!string.IsNullOrEmpty(text))
            {
                Color foreClr;
                // The disabled colour takes precedence over the active colour. Otherwise ForeColor
                // is used.
                if (Enabled)
                    foreClr = (Active ? Resources.ThemesManager.Theme.LabelBoxTextActivedForeClr : ForeColor);
                else
                    foreClr = Resources.ThemesManager.Theme.LabelBoxTextDisabledForeClr;

                GraphicsHelper.DrawString(gImage, text, Font, foreClr, textHeadRect, Alignment.MiddleLeft, AutoAdjustmentFont, IsEllipsis);
            }

            // Value Text
            Color valueClr;
            if (Enabled)
                valueClr = Active ? Resources.ThemesManager.Theme.LabelBoxTextActivedForeClr : ValueTextForeColor;
            else
                valueClr = Resources.ThemesManager.Theme.LabelBoxTextDisabledForeClr;

            // Drawn right-aligned in the lower rectangle.
            if (!string.IsNullOrEmpty(ValueText))
            {
                GraphicsHelper.DrawString(gImage, ValueText, ValueTextFont, valueClr, textValueRect, 
                    Alignment.MiddleRight, AutoAdjustmentFont, IsEllipsis);
            }

            Color topValueClr;
            if (Enabled)
                topValueClr = Active ? Resources.ThemesManager.Theme.LabelBoxTextActivedForeClr : TopValueTextForeColor;
            else
                topValueClr = Resources.ThemesManager.Theme.LabelBoxTextDisabledForeClr;

            // Drawn on the head row, right-aligned, while the caption there is left-aligned.
            if (!string.IsNullOrEmpty(TopValueText))
            {
                GraphicsHelper.DrawString(gImage, TopValueText, ValueTextFont, topValueClr, textHeadRect,
                    Alignment.MiddleRight, AutoAdjustmentFont, IsEllipsis);
            }

            if (Selected)
            {
                // The selection outline is inset by 1 pixel, 2 pixels wide, with 24 by 24 corners.
                GraphicsHelper.DrawHollowRoundRectangle(gImage, System.Drawing.Drawing2D.DashStyle.Solid, 2,
                    SelectedBorderColor,
                    new Rectangle(ClientRectangle.X + 1, ClientRectangle.Y + 1,
                    ClientRectangle.Width - 2, ClientRectangle.Height - 2), 24, 24);
            }

            if (Weakened)
            {
                // The darkened copy replaces the buffer, and the original bitmap is disposed right
                // away.
                Bitmap oldImage = bufferImage;
                bufferImage = Drawing.ImageConverter.MakeDarker(oldImage);
                oldImage.Dispose();
            }

            e.Graphics.DrawImage(bufferImage, 0, 0);
            bufferImage.Dispose();
            bufferImage = null;

            gImage.Dispose();
            gImage = null;

            r.Dispose();
        }

        /// <summary>
        /// Left empty so the background is not erased separately. OnPaint's Clear covers the whole
        /// control.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            //Let Handled
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
        }

        /// <summary>
        /// Static: read from the theme once for the class and shared by all instances.
        /// </summary>
        static Color SelectedBorderColor = Resources.ThemesManager.Theme.LabelBoxSelectedBorderClr;
    }
}
