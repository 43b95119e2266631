/*
 * Provides a touch-oriented list row that shows a title on the left, the selected option's text to
 * its right and a tail arrow at the right edge; tapping it opens a popup list from which one
 * option is picked. OnPaint draws everything into an off-screen bitmap using theme colors. Option
 * texts come either from OptionsTexts directly or from localizable keywords resolved through
 * StringsManager, and both setters update OptionsCount, which bounds SelectedIndex and sets how
 * many rows the popup builds. The nested ListComboOptionsForm is created on a tap, places itself
 * below or above the control depending on screen room, writes the tapped index back into
 * SelectedIndex and raises the selection event. Its deactivation clears the drop-down state that
 * keeps the row painted in the active color.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

using BRILERO.Windows;
using BRILERO.Windows.Forms;
using BRILERO.Windows.Resources;
using SelreFen.OS;

namespace BRILERO.Windows.Forms
{
    /// <summary>
    /// Keeps the choice as an index into the option texts; the nested popup form reads the options
    /// from this control and writes the chosen index back into it.
    /// </summary>
    public class ucListComboItem : ucBaseControl
    {

        #region variable

        /// <summary>
        /// Backing delegate for OnOptionsSelectedChanged; only the popup's tap handler invokes it,
        /// so assigning SelectedIndex in code raises no event.
        /// </summary>
        private OnOptionsSelectedChangedHandler optionsSelectedChanged = null;

        /// <summary>
        /// Arrow drawn at the right edge by OnPaint when TailImageVisible is true.
        /// </summary>
        private Image _tailImage = ImagesManager.General.DetailArrow;
        private bool _TailImageVisible;
        private object bindingObject = null;
        /// <summary>
        /// True while the row is pressed or held; OnPaint then fills it with the theme's active
        /// button color.
        /// </summary>
        private bool active = false;
        /// <summary>
        /// Theme default only; the constructor overwrites it with the theme's line color.
        /// </summary>
        private Color borderColor = ThemesManager.Theme.ListComboItemBorderClr;

        /// <summary>
        /// Border flags read by OnPaint at run time; in design mode the top and bottom lines are
        /// drawn whatever these say.
        /// </summary>
        private bool topBorder = false;
        private bool _BottomBorder = true;
        private bool _LeftBorder = true;
        private bool _RightBorder = false;

        // Font 
        private Font textFont = new Font("Lucida Sans Unicode", 16f, FontStyle.Bold);
        //出项Title
        private string headText = null;
        //出项Title本地语言定义中的名字
        private string localHeadTextKeyword = string.Empty;
        //出项Title的对齐方式
        private Alignment headTextAlignment = Alignment.MiddleRight;
        //出项Title和Combox的缝隙
        private int headTextPaddingRight = 5;
        //出项Title的宽度
        private int headTextWidth = 170;
        private bool autoAdjustmentFont = true;
        /// <summary>
        /// Color of the selected option text while the control is enabled; when disabled the
        /// theme's list-combo fore color is used instead.
        /// </summary>
        private Color tailTextColor = ThemesManager.Theme.ListComboItemTailTextClor;

        // option info
        //选项列表
        private string[] _OptionTexts = null;
        //选项列表中本地语言定义的关键字
        private string[] _LocalizableOptionsTextKeywords = null;
        private Color optionTextBackColor = ThemesManager.Theme.ListComboItemOptionsBackColor;

        // Text alignment
        private Alignment alignment = Alignment.MiddleLeft;


        // image list
        private Image[] _OptionImages = null;
        /// <summary>
        /// Starts at 0, so the first option shows once options exist; the SelectedIndex setter
        /// keeps it within 0 to OptionsCount - 1.
        /// </summary>
        private int _SelectedIndex = 0;
        /// <summary>
        /// Row count for the popup and upper bound for SelectedIndex; changed only by the
        /// OptionsTexts and LocalizeableOptionsTextKeywords setters.
        /// </summary>
        private int _OptionsCount = 0;
        // element padding
        private bool isEllipsis = false;
        /// <summary>
        /// Gap in pixels between the end of the title column and the start of the option text area.
        /// </summary>
        private int _OptionsPaddingLeft = 15;

        // binding
        private bool _IsDropDowning = false;

        // 下拉列表
        private ListComboOptionsForm OptionsForm=null;

        #endregion

        #region public member

        #region Compose event

        /// <summary>
        /// Event accessors write to the private delegate that the nested popup form invokes
        /// directly.
        /// </summary>
        public event OnOptionsSelectedChangedHandler OnOptionsSelectedChanged
        {
            // Synchronized locks on this instance, so concurrent add and remove calls cannot lose
            // a handler.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                optionsSelectedChanged += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                optionsSelectedChanged -= value;
            }
        }

        #endregion

        /// <summary>
        /// The constructor sets this to true, so the arrow shows unless turned off.
        /// </summary>
        public bool TailImageVisible { get => _TailImageVisible; set => _TailImageVisible = value; }

        public object BindingObject
        {
            get
            {
                return bindingObject;
            }
            set
            {
                bindingObject = value;
            }
        }

        /// <summary>
        /// The Windows Forms designer calls ShouldSerialize plus a property name to decide whether
        /// to write that property into generated code; the ones below returning false keep run-time
        /// state out of it.
        /// </summary>
        private bool ShouldSerializeBindingObject()
        {
            return (BindingObject != null);
        }

        public bool Active
        {
            get
            {
                return this.active;
            }
            set
            {
                // Only a real change repaints, and not while the popup is open, because OnPaint
                // then uses the active color whatever Active holds.
                if (this.active != value)
                {
                    this.active = value;
                    if (!IsDropDowning)
                        Refresh();
                }
            }
        }

        private bool ShouldSerializeActive()
        {
            return false;
        }

        public Color BorderColor
        {
            get
            {
                return this.borderColor;
            }
            set
            {
                borderColor = value;
            }
        }

        private bool ShouldSerializeBorderColor()
        {
            return false;
        }

        public bool TopBorder
        {
            get
            {
                return topBorder;
            }
            set
            {
                topBorder = value;
            }
        }

        private bool ShouldSerializeTopBorder()
        {
            return false;
        }

        public bool BottomBorder
        {
            get { return _BottomBorder; }
            set { _BottomBorder = value; }
        }

        private bool ShouldSerializeBottomBorder()
        {
            return false;
        }

        public bool LeftBorder
        {
            get { return _LeftBorder; }
            set { _LeftBorder = value; }
        }

        private bool ShouldSerializeLeftBorder()
        {
            return false;
        }

        public bool RightBorder
        {
            get { return _RightBorder; }
            set { _RightBorder = value; }
        }

        private bool ShouldSerializeRightBorder()
        {
            return false;
        }

        private bool ShouldSerializeFont()
        {
            // Compares with the font set in the constructor (Lucida Sans Unicode, 16, bold), so
            // only a changed font is written out.
            return (!this.Font.Name.Equals("Lucida Sans Unicode") || this.Font.Size != 16f || this.Font.Style != FontStyle.Bold);
        }

        /// <summary>
        /// 设置到Title和Tail的字体
        /// </summary>
        public Font TextFont
        {
            get
            {
                return this.textFont;
            }
            set
            {
                // In design mode the assignment is ignored and the default textFont stays.
                if (!IsDesignMode)
                {
                    if (this.textFont != value)
                    {
                        // The replaced font is disposed unless the theme's static font list holds
                        // it; a font handed in here thus becomes owned by the control and is
                        // disposed on the next replacement or on Dispose.
                        Font f = this.textFont;
                        this.textFont = value;

                        // old font is not static and old font is not used by other.
                        if (f != null && !ThemesManager.Theme.StaticFontList.Contains(f))
                        {
                            f.Dispose();
                            f = null;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same default test as ShouldSerializeFont, applied to the option text font.
        /// </summary>
        private bool ShouldSerializeTextFont()
        {
            return (!this.textFont.Name.Equals("Lucida Sans Unicode") || this.textFont.Size != 16f || this.textFont.Style != FontStyle.Bold);
        }

        public string HeadText
        {
            get
            {
                // A localized string wins when the keyword is set and the lookup gives non-empty
                // text; otherwise the plain headText is returned, which may be null.
                if (!string.IsNullOrEmpty(LocalizableHeadTextKeyword))
                {
                    string s = StringsManager.GetString(LocalizableHeadTextKeyword);
                    if (!string.IsNullOrEmpty(s))
                        return s;
                }
                return headText;
            }
            set
            {
                headText = value;
            }
        }

        private bool ShouldSerializeHeadText()
        {
            // Tests the resolved HeadText, so a title coming only from a localizable keyword also
            // counts as set.
            return (string.IsNullOrEmpty(HeadText) == false);
        }

        /// <summary>
        /// 本地化语言中的Title字符串的KEY
        /// </summary>
        /// <value>The control text value.</value>
        public string LocalizableHeadTextKeyword
        {
            get
            {
                return this.localHeadTextKeyword;
            }
            set
            {
                // Repaints right away because the title drawn by OnPaint is resolved from this
                // keyword.
                this.localHeadTextKeyword = value;
                Refresh();
            }
        }

        private bool ShouldSerializeLocalizableTextKeyword()
        {
            return (string.IsNullOrEmpty(LocalizableHeadTextKeyword) == false);
        }

        /// <summary>
        /// Gets or sets the Title text alignment
        /// </summary>
        public Alignment HeadTextAlignment
        {
            get
            {
                return headTextAlignment;
            }
            set
            {
                headTextAlignment = value;
            }
        }

        private bool ShouldSerializeHeadTextAlignment()
        {
            // MiddleRight is the field's default, so only other values are written out.
            return (HeadTextAlignment != Alignment.MiddleRight);
        }

        /// <summary>
        /// Gets or sets the Title text right padding.
        /// </summary>
        /// <value>The text right padding.</value>
        public int HeadTextPaddingRight
        {
            get
            {
                return this.headTextPaddingRight;
            }
            set
            {
                this.headTextPaddingRight = value;
            }
        }

        private bool ShouldSerializeHeadTextPaddingRight()
        {
            return false;
        }

        public int HeadTextWidth
        {
            get
            {
                return headTextWidth;
            }
            set
            {
                headTextWidth = value;
            }
        }

        private bool ShouldSerializeHeadTextWidth()
        {
            // 170 is the field's default width of the title column.
            return (headTextWidth != 170);
        }

        public bool AutoAdjustmentFont
        {
            get
            {
                return autoAdjustmentFont;
            }
            set
            {
                autoAdjustmentFont = value;
            }
        }

        private bool ShouldSerializeAutoAdjustmentFont()
        {
            return autoAdjustmentFont == false;
        }

        public Color TailTextColor
        {
            get
            {
                return tailTextColor;
            }
            set
            {
                tailTextColor = value;
            }
        }

        private bool ShouldSerializeTailTextColor()
        {
            return false;
        }

        /// <summary>
        /// Setter is private; the two option setters keep it in step with the array lengths.
        /// </summary>
        public int OptionsCount
        {
            get { return _OptionsCount; }
            private set { _OptionsCount = value; }
        }

        public string[] OptionsTexts
        {
            get
            {
                // Without keywords the stored array is returned as is, possibly null; with
                // keywords the getter builds a fresh array from StringsManager on every read, so
                // keywords always take precedence over texts assigned directly.
                if (LocalizeableOptionsTextKeywords == null)
                    return _OptionTexts;
                else
                {
                    _OptionTexts = new string[LocalizeableOptionsTextKeywords.Length];
                    for (int i = 0; i < LocalizeableOptionsTextKeywords.Length && i < _OptionTexts.Length; i++)
                    {
                        // An empty keyword yields an empty entry, which OnPaint shows as no option
                        // text.
                        if (!string.IsNullOrEmpty(LocalizeableOptionsTextKeywords[i]))
                            _OptionTexts[i] = StringsManager.GetString(LocalizeableOptionsTextKeywords[i]);
                        else
                            _OptionTexts[i] = string.Empty;
                    }
                    return _OptionTexts;
                }
            }
            set
            {
                // A null array leaves OptionsCount and any open popup untouched; only a non-null
                // array updates both.
                _OptionTexts = value;
                if (_OptionTexts != null)
                {
                    // The popup builds OptionsCount rows and reads OptionsTexts[i] for each.
                    OptionsCount = _OptionTexts.Length;
                    // An open popup is closed because its rows were built from the old count and
                    // texts; the next tap builds a new one.
                    CloseComboOptions();
                }
            }
        }

        private bool ShouldSerializeOptionTexts()
        {
            return (_OptionTexts != null);
        }

        public string[] LocalizeableOptionsTextKeywords
        {
            get
            {
                return _LocalizableOptionsTextKeywords;
            }
            set
            {
                _LocalizableOptionsTextKeywords = value;
                // A null or empty keyword array leaves the resolved texts and OptionsCount as they
                // were; a non-empty one replaces both, e.g. two keywords give OptionsCount 2, and
                // resolves the texts at once.
                if (_LocalizableOptionsTextKeywords != null)
                {
                    if (_LocalizableOptionsTextKeywords.Length > 0)
                    {
                        _OptionTexts = new string[_LocalizableOptionsTextKeywords.Length];
                        OptionsCount = _LocalizableOptionsTextKeywords.Length;
                        for (int i = 0; i < LocalizeableOptionsTextKeywords.Length; i++)
                        {
                            if (!string.IsNullOrEmpty(LocalizeableOptionsTextKeywords[i]))
                                _OptionTexts[i] = StringsManager.GetString(LocalizeableOptionsTextKeywords[i]);
                            else
                                _OptionTexts[i] = string.Empty;
                        }
                    }
                }
            }
        }

        public Color OptionTextBackColor
        {
            get
            {
                return optionTextBackColor;
            }
            set
            {
                optionTextBackColor = value;
            }
        }

        private bool ShouldSerializeOptionTextBackColor()
        {
            return false;
        }

        public Alignment Alignment
        {
            get
            {
                return this.alignment;
            }
            set
            {
                this.alignment = value;
            }
        }

        private bool ShouldSerializeAlignment()
        {
            return (this.Alignment != Alignment.MiddleLeft);
        }

        // images
        public Image[] OptionImages
        {
            get
            {
                return _OptionImages;
            }
            set
            {
                _OptionImages = value;
            }
        }

        private bool ShouldSerializeOptionImages()
        {
            return (_OptionImages != null);
        }

        /// <summary>
        /// Out-of-range or unchanged values are ignored silently, e.g. with 3 options setting 3 or
        /// -1 keeps the old index; a valid change repaints only when visible and never raises
        /// OnOptionsSelectedChanged.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return _SelectedIndex;
            }
            set
            {
                if (value < this.OptionsCount && value >= 0 && this._SelectedIndex != value)
                {
                    _SelectedIndex = value;
                    if (Visible)
                        Refresh();
                }
            }
        }

        private bool ShouldSerializeSelectedIndex()
        {
            return false;
        }

        // format
        // ellipsis status
        public bool IsEllipsis
        {
            get
            {
                return this.isEllipsis;
            }
            set
            {
                this.isEllipsis = value;
            }
        }

        private bool ShouldSerializeIsEllipsis()
        {
            // Written out only when true, the field's default being false.
            return isEllipsis;
        }

        /// Element Padding
        public int OptionsPaddingLeft
        {
            get
            {
                return this._OptionsPaddingLeft;
            }
            set
            {
                this._OptionsPaddingLeft = value;
            }
        }

        private bool ShouldSerializeOptionsPaddingLeft()
        {
            // 15 is the field's default left padding.
            return (this._OptionsPaddingLeft != 15);
        }

        #endregion

        #region 构造／析构函数

        /// <summary>
        /// Drops references, disposes the option font under the same static-list rule as the
        /// TextFont setter and closes any popup; all exceptions are swallowed so base.Dispose still
        /// runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    bindingObject = null;
                    OptionImages = null;
                    headText = string.Empty;
                    OptionsTexts = null;
                    LocalizableHeadTextKeyword = string.Empty;

                    if (!IsDesignMode)
                        if (this.textFont != null && !ThemesManager.Theme.StaticFontList.Contains(this.textFont))
                        {
                            this.textFont.Dispose();
                            this.textFont = null;
                        }
                    CloseComboOptions();
                }
            }
            catch
            {
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// The default height 55 matches the popup's row height, and Font is set to the face that
        /// ShouldSerializeFont treats as default; layout is suspended while the defaults are
        /// applied.
        /// </summary>
        public ucListComboItem()
        {
            this.SuspendLayout();
            this.Size = new System.Drawing.Size(370, 55);

            BackColor = ThemesManager.Theme.WorkspaceBackClr;
            BorderColor = ThemesManager.Theme.LineClr;
            ForeColor = ThemesManager.Theme.ListComboItemForeClr;
            Font = new Font("Lucida Sans Unicode", 16f, FontStyle.Bold);

            TailImageVisible = true;

            this.ResumeLayout(false);
        }

        #endregion

        #region 内部方法
        /// <summary>
        /// True from a tap until the popup deactivates; OnTap sets it without a repaint, and
        /// OnPaint fills the row with the active color while it is set.
        /// </summary>
        private bool IsDropDowning
        {
            get
            {
                return _IsDropDowning;
            }
            set
            {
                bool changed = false;
                if (_IsDropDowning != value)
                {
                    // On the true to false change Active is cleared first, while the flag is still
                    // true, so Active's own Refresh is skipped and the single Refresh below paints
                    // the final state.
                    if (IsDropDowning)
                    {
                        Active = false;
                        changed = true;
                    }
                    _IsDropDowning = value;
                    if (changed)
                    {
                        Refresh();
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Left empty because OnPaint fills the whole bitmap before copying it, so a separate
        /// background erase would only add a flash.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The row is composed off-screen and copied to the screen with one DrawImage.
            Bitmap bufferImage = new Bitmap(Width, Height);
            Graphics g = Graphics.FromImage(bufferImage);

            // With defaults the title box starts at x 8 and is 170 - 5 = 165 wide; the option area
            // starts at 170 + 15 = 185 and, at width 370, is 370 - 170 - 15 - 15 = 170 wide.
            Rectangle TextArea = new Rectangle(8, 0, HeadTextWidth - HeadTextPaddingRight, Height);
            Rectangle ImageArea = new Rectangle(HeadTextWidth + OptionsPaddingLeft, 0, Width - HeadTextWidth - OptionsPaddingLeft - 15, Height);


            // The active color shows while the popup is open or the row is pressed; otherwise the
            // control's BackColor.
            if (IsDropDowning)
            {
                g.Clear(ThemesManager.Theme.ButtonActivedBackClr);
            }
            else
                g.Clear(Active ? ThemesManager.Theme.ButtonActivedBackClr : BackColor);

            int tailWidth = 0;
            // Draw Tail Image
            if (_tailImage != null && TailImageVisible)
            {
                // The arrow sits 1 pixel from the right edge and is centered vertically, e.g. a
                // 20-pixel arrow in a 370-wide row starts at x 349.
                tailWidth = Width - 1 - _tailImage.Width;
                Rectangle rect = new Rectangle(tailWidth,
                                               (Height - _tailImage.Height) / 2,
                                               _tailImage.Width,
                                               _tailImage.Height);
                // draw image for get color key
                GraphicsHelper.DrawImageWithDefaultColorKey
                    (g, _tailImage, rect, new Rectangle(0, 0, _tailImage.Width, _tailImage.Height));
                tailWidth -= 7;
            }

            {
                //Draw Title
                //增加对空标题不绘制的的支持
                string text = HeadText;
                if(!string.IsNullOrEmpty(text))
                {
                    HorizontalAlignment h = GraphicsHelper.HorizonAlign(HeadTextAlignment);
                    VerticalAlignment v = GraphicsHelper.VerticalAlign(HeadTextAlignment);
                    // The DT_ flags follow Win32 DrawText: NOPREFIX keeps '&' literal and
                    // END_ELLIPSIS trims an overlong title; left and top need no flag because they
                    // are the defaults.
                    Native.TextFormatOption o = Native.TextFormatOption.DT_WORD_ELLIPSIS | Native.TextFormatOption.DT_NOPREFIX
                        | Native.TextFormatOption.DT_END_ELLIPSIS;

                    if (h == HorizontalAlignment.Center)
                        o |= Native.TextFormatOption.DT_CENTER;
                    else if (h == HorizontalAlignment.Right)
                        o |= Native.TextFormatOption.DT_RIGHT;
                    else
                        o = o;


                    if (v == VerticalAlignment.Middle)
                        o |= Native.TextFormatOption.DT_VCENTER;
                    else if (v == VerticalAlignment.Top)
                        o = o;
                    else
                        o |= Native.TextFormatOption.DT_BOTTOM;
                    // The title uses the control's Font and ForeColor; TextFont is used only for
                    // the option text.
                    Native.DrawText(g, text, Font, this.ForeColor, TextArea, (int)o);
                }
                

                //Draw Output
                //增加对空Seclected的处理
                string[] s = OptionsTexts;
                string text2 = string.Empty;
                // The bound check covers a SelectedIndex left beyond a shorter array after
                // OptionsTexts was replaced; a null array or an empty entry draws no option text.
                if (s != null && SelectedIndex < s.Length)
                    text2 = s[SelectedIndex];

                if (!string.IsNullOrEmpty(text2))
                {
                    SizeF size = g.MeasureString(text2, TextFont);
                    // With IsEllipsis the option text goes through DrawText with the same flag
                    // rules applied to Alignment; otherwise GraphicsHelper.DrawString draws it in
                    // the option area.
                    if (this.IsEllipsis)
                    {
                        HorizontalAlignment h = GraphicsHelper.HorizonAlign(this.Alignment);
                        VerticalAlignment v = GraphicsHelper.VerticalAlign(this.Alignment);
                        Native.TextFormatOption o = Native.TextFormatOption.DT_WORD_ELLIPSIS | Native.TextFormatOption.DT_NOPREFIX
                            | Native.TextFormatOption.DT_END_ELLIPSIS;

                        if (h == HorizontalAlignment.Center)
                            o |= Native.TextFormatOption.DT_CENTER;
                        else if (h == HorizontalAlignment.Right)
                            o |= Native.TextFormatOption.DT_RIGHT;
                        else
                            o = o;


                        if (v == VerticalAlignment.Middle)
                            o |= Native.TextFormatOption.DT_VCENTER;
                        else if (v == VerticalAlignment.Top)
                            o = o;
                        else
                            o |= Native.TextFormatOption.DT_BOTTOM;
                        Rectangle r = new Rectangle(ImageArea.X, ImageArea.Y, ImageArea.Width, ImageArea.Height);
                        Native.DrawText(g, text2, TextFont, Enabled ? TailTextColor : ThemesManager.Theme.ListComboItemForeClr,
                            r, (int)o);
                    }
                    else
                        GraphicsHelper.DrawString(g, text2, TextFont, Enabled ? TailTextColor : ThemesManager.Theme.ListComboItemForeClr, ImageArea, this.Alignment, true);
                }
            }
            //Draw border!
            if (IsDesignMode)
            {
                Pen borderpen = new Pen(BorderColor, 1);
                g.DrawLine(borderpen, 0, 0, Width, 0);
                g.DrawLine(borderpen, 0, Height - 1, Width, Height - 1);
                if (LeftBorder)
                {
                    g.DrawLine(borderpen, 0, 0, 0, Height);
                }
                if (RightBorder)
                {
                    g.DrawLine(borderpen, Width - 1, 0, Width - 1, Height);
                }
                borderpen.Dispose();
            }
            else
            {
                Pen borderpen = new Pen(BorderColor, 1);
                if (TopBorder)
                {
                    g.DrawLine(borderpen, 0, 0, Width, 0);
                }
                if (BottomBorder)
                {
                    g.DrawLine(borderpen, 0, Height - 1, Width, Height - 1);
                }
                if (LeftBorder)
                {
                    g.DrawLine(borderpen, 0, 0, 0, Height);
                }
                if (RightBorder)
                {
                    g.DrawLine(borderpen, Width - 1, 0, Width - 1, Height);
                }
                borderpen.Dispose();
            }
            // The selection outline is a 2-pixel rounded rectangle inset by 1 pixel, hidden while
            // the popup is open.
            if (Selected && IsDropDowning == false)
            {
                GraphicsHelper.DrawHollowRoundRectangle(g, DashStyle.Solid, 2,
                    SelectedBorderColor,
                    new Rectangle(ClientRectangle.X + 1, ClientRectangle.Y + 1, ClientRectangle.Width - 2, ClientRectangle.Height - 2),
                    24, 24);
            }

            // The bitmap is copied before its Graphics and the bitmap itself are disposed.
            e.Graphics.DrawImage(bufferImage, 0, 0);
            g.Dispose();
            bufferImage.Dispose();
        }

        #region Mouse Event

        /// <summary>
        /// A tap on an enabled, unlocked row plays the touch sound, marks the drop-down state and
        /// shows the popup.
        /// </summary>
        protected override void OnTap(GestureEventArgs e)
        {
            if (this.Enabled && Locked == false)
            {
                Utils.TouchingSound();
                IsDropDowning = true;
                ShowComboOptions(); 
            }
        }

        /// <summary>
        /// Press and release toggle the pressed highlight, and the base handlers run only when the
        /// row is enabled and unlocked.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (Enabled && Locked == false)
            {
                Active = true;
                base.OnMouseDown(e);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {            
            if (Enabled && Locked == false)
            {
                Active = false;
                base.OnMouseUp(e);
            }
        }

        /// <summary>
        /// A hold sets the pressed highlight; it stays until a mouse up or the popup's deactivation
        /// clears it.
        /// </summary>
        protected override void OnHold(GestureEventArgs e)
        {
            if (Locked == false)
            {
                Utils.TouchingSound();
                Active = true;
                base.OnHold(e);
            }
        }

        #endregion

        /// <summary>
        /// An existing form is reused as is, since its rows were fixed when it was built;
        /// CloseComboOptions drops it so the next call rebuilds from the current options.
        /// </summary>
        private void ShowComboOptions()
        {
            if(OptionsForm==null)
                OptionsForm = new ListComboOptionsForm(this);
            OptionsForm.Show(this);
        }

        /// <summary>
        /// Errors from Close are swallowed and the reference is always cleared.
        /// </summary>
        private void CloseComboOptions()
        {
            try
            {
                if (OptionsForm != null)
                {
                    OptionsForm.Close();
                }
            }
            catch
            {
            }
            finally
            {
                OptionsForm = null;
            }
        }

        /// <summary>
        /// Static, so it is read from the theme once, when the class is first used.
        /// </summary>
        private static Color SelectedBorderColor = ThemesManager.Theme.LabelBoxSelectedBorderClr;

        /// <summary>
        /// Popup list with one radio row per option, created with a reference to the owning
        /// control.
        /// </summary>
        class ListComboOptionsForm : ucPopupForm
        {
            ucListComboItem ListComboItem { get; set; }
            int ItemHeight { get; set; }
            int ItemWidth { get; set; }
            int BorderWidth { get; set; }
            public ListComboOptionsForm(ucListComboItem listComboItem)
                : base()
            {
                ListComboItem = listComboItem;
                ItemHeight = 55;
                // With defaults the rows are 370 - 170 = 200 wide, and the form is 204 wide with a
                // 2-pixel border on each side.
                ItemWidth = ListComboItem.Width - ListComboItem.HeadTextWidth;
                BorderWidth = 2;
                ForeColor = ThemesManager.Theme.ListComboItemOptionsForeColor;
                BackColor = ThemesManager.Theme.ListComboItemOptionsBackColor;

                // E.g. 3 options give 3 * 55 + 2 = 167 pixels of height.
                Height = ListComboItem.OptionsCount * ItemHeight + BorderWidth;
                Width = ItemWidth + 2 * BorderWidth;

                // The popup is right-aligned with the control, e.g. 370 - 204 = 166; when it is
                // wider than the control it starts at the control's left edge instead.
                int moveX = ListComboItem.Width - Width;
                Point pos = ListComboItem.PointToScreen(new Point(moveX < 0 ? 0 : moveX, ListComboItem.Height));

                int offset = 0;

                if (!Location.Equals(pos))
                {
                    // Room below the control; when the popup doesn't fit there and there is more
                    // room above, it is moved above, e.g. screen 768, pos.Y 700, height 167: 68 <
                    // 167 and 68 < 645, so Y becomes 700 - 55 - 167 = 478, and rows shift down by
                    // the border width.
                    int margin = Utils.ScreenRectangle.Height - pos.Y;
                    if (margin < Height && margin < pos.Y - ListComboItem.Height)
                    {
                        pos.Y = pos.Y - ListComboItem.Height - Height;
                        offset = BorderWidth;
                    }

                    Location = pos;
                }

                Point listComboItemFormLocation = ListComboItem.PointToScreen(new Point(moveX < 0 ? 0 : moveX, ListComboItem.Height));
                // When the popup is taller than the room below its chosen position and also than
                // the room above the control less 60 pixels, its top is moved to y 62.
                if (Height > Utils.ScreenRectangle.Height - pos.Y &&
                    Height > listComboItemFormLocation.Y - 60)
                    Location = new Point(Location.X, 62);

                // Each row's Tag holds its option index for item_Tapped, and the row of the
                // current SelectedIndex starts checked.
                for (int i = 0; i < ListComboItem.OptionsCount; i++)
                {
                    ucRadioItem item = new ucRadioItem();
                    item.Tag = i;
                    item.Tapped += new EventHandler(item_Tapped);
                    item.Size = new Size(ItemWidth,
                                         ItemHeight);
                    item.Location = new Point(BorderWidth, i * ItemHeight + offset);
                    // OptionsTexts is read for each row, so its length must be at least
                    // OptionsCount when the form is built.
                    item.Text = ListComboItem.OptionsTexts[i];
                    item.BorderWidth = 1;
                    if (i == ListComboItem.SelectedIndex)
                        item.Checked = true;
                    else
                        item.Checked = false;

                    item.BorderColor = ThemesManager.Theme.ListComboItemOptionsSeparateLineColor;
                    item.TextAlignment = Alignment.MiddleLeft;
                    // The last row drops its border so no separator is drawn below it.
                    if (i == ListComboItem.OptionsCount - 1)
                    {
                        item.Border = false;
                    }
                    item.SetSelectedFeatures(i, 0);
                    item.Parent = this;
                }
            }          

            /// <summary>
            /// Tapping the already selected row just closes the popup; a new index updates
            /// SelectedIndex, which repaints the row, then raises the event with the popup form as
            /// sender.
            /// </summary>
            void item_Tapped(object sender, EventArgs e)
            {
                ucRadioItem item = sender as ucRadioItem;
                int index = (int)item.Tag;
                if (index != ListComboItem.SelectedIndex)
                {
                    ListComboItem.SelectedIndex = index;
                    if (ListComboItem.optionsSelectedChanged != null)
                        ListComboItem.optionsSelectedChanged(this, EventArgs.Empty);
                }
                Close();
                // Clearing the owner's reference makes the next tap build a fresh form.
                ListComboItem.OptionsForm = null;
            }

            /// <summary>
            /// Whenever the popup loses activation the owner leaves the drop-down state, which
            /// clears Active and repaints the row normally.
            /// </summary>
            protected override void OnDeactivate(EventArgs e)
            {
                ListComboItem.IsDropDowning = false;
                base.OnDeactivate(e);
            }

            /// <summary>
            /// Paints only the background and the 2-pixel frame; the radio rows are child controls
            /// that paint themselves.
            /// </summary>
            protected override void OnPaint(PaintEventArgs e)
            {
                Bitmap bufferImage = new Bitmap(Width, Height);
                Graphics g = Graphics.FromImage(bufferImage);

                g.Clear(BackColor);

                Pen borderPen = new Pen(ThemesManager.Theme.ListComboItemOptionsBorderColor, BorderWidth);
                GraphicsHelper.DrawRectangle(g, borderPen, ClientRectangle);

                borderPen.Dispose();

                e.Graphics.DrawImage(bufferImage, 0, 0);

                bufferImage.Dispose();
                g.Dispose();
            }

            /// <summary>
            /// The current Selection gets the key first; Escape then clears the selection, or hides
            /// the popup and turns touch back on when none is set, and true is always returned.
            /// </summary>
            protected override bool ProcessKeyUp(XKeyEventArgs e)
            {
                bool hasHandled = false;

                if (Selection != null)
                {
                    hasHandled = this.Selection.ProcessKeyUp(e);
                }

                if (!hasHandled)
                {
                    Keys key = e.KeyCode;
                    switch (key)
                    {
                        case Keys.Escape:
                            if (this.Selection != null)
                            {
                                this.Selection = null;
                            }
                            else
                            {
                                // Hide keeps the owner's OptionsForm reference, so the next tap
                                // shows this same form again.
                                Hide();
                                Utils.TouchEnabled = true;
                            }
                            hasHandled = true;
                            break;
                    }
                }

                if (!hasHandled)
                {
                    base.ProcessKeyUp(e);
                }

                return true;
            }
        }
    }
}
