/*
 * Provides a rounded info tile that shows a header text or header image, a unit text, and a value
 * drawn as text or as an image, in a Big (354×137) or Small (172×135) layout. Most property
 * setters call Refresh, which runs OnPaint. ValueText instead calls DrawValueText(), which
 * repaints only the value rectangle straight onto the control through CreateGraphics. OnPaint
 * composes the whole face in an offscreen bitmap and draws the value through
 * DrawValueText(Graphics). Both overloads use the same rules to choose rectangle, font and color.
 * Mouse and gesture handlers toggle Active, which changes the fill color, and Locked blocks input
 * and turns the face grey.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using BRILERO.Windows.Forms;

namespace BRILERO.UI.Components
{
    public class ucRuningInfoButton : ucBaseControl
    {
        #region 常量
        private static readonly Font Big_Header_Font = new Font("Lucida Sans Unicode", 18F, FontStyle.Bold);
        private static readonly Font Small_Header_Font = new Font("Lucida Sans Unicode", 16F, FontStyle.Bold);

        private static readonly Font Big_Unit_Font = new Font("Arial", 16F, FontStyle.Regular);
        private static readonly Font Small_Unit_Font = new Font("Arial", 20F, FontStyle.Regular);

        private static readonly Font Big_Value_Font = new Font("Arial", 50F, FontStyle.Regular);
        private static readonly Font Small_Value_Font = new Font("Arial", 20F, FontStyle.Regular);

        /// <summary>
        /// Static readonly theme colors are read once, when the type is initialized, so they do not
        /// follow a later theme change.
        /// </summary>
        private static readonly Color Header_Color = Resources.ThemesManager.Theme.LabelBoxValueTextForeClr;
        private static readonly Color Big_Value_Color = Color.FromArgb(255, 255, 255);
        /// <summary>
        /// Both the Big and Small layouts use this color for the value text when the tile is locked
        /// or disabled.
        /// </summary>
        private static readonly Color Small_Value_Color = Color.FromArgb(155, 155, 155);
        private static readonly Color Bottom_Line_Color = Resources.ThemesManager.Theme.WorkspaceBackClr;
        private static readonly Color SelectedBorderColor = Resources.ThemesManager.Theme.LabelBoxSelectedBorderClr;

        /// <summary>
        /// The Style setter applies these sizes, and the constructor applies Small_Size to match
        /// the default Small style.
        /// </summary>
        private static readonly Size Big_Size = new Size(354, 137);
        private static readonly Size Small_Size = new Size(172, 135);

        private static readonly Rectangle Big_Value_Rect = new Rectangle(5, 35, 299, 80);
        private static readonly Rectangle Big_Image_Rect = new Rectangle(0, 35, 354, 80);

        /// <summary>
        /// DrawValueText picks one of these for Small tiles without an image. It uses
        /// WithHeaderText when a header exists, WithoutHeaderText when only a unit exists, and
        /// WithoutUnitText when neither exists.
        /// </summary>
        private static readonly Rectangle Small_Value_WithHeaderText_Rect = new Rectangle(5, 65, 130, 45);
        private static readonly Rectangle Small_Value_WithoutHeaderText_Rect = new Rectangle(80, 38, 125, 39);
        private static readonly Rectangle Small_Value_WithoutUnitText_Rect = new Rectangle(80, 20, 125, 40);
        private static readonly Rectangle Small_Image_Rect = new Rectangle(0, 0, 80, 80);

        private const int _HeadPadding = 12;
        private const int _Image_Text_Gap = 3;
        /// <summary>
        /// Header text starts at x = 64. Its box is Width - 64 - 30 wide: 78 pixels on a 172-wide
        /// Small tile.
        /// </summary>
        private const int _HeadTextPadding = 64;

        #endregion

        #region 字段
        /// <summary>
        /// Value text uses this color only while the tile is enabled and not locked.
        /// </summary>
        private Color valueColor = Big_Value_Color;
        /// <summary>
        /// This follows the WinForms designer convention of ShouldSerialize methods: returning
        /// false stops the designer from writing ForeColor into generated code.
        /// </summary>
        private bool ShouldSerializeForeColor()
        {
            return false;
        }

        /// <summary>
        /// The setter does not repaint, so a new color appears on the next paint or value update.
        /// </summary>
        public Color ValueColor
        {
            get { return valueColor; }
            set { valueColor = value; }
        }

        private Color unitColor = Header_Color;

        public Color UnitColor
        {
            get { return unitColor; }
            set { unitColor = value; }
        }

        /// <summary>
        /// When true, OnPaint draws the header image through DrawImageWithDefaultColorKey;
        /// otherwise it uses a plain centered DrawImage.
        /// </summary>
        private Boolean isDefaultColorKey = false;
        public bool IsDefaultColorKey
        {
            get { return isDefaultColorKey; }
            set { isDefaultColorKey = value; }
        }

        
        private RuningInfoButtonStyle _Style=RuningInfoButtonStyle.Small;

        /// <summary>
        /// Size and repaint only change when the value differs. A style other than Big or Small
        /// keeps the current size but still refreshes.
        /// </summary>
        public RuningInfoButtonStyle Style
        {
            get { return _Style; }
            set 
            {
                if (_Style != value)
                {
                    _Style = value;
                    switch (_Style)
                    {
                        case RuningInfoButtonStyle.Big:
                            this.Size = Big_Size;
                            break;
                        case RuningInfoButtonStyle.Small:
                            this.Size = Small_Size;
                            break;
                    }
                    Refresh();
                }
            }
        }
        private bool ShouldSerializeStyle() 
        {
            // The designer persists Style only when it differs from the Small default.
            return _Style != RuningInfoButtonStyle.Small;
        }


        /// <summary>
        /// Fill color of the body while the control is disabled, whatever the value of Active.
        /// </summary>
        private Color _BoxBackColor = Resources.ThemesManager.Theme.ucControlCenterBackClr;
        public Color BoxBackColor
        {
            get { return _BoxBackColor; }
            set 
            {
                _BoxBackColor = value;
                Refresh();
            }
        }
        private bool ShouldSerializeBoxBackColor() 
        {
            return false;
        }

        private String headerText = string.Empty;
        /// <summary>
        /// The setter refreshes even when the text is unchanged. Null is accepted, because every
        /// reader checks it with IsNullOrEmpty.
        /// </summary>
        public String HeaderText
        {
            get { return headerText; }
            set 
            {
                headerText = value;
                Refresh();
            }
        }
        private bool ShouldSerializeHeaderText() 
        {
            return false;
        }

        private String unitText = string.Empty;
        public String UnitText
        {
            get { return unitText; }
            set 
            {
                unitText = value;
                Refresh();
            }
        }
        private bool ShouldSerializeUnitText() 
        {
            return false;
        }

        private String valueText = string.Empty;
        /// <summary>
        /// Setting the value repaints only the value rectangle straight onto the screen, without
        /// invalidating the control. The next full OnPaint draws the value again through the
        /// Graphics overload.
        /// </summary>
        public String ValueText
        {
            get { return valueText; }
            set 
            {
                valueText = value;
                DrawValueText();
            }
        }
        private bool ShouldSerializeValueText() 
        {
            return false;
        }

        private Image _Image = null;
        /// <summary>
        /// A non-null image replaces the value text and selects the image rectangles in both
        /// DrawValueText overloads.
        /// </summary>
        public Image Image
        {
            get { return _Image; }
            set 
            {
                if (_Image != value)
                {
                    _Image = value;
                    Refresh();
                }
            }
        }
        private bool ShouldSerializeImage() 
        {
            return false;
        }

        private Boolean active = false;
        /// <summary>
        /// Active selects the pressed fill color. The mouse, tap and hold handlers set it.
        /// </summary>
        public Boolean Active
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
            // The designer persists Active only while it is false.
            return !active;
        }

        private Boolean autoAdjustmentFont = true;
        public Boolean AutoAdjustmentFont
        {
            get { return autoAdjustmentFont; }
            set { autoAdjustmentFont = value; }
        }
        private bool ShouldSerializeAutoAdjustmentFont() 
        {
            return !autoAdjustmentFont;
        }

        private Boolean isEllipsis = false;
        /// <summary>
        /// 是否显示省略号
        /// </summary>
        public Boolean IsEllipsis
        {
            get { return isEllipsis; }
            set { isEllipsis = value; }
        }
        private bool ShouldSerializeIsEllipsis() 
        {
            return isEllipsis;
        }

        /// <summary>
        /// When false, OnPaint squares off the top corners by filling a strip one corner diameter
        /// high.
        /// </summary>
        private Boolean _IsUpRound = true;
        public Boolean IsUpRound
        {
            get { return _IsUpRound; }
            set 
            {
                if (_IsUpRound != value)
                {
                    _IsUpRound = value;
                    Refresh();
                }
            }
        }
        private bool ShouldSerializeIsUpRound() 
        {
            return !_IsUpRound;
        }

        private Boolean _IsDownRound = true;
        public Boolean IsDownRound
        {
            get { return _IsDownRound; }
            set 
            {
                if (_IsDownRound != value)
                {
                    _IsDownRound = value;
                    Refresh();
                }
            }
        }
        private bool ShouldSerializeIsDownRound() 
        {
            return !_IsDownRound;
        }

        private Boolean _BottomBorder = false;
        /// <summary>
        /// When true, OnPaint draws a one-pixel line two pixels above the bottom edge.
        /// </summary>
        public Boolean BottomBorder
        {
            get { return _BottomBorder; }
            set 
            {
                if (_BottomBorder != value)
                {
                    _BottomBorder = value;
                    Refresh();
                }
            }
        }
        private bool ShouldSerializeBottomBorder() {
            return _BottomBorder;
        }

        private Image _HeaderImage = null;
        /// <summary>
        /// The setter refreshes on every assignment. OnPaint centers the image vertically at x =
        /// 12.
        /// </summary>
        public Image HeaderImage
        {
            get { return _HeaderImage; }
            set 
            {
                _HeaderImage = value;
                Refresh();
            }
        }
        private bool ShouldSerializeHeaderImage() 
        {
            return false;
        }
        #endregion 

        #region 构造函数
        /// <summary>
        /// Applying Small_Size here matches the default _Style. The Style setter skips unchanged
        /// values, so it would not resize on its own.
        /// </summary>
        public ucRuningInfoButton()
        {
            BackColor = Resources.ThemesManager.Theme.ucControlCenterBackClr;
            this.Size = Small_Size;
        }
        #endregion 

        #region Event
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // When the tile is disabled or locked, base.OnMouseDown is skipped, so the MouseDown
            // event is not raised and the pressed look does not change.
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
            // Only Locked suppresses Click here. Enabled is not checked in this method.
            if (!Locked)
            {
                base.OnClick(e);
            }
        }

        protected override void OnTap(GestureEventArgs e)
        {
            if (!Locked)
            {
                // Sound and forwarding happen only when TappedEvent has subscribers. The pressed
                // look is cleared either way, and the second assignment costs no repaint because
                // the setter ignores an unchanged value.
                if (TappedEvent != null)
                {
                    BRILERO.Windows.Utils.TouchingSound();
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
                BRILERO.Windows.Utils.TouchingSound();
                // Hold plays the touch sound and shows the pressed look before the base handler
                // runs.
                Active = true;
                base.OnHold(e);
            }
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            // A double click is turned into one Click, still subject to the Locked check.
            // base.OnDoubleClick is not called, so the DoubleClick event is not raised.
            OnClick(e);
        }

        /// <summary>
        /// Drawing goes into a bitmap the size of the control, and the result is copied to the
        /// screen in one step at the end.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(Width, Height);
            Graphics g = Graphics.FromImage(bitmap);
            Region region = new Region(ClientRectangle);
            g.Clip = region;

            Boolean big = Style == RuningInfoButtonStyle.Big;

            // Clearing with BackColor fills the corners left outside the rounded rectangle with
            // the control's background.
            g.Clear(BackColor);//画背景色（保证callout 的小尖尖能完全画出来）
            // Enabled and Active gives the activated color, enabled alone gives the running-info
            // color, and disabled always gives BoxBackColor.
            Color c;
            if (Enabled)
                c = Active ? Resources.ThemesManager.Theme.LabelBoxActivedBackColor : Resources.ThemesManager.Theme.ucRunningInfoBackClr;
            else
                c = BoxBackColor; //内容颜色

            // The body is filled with c inside an outline one pixel in from the edge, drawn in the
            // running-info color.
            SelreFen.OS.Native.RoundRect(g, DashStyle.Solid, 2,
                Resources.ThemesManager.Theme.ucRunningInfoBackClr, c,
                new Rectangle(1, 1, Width - 2, Height - 2),
                Resources.ThemesManager.Theme.Button_Round_Diameter, Resources.ThemesManager.Theme.Button_Round_Diameter);

            System.Drawing.SolidBrush brush;

            //上圆角？
            if (!IsUpRound)
            {
                // A strip one corner diameter high is filled with the body color to square the top
                // corners.
                brush = new System.Drawing.SolidBrush(c);
                g.FillRectangle(brush, new System.Drawing.Rectangle(0, 0, Width, Resources.ThemesManager.Theme.Button_Round_Diameter));
                brush.Dispose();
            }
            if (!IsDownRound)
            {
                brush = new System.Drawing.SolidBrush(c);
                g.FillRectangle(brush, new System.Drawing.Rectangle(0, Height - Resources.ThemesManager.Theme.Button_Round_Diameter, Width, Resources.ThemesManager.Theme.Button_Round_Diameter));
                brush.Dispose();
            }

            //画头
            Rectangle headerRect = new Rectangle(_HeadPadding, 2, Width - _HeadPadding, 30);

            //画图标
            if (HeaderImage != null)
            {
                // The header image is centered vertically. For example, a 40-pixel image on a
                // 135-pixel Small tile lands at y = 47.
                if(IsDefaultColorKey)
                    GraphicsHelper.DrawImageWithDefaultColorKey(g, HeaderImage, new Rectangle(_HeadPadding, (Height - HeaderImage.Height) / 2, HeaderImage.Width, HeaderImage.Height));
                else
                    GraphicsHelper.DrawImage(g, HeaderImage, new Rectangle(_HeadPadding, (Height - HeaderImage.Height) / 2, HeaderImage.Width, HeaderImage.Height), Alignment.Center);
            }

            //画下边线
            if (BottomBorder)
            {
                Pen pen = new Pen(Bottom_Line_Color, 1);
                g.DrawLine(pen, 0, Height - 2, Width, Height - 2);
                pen.Dispose();
            }

            // header 字体颜色
            Color tf_color;
            if (Locked || !Enabled)
                tf_color = Resources.ThemesManager.Theme.InfoTextClr;
            else
                tf_color = Header_Color;

            //画标题
            headerRect = new Rectangle(_HeadTextPadding, 2, Width - _HeadTextPadding - 30, 30);
            // With a header, the unit box moves below it to y = 35, height 25. Its width is 304 -
            // 64 = 240 for Big and 205 - 64 = 141 for Small.
            if (!string.IsNullOrEmpty(HeaderText))
            {
                GraphicsHelper.DrawString(g, HeaderText, big ? Big_Header_Font : Small_Header_Font,
                    tf_color, headerRect, Alignment.Left, true, true);

                if(big)
                    headerRect = new Rectangle(_HeadTextPadding, 35, Big_Value_Rect.Right - _HeadTextPadding, 25);
                else
                    headerRect = new Rectangle(_HeadTextPadding, 35, Small_Value_WithoutHeaderText_Rect.Right - _HeadTextPadding, 25);
            }
            else 
            {
                // Without a header, the unit box takes the top row at y = 2.
                if(big)
                    headerRect = new Rectangle(_HeadTextPadding, 2, Big_Value_Rect.Right - _HeadTextPadding, 30);//在隐藏标题时为默认坐标
                else
                    headerRect = new Rectangle(_HeadTextPadding, 2, Small_Value_WithoutHeaderText_Rect.Right - _HeadTextPadding, 30);//在隐藏标题时为默认坐标
            } 
            // Unit text is right-aligned, so it ends at the right edge of the matching value
            // rectangle.
            if (!string.IsNullOrEmpty(UnitText))
            {
                GraphicsHelper.DrawString(g, UnitText, big ? Big_Unit_Font : Small_Unit_Font,
                    tf_color, headerRect, Alignment.Right, true, true);

            }
            if (!string.IsNullOrEmpty(ValueText) || _Image != null)
            {
                DrawValueText(g);
            }

            // Greying runs after all content is drawn. The Selected frame is drawn on the grey
            // copy and keeps its color.
            if (Locked)
            { 
                Bitmap gray = BRILERO.Windows.Drawing.ImageConverter.ConvertToGrayWithoutDefaultKeyColor(bitmap);
                // The frame below is drawn on the grey copy, so the old bitmap and its graphics go.
                g.Dispose();
                bitmap.Dispose();
                bitmap = gray;
                g = Graphics.FromImage(bitmap);
            }

            if (Selected)
            {
                GraphicsHelper.DrawHollowRoundRectangle(g, DashStyle.Solid, 2, SelectedBorderColor,
                  new Rectangle(ClientRectangle.X + 1, ClientRectangle.Y + 1, ClientRectangle.Width - 2, ClientRectangle.Height - 2),
                  24, 24);
            }

            // The face is copied to the paint surface at the origin in one DrawImage.
            e.Graphics.DrawImage(bitmap, 0, 0);

            //释放bitmap及资源
            bitmap.Dispose();
            bitmap = null;

            g.Dispose();
            g = null;
            region.Dispose();
        }

        /// <summary>
        /// Repaints just the value area outside the paint cycle. It picks the rectangle, font and
        /// color as the overload below does. It then fills a bitmap of that rectangle's size with
        /// the current body color to erase the old value, draws the new value into it and copies it
        /// to the control through CreateGraphics.
        /// </summary>
        protected void DrawValueText()
        {
            Boolean big = Style == RuningInfoButtonStyle.Big;
            Rectangle rect;
            Color fontColor;
            Font font;
            if (big)
            {
                if (Image != null)
                {
                    rect = Big_Image_Rect;
                }
                else 
                    rect = Big_Value_Rect;

                font = Big_Value_Font;

                //设置前景色
                if (Locked || !Enabled)
                    fontColor = Small_Value_Color;
                else
                    fontColor = ValueColor;
            }
            else
            {
                if (Image != null)
                {
                    rect = Small_Image_Rect; 
                }
                else 
                {
                    // Example: a Small tile with no header and UnitText "%" gets (80, 38, 125,
                    // 39). With no unit either, it gets the higher box at y = 20.
                    if (string.IsNullOrEmpty(HeaderText))
                        if (string.IsNullOrEmpty(unitText))
                            rect = Small_Value_WithoutUnitText_Rect;
                        else
                            rect = Small_Value_WithoutHeaderText_Rect;
                    else
                        rect = Small_Value_WithHeaderText_Rect;
                }
                font = Small_Value_Font;

                //设置前景色
                if (Locked || !Enabled)
                    fontColor = Small_Value_Color;
                else
                    fontColor = ValueColor;
            }
            // The bitmap is local to the value rectangle, so content is drawn from (0, 0) and
            // placed at rect.X, rect.Y afterwards.
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(rect.Width, rect.Height);
            Graphics g = Graphics.FromImage(bitmap);

            Color c;
            if (Enabled)
                c = Active ? Resources.ThemesManager.Theme.LabelBoxActivedBackColor : Resources.ThemesManager.Theme.ucRunningInfoBackClr;
            else
                c = BoxBackColor; //内容颜色
            // Clearing with the same fill rule as OnPaint makes the patch blend with the body and
            // erases the previous value.
            g.Clear(c); //画背景色

            //画值
            if (Image != null)
            {
                // The image is centered inside the bitmap. A 48×48 image in the 80×80
                // Small_Image_Rect sits at (16, 16).
                GraphicsHelper.DrawImageWithDefaultColorKey(g, Image, new Rectangle((rect.Width - Image.Width) / 2, (rect.Height - Image.Height) / 2, Image.Width, Image.Height));
                // Only the image path is greyed when locked. Value text shows the locked state
                // through Small_Value_Color instead.
                if (Locked)
                    bitmap = BRILERO.Windows.Drawing.ImageConverter.ConvertToGrayWithoutDefaultKeyColor(bitmap);
            }
            else
            {
                if (!string.IsNullOrEmpty(ValueText))
                {
                    GraphicsHelper.DrawString(g, ValueText, font, fontColor,
                             new Rectangle(0, 0, rect.Width, rect.Height), Alignment.Right, true, false);
                }
            }

            // These pixels are not kept. Any later OnPaint redraws the whole face, value included.
            Graphics formGraphics = CreateGraphics();
            formGraphics.DrawImage(bitmap, rect.X, rect.Y);

            formGraphics.Dispose();
            bitmap.Dispose();
            g.Dispose();
        }

        /// <summary>
        /// Draws into a Graphics that covers the whole control, so positions are offset by rect.X
        /// and rect.Y. No background is cleared, because the caller has already filled the body.
        /// </summary>
        protected void DrawValueText(Graphics g)
        {
            Boolean big = Style == RuningInfoButtonStyle.Big;
            Rectangle rect;
            Color fontColor;
            Font font;
            if (big)
            {
                if (Image != null)
                {
                    rect = Big_Image_Rect;
                }
                else
                    rect = Big_Value_Rect;

                font = Big_Value_Font;

                //设置前景色
                if (Locked || !Enabled)
                    fontColor = Small_Value_Color;
                else
                    fontColor = ValueColor;
            }
            else
            {
                if (Image != null)
                {
                    rect = Small_Image_Rect;
                }
                else
                {
                    if (string.IsNullOrEmpty(HeaderText))
                        if (string.IsNullOrEmpty(unitText))
                            rect = Small_Value_WithoutUnitText_Rect;
                        else
                            rect = Small_Value_WithoutHeaderText_Rect;
                    else
                        rect = Small_Value_WithHeaderText_Rect;
                }
                font = Small_Value_Font;

                //设置前景色
                if (Locked || !Enabled)
                    fontColor = Small_Value_Color;
                else
                    fontColor = ValueColor;
            }
            //画值
            if (Image != null)
            {
                // The image is centered inside rect. A 64×64 image in Big_Image_Rect (0, 35, 354,
                // 80) lands at (145, 43).
                GraphicsHelper.DrawImageWithDefaultColorKey(g, Image, new Rectangle(rect.X + (rect.Width - Image.Width) / 2, rect.Y + (rect.Height - Image.Height) / 2, Image.Width, Image.Height));
            }
            else
            {
                if (!string.IsNullOrEmpty(ValueText))
                {
                    GraphicsHelper.DrawString(g, ValueText, font, fontColor,
                             new Rectangle(rect.X, rect.Y, rect.Width, rect.Height), Alignment.Right, true, false);
                }
            }
        }

        /// <summary>
        /// Left empty because OnPaint paints every pixel itself, starting with g.Clear(BackColor)
        /// in its bitmap.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
        #endregion
    }
}
