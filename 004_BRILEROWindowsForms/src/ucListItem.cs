/*
 * Draws one list row. On the left is head text, which can be localized and can have a second row
 * and a head image. On the right are tail text, additional tail text and a tail image. ItemStyle
 * selects the tail image: an arrow for Next, a radio or check glyph reflecting Checked, or none.
 * OnPaint renders into an off-screen bitmap. It paints the background (the theme's active colour
 * while pressed) and the border lines. Then it runs either a subscribed OnDrawItem handler or the
 * built-in OnDrawListHead followed by DrawListTail, and finally the selection outline. With
 * ItemStyle None, presses, clicks, taps, double taps and holds are not forwarded to base handlers.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using BRILERO.Windows.Drawing;
using BRILERO.Windows.Forms.Animation;
using BRILERO.Windows.Forms.Themes.Loaders;
using BRILERO.Windows.Forms.Themes;
using BRILERO.Windows.Forms.Strings;
using BRILERO.Windows.Forms.Images;
using BRILERO.Windows.Forms.Device;
using BRILERO.Windows.Forms.Designer;
using BRILERO.Windows.Designer;

using BRILERO.Windows;

namespace BRILERO.Windows.Forms
{
    public class ucListItem : ucBaseControl
    {
        public delegate void OnDrawItemHandler(ucListItem listItem, Graphics g);
        /// <summary>
        /// A subscribed handler replaces the head and tail drawing completely. It receives the
        /// off-screen bitmap's Graphics, which is disposed after the paint, and the selection
        /// outline is still drawn after it.
        /// </summary>
        public event OnDrawItemHandler OnDrawItem = null;

        /// <summary>
        /// The control only stores this object and clears the reference in Dispose.
        /// </summary>
        private object bindingObject = null;
        public object BindingObject
        {
            get { return bindingObject; }
            set { bindingObject = value; }
        }
        private bool ShouldSerializeBindingObject()
        {
            return BindingObject != null;
        }
        /// <summary>
        /// The constructor sets this to true, so new rows get a bottom line.
        /// </summary>
        private bool border = false;
        public bool Border
        {
            get { return border; }
            set { border = value; }
        }
        private bool ShouldSerializeBorder()
        {
            return !border;
        }
        /// <summary>
        /// Used as the pen width and to place the lines (BorderWidth + 1) / 2 pixels inside the
        /// edge. For example, width 3 puts the bottom line at Height - 2.
        /// </summary>
        private int borderWidth = 1;
        public int BorderWidth
        {
            get { return borderWidth; }
            set { borderWidth = value; }
        }
        private bool ShouldSerializeBorderWidth()
        {
            return BorderWidth != 1;
        }
        /// <summary>
        /// The constructor replaces this field default with the theme's LightLineClr.
        /// </summary>
        private Color borderColor = Resources.ThemesManager.Theme.LineClr;
        public Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; }
        }
        private bool ShouldSerializeBorderColor()
        {
            return borderColor != Resources.ThemesManager.Theme.LineClr;
        }
        /// <summary>
        /// When this equals the theme's ListTailForeClr, the shared textBrush is used. Any other
        /// colour is drawn with a new SolidBrush of that colour.
        /// </summary>
        private Color tailTextColor = Resources.ThemesManager.Theme.ListTailForeClr;
        public Color TailTextColor
        {
            get { return tailTextColor; }
            set { tailTextColor = value; }
        }
        private bool ShouldSerializeTailTextColor()
        {
            return tailTextColor != Resources.ThemesManager.Theme.ListTailForeClr;
        }
        /// <summary>
        /// When this equals the theme's InfoTextClr, DrawListTail draws with the shared textBrush,
        /// which the constructor fills with ListTailForeClr. Any other colour gets its own brush.
        /// </summary>
        private Color tailAdditionalTextColor = Resources.ThemesManager.Theme.InfoTextClr;
        public Color TailAdditionalTextColor
        {
            get { return tailAdditionalTextColor; }
            set { tailAdditionalTextColor = value; }
        }
        private bool ShouldSerializeTailAdditionalTextColor()
        {
            return tailAdditionalTextColor != Resources.ThemesManager.Theme.InfoTextClr;
        }

        /// <summary>
        /// Adds a line at the top edge. It is drawn only when Border is also true.
        /// </summary>
        private bool topBorder = false;
        public bool TopBorder
        {
            get { return topBorder; }
            set { topBorder = value; }
        }
        private bool ShouldSerializeTopBorder()
        {
            return topBorder;
        }

        private ListItemStyle _ItemSytle = ListItemStyle.None;
        public ListItemStyle ItemStyle
        {
            get { return _ItemSytle; }
            // A style change picks the tail image. Radio and Check read the current Checked value,
            // and any other style clears the image, so a custom TailImage is replaced. The refresh
            // is skipped while the row is hidden.
            set
            {
                if (_ItemSytle != value)
                {
                    _ItemSytle = value;

                    switch (_ItemSytle)
                    {
                    case ListItemStyle.Next:
                        _tailImage = Resources.ImagesManager.General.DetailArrow;
                        break;
                    case ListItemStyle.Radio:
                        _tailImage = _checked ? Resources.ImagesManager.Control.Radio_Checked : Resources.ImagesManager.Control.Radio_UnChecked;
                        break;
                    case ListItemStyle.Check:
                        _tailImage = _checked ? Resources.ImagesManager.Control.List_Checked : Resources.ImagesManager.Control.List_UnChecked;
                        break;
                    default:
                        _tailImage = null;
                        break;
                    }
                    if (Visible)
                        Refresh();
                }
            }
        }
        /// <summary>
        /// Next is the style the constructor sets, so only other styles are written by the
        /// designer.
        /// </summary>
        private bool ShouldSerializeItemStyle()
        {
            return _ItemSytle != ListItemStyle.Next;
        }

        private bool ShouldSerializeFont()
        {
            // Compared against the constructor's head font: Lucida Sans Unicode, 16 pt, bold.
            return Font.Name.Equals("Lucida Sans Unicode") == false || Font.Size != 16 || Font.Style != FontStyle.Bold;
        }

        /// <summary>
        /// Starting font for both tail strings. DrawListTail may shrink temporary copies of it, but
        /// never this instance.
        /// </summary>
        private Font textFont = new Font("Lucida Sans Unicode", 14, FontStyle.Bold);
        public Font TextFont
        {
            get { return textFont; }
            set
            {
                // In design mode assignments are ignored. Outside it, the replaced font is
                // disposed unless the theme's StaticFontList holds it.
                if (IsDesignMode == false)
                {
                    if (object.ReferenceEquals(textFont, value) == false)
                    {
                        Font old = textFont;

                        textFont = value;

                        if (old != null)
                        {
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
        private bool ShouldSerializeTextFont()
        {
            return textFont.Name.Equals("Lucida Sans Unicode") == false || textFont.Size != 14 || textFont.Style != FontStyle.Bold;
        }

        /// <summary>
        /// Drawn only while HeadImageVisible is true. The setter does not repaint.
        /// </summary>
        private Image headImage = null;
        public Image HeadImage
        {
            get { return headImage; }
            set { headImage = value; }
        }
        private bool ShouldSerializeHeadImage()
        {
            return HeadImage != null;
        }

        /// <summary>
        /// When true, the head text starts to the right of the image, or 64 pixels in when there is
        /// no image, and runs to the right edge whatever TailText holds.
        /// </summary>
        private bool headImageVisible = false;
        public bool HeadImageVisible
        {
            get { return headImageVisible; }
            set { headImageVisible = value; }
        }
        private bool ShouldSerializeHeadImageVisible()
        {
            return HeadImageVisible;
        }
        /// <summary>
        /// Applies only when HeadSecondRowText is empty. With a second row, the head text is always
        /// centred in the upper half.
        /// </summary>
        private VerticalAlignment headTextAlign = VerticalAlignment.Middle;
        public VerticalAlignment HeadTextAlign
        {
            get { return headTextAlign; }
            set { headTextAlign = value; }
        }
        private bool ShouldSerializeHeadTextAlign()
        {
            return false;
        }
        private string headText = null;
        public string HeadText
        {
            get
            {
                // A non-empty localized string for LocalizableHeadTextKeyword takes precedence.
                // The stored text is returned only when there is no keyword or the lookup gives
                // nothing, so assigning HeadText can appear to have no effect while a keyword is
                // set.
                if (string.IsNullOrEmpty(LocalizableHeadTextKeyword) == false)
                {
                    string text = Resources.StringsManager.GetString(LocalizableHeadTextKeyword);
                    if (string.IsNullOrEmpty(text) == false)
                        return text;
                }
                return headText;
            }
            set
            {
                headText = value;
                Refresh();
            }
        }
        private bool ShouldSerializeHeadText()
        {
            // Goes through the getter, so a localized string alone is enough to serialize.
            return string.IsNullOrEmpty(HeadText) == false;
        }
        private string localizableHeadTextKeyword = string.Empty;
        public string LocalizableHeadTextKeyword
        {
            get { return localizableHeadTextKeyword; }
            set
            {
                localizableHeadTextKeyword = value;
                // Repaints only when the row sits in a top-level control that is visible, which
                // avoids painting during setup.
                if (TopLevelControl != null && TopLevelControl.Visible)
                {
                    Refresh();
                }
            }
        }
        private bool ShouldSerializeLocalizableTextKeyword()
        {
            return string.IsNullOrEmpty(LocalizableHeadTextKeyword) == false;
        }

        /// <summary>
        /// When set, the head text moves to the upper half and this string is drawn in the lower
        /// half with Font and textBrush, without shrinking.
        /// </summary>
        private string headSecondRowText = null;
        public string HeadSecondRowText
        {
            get { return headSecondRowText; }
            set
            {
                headSecondRowText = value;
                Refresh();
            }
        }
        private bool ShouldSerializeHeadSecondRowText()
        {
            return !string.IsNullOrEmpty(headSecondRowText);
        }

        private string tailText = string.Empty;
        public string TailText
        {
            get { return tailText; }
            set
            {
                // Refresh runs only on a real change, so repeated assignments of the same text do
                // not repaint.
                if (tailText != value)
                {
                    tailText = value;
                    Refresh();
                }
            }
        }

        private bool ShouldSerializeTailText()
        {
            return string.IsNullOrEmpty(tailText) == false;
        }

        private string tailAdditionalText = string.Empty;
        public string TailAdditionalText
        {
            get { return tailAdditionalText; }
            set
            {
                if (tailAdditionalText != value)
                {
                    tailAdditionalText = value;
                    Refresh();
                }
            }
        }

        private bool ShouldSerializeTailAdditionalText()
        {
            return string.IsNullOrEmpty(tailAdditionalText) == false;
        }

        /// <summary>
        /// The setter neither repaints nor keeps the value across an ItemStyle change, or a Checked
        /// change under the Radio or Check style, because both overwrite this field.
        /// </summary>
        protected Image _tailImage = null;
        public Image TailImage
        {
            get { return _tailImage; }
            set
            {
                _tailImage = value;
            }
        }
        private bool ShouldSerializeTailImage()
        {
            return false;
        }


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

        private bool active = false;
        /// <summary>
        /// Pressed state. OnPaint clears with the theme's ButtonActivedBackClr while it is true.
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
        private bool ShouldSerializeActive()
        {
            return active == true;
        }



        private bool _checked = false;
        public bool Checked
        {
            get { return _checked; }
            set
            {
                // Only the Radio and Check styles swap the glyph and repaint. For other styles the
                // value is only stored, and a later switch to Radio or Check picks the matching
                // glyph.
                if (_checked != value)
                {
                    _checked = value;
                    if (ItemStyle == ListItemStyle.Radio)
                    {
                        _tailImage = _checked ? Resources.ImagesManager.Control.Radio_Checked : Resources.ImagesManager.Control.Radio_UnChecked;
                        Refresh();
                    }
                    else if (ItemStyle == ListItemStyle.Check)
                    {
                        _tailImage = _checked ? Resources.ImagesManager.Control.List_Checked : Resources.ImagesManager.Control.List_UnChecked;
                        Refresh();
                    }
                }
            }
        }
        private bool ShouldSerializeChecked()
        {
            return _checked == true;
        }

        private Color backColor = Color.Empty;
        /// <summary>
        /// The value is kept in this field only, and the setter does not repaint. It is Color.Empty
        /// until the constructor assigns the theme's ListBackClr.
        /// </summary>
        public override Color BackColor
        {
            get { return backColor; }
            set { backColor = value; }
        }
        private bool ShouldSerializeBackColor()
        {
            return BackColor != Resources.ThemesManager.Theme.ListBackClr;
        }

        private bool ShouldSerializeForeColor()
        {
            return ForeColor != Resources.ThemesManager.Theme.ListHeadForeClr;
        }

        /// <summary>
        /// Created in the constructor with ListTailForeClr. It is shared by the second head row and
        /// by tail strings drawn in their default colours, and disposed in Dispose.
        /// </summary>
        protected Brush textBrush = null;
        protected override void Dispose(bool disposing)
        {
            // Drops references and string values, disposes the brush and any owned font, and
            // swallows exceptions so that base.Dispose always runs.
            try
            {
                if (disposing)
                {
                    bindingObject = null;

                    headImage = null;
                    _tailImage = null;

                    headText = string.Empty;
                    tailText = string.Empty;
                    localizableHeadTextKeyword = string.Empty;
                    tailAdditionalText = string.Empty;

                    if (textBrush != null)
                    {
                        textBrush.Dispose();
                        textBrush = null;
                    }
                    if (IsDesignMode == false && textFont != null)
                    {
                        if (Resources.ThemesManager.Theme.StaticFontList.Contains(textFont) == false)
                        {
                            textFont.Dispose();
                            textFont = null;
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

        public ucListItem()
        {
            // Layout is suspended while the properties are set and resumed without forcing a
            // layout pass.
            SuspendLayout();

            Font = new Font("Lucida Sans Unicode", 16, FontStyle.Bold);
            Border = true;
            BackColor = Resources.ThemesManager.Theme.ListBackClr;
            BorderColor = Resources.ThemesManager.Theme.LightLineClr;
            BorderWidth = 1;
            ForeColor = Resources.ThemesManager.Theme.ListHeadForeClr;
            textBrush = new SolidBrush(Resources.ThemesManager.Theme.ListTailForeClr);

            // The field starts at None, so this assignment passes the change check and loads the
            // DetailArrow tail image.
            ItemStyle = ListItemStyle.Next;

            ResumeLayout(false);
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Presses on a disabled, locked or None-style row neither highlight it nor reach base
            // handlers.
            if (Enabled && !Locked && ItemStyle != ListItemStyle.None)
            {
                Active = true;
                base.OnMouseDown(e);
            }
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (Enabled && !Locked && ItemStyle != ListItemStyle.None)
            {
                Active = false;
                base.OnMouseUp(e);
            }
        }
        protected override void OnClick(EventArgs e)
        {
            if (!Locked && ItemStyle != ListItemStyle.None)
            {
                base.OnClick(e);
            }
        }
        protected override void OnDoubleClick(EventArgs e)
        {
            // A double click is handled as one more click, so the same Locked and None checks
            // apply to it.
            OnClick(e);
        }

        protected override void OnTap(GestureEventArgs e)
        {
            if (!Locked && ItemStyle != ListItemStyle.None)
            {
                // Plays the touch sound and clears Active before forwarding the tap.
                Utils.TouchingSound();
                Active = false;
                base.OnTap(e);

            }
        }

        protected override void OnDoubleTap(EventArgs e)
        {
            if (!Locked && ItemStyle != ListItemStyle.None)
            {
                Utils.TouchingSound();
                base.OnDoubleTap(e);
            }
        }

        /// <summary>
        /// Plays the touch sound and forwards the hold without changing Active.
        /// </summary>
        protected override void OnHold(EventArgs e)
        {
            if (!Locked && ItemStyle != ListItemStyle.None)
            {
                Utils.TouchingSound();
                base.OnHold(e);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Bitmap bufferImage = new Bitmap(Width, Height);
            Graphics gImage = Graphics.FromImage(bufferImage);

            // Clearing with a solid colour fills every pixel, which is why OnPaintBackground can
            // stay empty.
            gImage.Clear(Active ? Resources.ThemesManager.Theme.ButtonActivedBackClr : BackColor);

            if (Border)
            {
                Pen pen = new Pen(BorderColor, (float)BorderWidth);
                // Both lines sit (BorderWidth + 1) / 2 pixels inside the top and bottom edges.
                if (TopBorder)
                    gImage.DrawLine(pen, 0, (BorderWidth + 1) / 2, Width, (BorderWidth + 1) / 2);
                gImage.DrawLine(pen, 0, Height - (BorderWidth + 1) / 2, Width, Height - (BorderWidth + 1) / 2);
                pen.Dispose();
            }

            if (OnDrawItem != null)
            {
                // The custom handler runs instead of the built-in head and tail drawing, never in
                // addition to it.
                OnDrawItem(this, gImage);
            }
            else
            {
                OnDrawListHead(gImage);
                DrawListTail(gImage);
            }

            if (Selected)
            {
                // The outline is the theme's LabelBoxSelectedBorderClr, inset by 1 pixel, 2 pixels
                // wide, with 24 by 24 corners.
                GraphicsHelper.DrawHollowRoundRectangle(gImage, System.Drawing.Drawing2D.DashStyle.Solid, 2,
                    Resources.ThemesManager.Theme.LabelBoxSelectedBorderClr,
                    new Rectangle(ClientRectangle.X + 1, ClientRectangle.Y + 1, 
                    ClientRectangle.Width - 2, ClientRectangle.Height - 2), 24, 24);
             }

            // The Graphics is disposed before its bitmap. The bitmap is used only after drawing is
            // finished.
            e.Graphics.DrawImage(bufferImage, 0, 0);
            gImage.Dispose();
            bufferImage.Dispose();
        }

        /// <summary>
        /// Computes the head text rectangle and draws into g. Example: HeadImageVisible with a
        /// 32-wide image puts the image at x 4 and the text at x 46, with width Width - 46. Without
        /// a visible image the text starts at x 8.
        /// </summary>
        public void OnDrawListHead(Graphics g)
        {
            int xOffset = 4;
            int yOffset = 0;
            int textWidth = 0;

            Rectangle imageRectangle = Rectangle.Empty;

            if (HeadImageVisible)
            {
                if (HeadImage != null)
                {
                    imageRectangle = new Rectangle(xOffset, (Height - HeadImage.Height) / 2, HeadImage.Width, HeadImage.Height);
                    GraphicsHelper.DrawImageWithDefaultColorKey(g, HeadImage, imageRectangle, new Rectangle(0, 0, HeadImage.Width, HeadImage.Height));
                    xOffset += HeadImage.Width + 10;
                }
                else
                    xOffset += 60;
                textWidth = (Width - xOffset);
            }
            else
            {
                xOffset = 8;
                // The head gets nearly the full width when there is no tail text, otherwise half.
                // For example, a 480-wide row gives 460 or 240.
                textWidth = string.IsNullOrEmpty(TailText) ? Width - 20 : Width / 2;
            }

            string text = HeadText;
            SizeF sizef = SizeF.Empty;

            int textHeight = 0;
            bool isStringEmpty = string.IsNullOrEmpty(text);

            // A single space is measured when there is no text, so yOffset and the second row
            // still get a line height.
            if (isStringEmpty)
                textHeight = (int)g.MeasureString(" ", Font).Height;
            else
            {
                sizef = g.MeasureString(text, Font);
                textHeight = (int)sizef.Height;
            }

            // Centres the first line in the upper half. For example, Height 80 and textHeight 26
            // give (40 - 26) / 2 = 7.
            if (!string.IsNullOrEmpty(HeadSecondRowText))
                yOffset = ((Height / 2) - textHeight) / 2;
            else
            {
                // Top is 4 pixels from the top, Middle is centred, and any other value is 4 pixels
                // above the bottom.
                if (HeadTextAlign == VerticalAlignment.Top)
                    yOffset = 4;
                else if (HeadTextAlign == VerticalAlignment.Middle)
                    yOffset = (Height - textHeight) / 2;
                else
                    yOffset = Height - textHeight - 4;
            }

            Rectangle r = new Rectangle(xOffset, yOffset, textWidth, textHeight);

            if (!string.IsNullOrEmpty(text))
            {
                bool isNewFont = false;
                Font f = Font;
                // Shrinks by 1 point at a time while the text is wider than 95% of r, stopping
                // once the size is below 10 pt. For example, with r.Width 200 the limit is 190.
                if (AutoAdjustmentFont)
                {
                    while (sizef.Width > r.Width * 0.95f || sizef.Height > textHeight)
                    {
                        if (f.Size < 10)
                        {
                            break;
                        }
                        Font oldFont = f;
                        f = new Font(f.Name, f.Size - 1, f.Style);

                        // Only fonts created in this loop are disposed. The control's own Font is
                        // never disposed here.
                        if (isNewFont)
                        {
                            oldFont.Dispose();
                            oldFont = null;
                        }

                        isNewFont = true;

                        sizef = g.MeasureString(text, f);
                    }
                }

                StringFormat sRight = new StringFormat();
                // Near alignment keeps the head text left-aligned within r.
                sRight.Alignment = StringAlignment.Near;


                SolidBrush b = new SolidBrush(ForeColor);

                g.DrawString(text, f, b, r, sRight);

                b.Dispose();

                if (isNewFont)
                {
                    f.Dispose();
                    f = null;
                }
            }

            if (!string.IsNullOrEmpty(HeadSecondRowText))
            {
                // The second row starts half the height below the first row's y. For example, y 7
                // becomes 47 at Height 80.
                yOffset += Height / 2;
                g.DrawString(HeadSecondRowText, Font, textBrush, xOffset, yOffset);
            }
        }
        /// <summary>
        /// Draws the tail image centred vertically at the right edge with a 1-pixel margin. The
        /// tail strings then go between halfWidth and 7 pixels left of the image, or 10 pixels from
        /// the edge without an image. Example: width 480 with a 24-wide image gives the image at x
        /// 455 and a text area from 240 to 448.
        /// </summary>
        protected void DrawListTail(Graphics gImage)
        {
            bool hasTailText = !string.IsNullOrEmpty(TailText);
            bool hasTailAdditionalText = !string.IsNullOrEmpty(TailAdditionalText);

            int halfWidth = Width / 2;
            int imgWidth = 0;

            Rectangle r;
            if (_tailImage != null)
            {
                imgWidth = Width - 1 - _tailImage.Width;
                r = new Rectangle(imgWidth, (Height - _tailImage.Height) / 2, _tailImage.Width, _tailImage.Height);
                GraphicsHelper.DrawImageWithDefaultColorKey(gImage, _tailImage, r, new Rectangle(0, 0, _tailImage.Width, _tailImage.Height));
                imgWidth = imgWidth - 7;
            }
            else
                imgWidth = Width - 10;

            // The image above is still drawn when both strings are empty.
            if (!hasTailText && !hasTailAdditionalText)
                return;

            Rectangle tailRect = Rectangle.Empty;
            Rectangle addRect = Rectangle.Empty;

            // A single string gets the full height of the right half. When both are present, the
            // additional text takes the upper half starting at y 4 and the tail text takes the
            // lower half, ending 4 pixels above the bottom.
            if (!hasTailAdditionalText)
                tailRect = new Rectangle(halfWidth, 0, imgWidth - halfWidth, Height);
            else if (!hasTailText)
                addRect = new Rectangle(halfWidth, 0, imgWidth - halfWidth, Height);
            else
            {
                addRect = new Rectangle(halfWidth, 4, imgWidth - halfWidth, Height / 2);
                tailRect = new Rectangle(halfWidth, Height / 2, imgWidth - halfWidth, (Height / 2) - 4);
            }

            StringFormat rightString = new StringFormat();
            rightString.Alignment = StringAlignment.Far;
            rightString.LineAlignment = StringAlignment.Center;

            if (hasTailText)
            {
                Font f = TextFont;
                bool isNewFont = false;
                SizeF sizef = gImage.MeasureString(TailText, f);
                if (AutoAdjustmentFont)
                {
                    // Shrinks 1 point at a time until the text fits within 95% of the width. Below
                    // 9 pt it stops shrinking and widens the rectangle to start at x 4 instead.
                    while (sizef.Width > tailRect.Width * 0.95f)
                    {
                        if (f.Size < 9)
                        {
                            tailRect.X = 4;
                            tailRect.Width = imgWidth - tailRect.X;
                            break;
                        }
                        Font oldFont = f;
                        f = new Font(f.Name, f.Size - 1, f.Style);

                        if (isNewFont)
                        {
                            oldFont.Dispose();
                            oldFont = null;
                        }

                        isNewFont = true;

                        sizef = gImage.MeasureString(TailText, f);
                    }
                }

                // The shared textBrush is reused for the default colour. Any other colour gets a
                // new SolidBrush.
                if (TailTextColor == Resources.ThemesManager.Theme.ListTailForeClr)
                    gImage.DrawString(TailText , f, textBrush, tailRect, rightString);
                else
                    gImage.DrawString(TailText , f,new SolidBrush( TailTextColor), tailRect, rightString);

                if (isNewFont)
                {
                    f.Dispose();
                    f = null;
                }
            }
            if (hasTailAdditionalText)
            {
                Font f = TextFont;
                bool isNewFont = false;
                SizeF sizef = gImage.MeasureString(TailAdditionalText, f);
                if (AutoAdjustmentFont)
                {
                    // Same rule as the tail text, applied to the additional text's rectangle.
                    while (sizef.Width > addRect.Width * 0.95f)
                    {
                        if (f.Size < 9)
                        {
                            addRect.X = 4;
                            addRect.Width = imgWidth - addRect.Left;
                            break;
                        }
                        Font oldFont = f;
                        f = new Font(f.Name, f.Size - 1, f.Style);

                        if (isNewFont)
                        {
                            oldFont.Dispose();
                            oldFont = null;
                        }

                        isNewFont = true;

                        sizef = gImage.MeasureString(TailAdditionalText, f);
                    }
                }

                if (TailAdditionalTextColor == Resources.ThemesManager.Theme.InfoTextClr)
                    gImage.DrawString(TailAdditionalText, f, textBrush, addRect, rightString);
                else
                    gImage.DrawString(TailAdditionalText , f , new SolidBrush(TailAdditionalTextColor), addRect, rightString);
                
                if (isNewFont)
                {
                    f.Dispose();
                    f = null;
                }
            }
        }
        /// <summary>
        /// Left empty because OnPaint clears the whole bitmap with the back colour.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            //Let Handled
        }
    }
}
