/*
 * A touch-driven option strip for a list row. A head area on the left shows an optional image and
 * a localizable caption; the right side shows two to four option cells or, in the view styles,
 * only the selected option's text or image. ResetDestRects lays the cells out from the control's
 * right edge whenever OptionCount or the size changes, and hit testing (GetOption) and drawing
 * (OnPaint, DrawEditOptions, DrawOption) all read that shared _DestRects array. A tap in an edit
 * style updates SelectedIndex and raises OnOptionsSelectedChanged. Number and arrow keys only move
 * _KeyboardSelectedIndex, which draws a highlight ring, and Enter passes that cell's position to
 * Utils.OnTouch.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using BRILERO.Windows.Drawing;
using BRILERO.Windows.UI;
using BRILERO.Windows.UI.Style;
using BRILERO.Windows.Forms;
using BRILERO.Windows;
using BRILERO.Core;

namespace BRILERO.Windows.Forms
{
    /// <summary>选择列表项控件</summary>
    public class ucListOptionsItem : ucBaseControl
    {
        #region 属性变量
        //数据绑定与选择项
        private object bindingObject = null;

        private bool border = false;
        private int borderWidth = 1;
        /// <summary>
        /// Starts at the theme's border colour, which is also the baseline
        /// ShouldSerializeBorderColor compares against.
        /// </summary>
        private Color borderColor = Resources.ThemesManager.Theme.ListOptItemBorderClr;
        //顶边框
        private bool topBorder = false;

        //列表项样式
        private ListOptionsItemStyle _ItemSytle = ListOptionsItemStyle.TextEdit;

        /// <summary>
        /// Default option text font; ShouldSerializeTextFont treats exactly this name, 15 points
        /// and bold as the default.
        /// </summary>
        private Font textFont = new Font("Lucida Sans Unicode", 15, FontStyle.Bold);
        private Image headImage = null;
        private bool headImageVisible = false;
        private string headText = null;
        private string localHeadTextKeyword = string.Empty;
        private VerticalAlignment headTextAlign = VerticalAlignment.Middle;

        /// <summary>
        /// When true, OnDrawListHead shrinks the head caption one point at a time until it fits its
        /// rectangle.
        /// </summary>
        private bool autoAdjustmentFont = true; //自动调整字体大小

        /// <summary>
        /// Kept within 2 to 4 by the OptionCount setter, and it sizes _DestRects.
        /// </summary>
        private int _OptionCount = 2;     //==>编辑选择项数目
        /// <summary>
        /// Fixed at four entries, one per possible option; DrawEditOptions, DrawOption and OnTap
        /// index it by option number.
        /// </summary>
        private bool[] _OptionEnables = new bool[] { true, true, true, true };         //==>编辑选择项有效性标记

        //编辑选择项文字的关键字
        private string[] _LocalizableOptionsTextKeywords = null;

        //图片列表
        private Image[] _OptionImages = null;

        /// <summary>
        /// Index of the chosen option; the SelectedIndex setter keeps it within 0 to OptionCount -
        /// 1.
        /// </summary>
        private int selectedIndex = 0;

        /// <summary>
        /// Text colour for enabled option cells; disabled cells fall back to ForeColor.
        /// </summary>
        private Color optionItemTextColor = Resources.ThemesManager.Theme.ListOptItemSelectedForeClr; 
        #endregion

        #region 事件及其委托
        /// <summary>选择项改变事件</summary>
        public event OnOptionsSelectedChangedHandler OnOptionsSelectedChanged;
        #endregion

        #region 公共属性
        /// <summary>
        /// Opaque caller data attached to the item; the control never reads it and clears it on
        /// dispose.
        /// </summary>
        public object BindingObject
        {
            get { return bindingObject; }
            set { bindingObject = value; }
        }

        /// <summary>
        /// Designer serialization hook: the property is written only when an object is attached.
        /// </summary>
        private bool ShouldSerializeBindingObject()
        {
            return (BindingObject != null);
        }

        /// <summary>显示边框</summary>
        public bool Border
        {
            get { return border; }
            set { border = value; }
        }

        private bool ShouldSerializeBorder()
        {
            return border;
        }

        /// <summary>边框宽度</summary>
        public int BorderWidth
        {
            get { return borderWidth; }
            set { borderWidth = value; }
        }

        private bool ShouldSerializeBorderWidth()
        {
            // One pixel is the default, so only other widths are written.
            return (BorderWidth != 1);
        }

        /// <summary>边框颜色</summary>
        public Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; }
        }

        private bool ShouldSerializeBorderColor()
        {
            return borderColor != Resources.ThemesManager.Theme.ListOptItemBorderClr;
        }

        /// <summary>上边框</summary>
        public bool TopBorder
        {
            get { return topBorder; }
            set { topBorder = value; }
        }

        private bool ShouldSerializeTopBorder()
        {
            return topBorder;
        }

        /// <summary>列表项目样式标记</summary>
        public ListOptionsItemStyle ItemStyle
        {
            // Setting a different style repaints at once, because OnPaint draws a different layout
            // for each style.
            get { return _ItemSytle; }
            set
            {
                if (_ItemSytle != value)
                {
                    _ItemSytle = value;
                    this.Refresh();
                }
            }
        }

        private bool ShouldSerializeItemStyle()
        {
            return _ItemSytle != ListOptionsItemStyle.TextEdit;
        }

        private bool ShouldSerializeFont()
        {
            // Compares against the 14-point bold Font set in the constructor, so only a changed
            // head font is serialized.
            return !Font.Name.Equals(@"Lucida Sans Unicode") || Font.Size != 14f || Font.Style != FontStyle.Bold;
        }

        /// <summary>相关文本的字体</summary>
        public Font TextFont
        {
            get { return this.textFont; }
            set
            {
                // In design mode the assignment is ignored entirely, so the designer keeps the
                // default font.
                if (!IsDesignMode)
                {
                    if (this.textFont != value)
                    {
                        Font font = this.textFont;

                        this.textFont = value;

                        // The replaced font is disposed only if the theme's shared StaticFontList
                        // does not hold it, so theme-owned fonts stay usable by other controls.
                        if (font != null && !Resources.ThemesManager.Theme.StaticFontList.Contains(font))
                        {
                            font.Dispose();
                            font = null;
                        }
                    }
                }
            }
        }

        private bool ShouldSerializeTextFont()
        {
            return !textFont.Name.Equals(@"Lucida Sans Unicode") || textFont.Size != 15 || textFont.Style != FontStyle.Bold;
        }

        /// <summary>列表项标题图</summary>
        public Image HeadImage
        {
            get { return headImage; }
            set { headImage = value; }
        }

        private bool ShouldSerializeHeadImage()
        {
            return (HeadImage != null);
        }

        /// <summary>列表标题图是否可见</summary>
        public bool HeadImageVisible
        {
            get { return this.headImageVisible; }
            set { this.headImageVisible = value; }
        }

        private bool ShouldSerializeHeadImageVisible()
        {
            return HeadImageVisible;
        }

        /// <summary>列表标题文本</summary>
        public string HeadText
        {
            // A non-empty keyword wins: its looked-up string is returned when found, otherwise the
            // stored headText. For example, a keyword with no entry still shows headText.
            get
            {
                if (!string.IsNullOrEmpty(LocalizableHeadTextKeyword))
                {
                    string text = Resources.StringsManager.GetString(LocalizableHeadTextKeyword);
                    if (!string.IsNullOrEmpty(text)) return text;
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
            // Reads through the getter, so a resolved localized caption also counts as a value to
            // write.
            return !string.IsNullOrEmpty(HeadText);
        }

        /// <summary>本地化的标题文本的本地化关键字,可为空</summary>
        public string LocalizableHeadTextKeyword
        {
            get { return localHeadTextKeyword; }
            set
            {
                localHeadTextKeyword = value;
                // Refreshes at once because the keyword changes what HeadText returns.
                Refresh();
            }
        }

        private bool ShouldSerializeLocalizableTextKeyword()
        {
            return !string.IsNullOrEmpty(LocalizableHeadTextKeyword);
        }

        /// <summary>标题文本纵向排列</summary>
        public VerticalAlignment HeadTextAlign
        {
            get { return this.headTextAlign; }
            set
            {
                this.headTextAlign = value;
            }
        }

        private bool ShouldSerializeHeadTextAlign()
        {
            // Always false, so the designer never writes the vertical alignment.
            return false;
        }

        /// <summary>自动调节字体大小，防止超出边界</summary>
        public bool AutoAdjustmentFont
        {
            get { return autoAdjustmentFont; }
            set { autoAdjustmentFont = value; }
        }

        private bool ShouldSerializeAutoAdjustmentFont()
        {
            return !autoAdjustmentFont;
        }

        /// <summary>
        /// 每个列表的项目数
        /// </summary>
        public int OptionCount
        {
            get { return _OptionCount; }
            set 
            {
                // Values outside 2 to 4 are ignored silently; a valid value rebuilds the cell
                // rectangles so hit testing and drawing match the new count.
                if (value >= 2 && value <= 4)
                {
                    _OptionCount = value; 
                    this.ResetDestRects();
                }
            }
        }

        private bool ShouldSerializeOptionCount()
        {
            // Neither 0 nor the default 2 is written.
            return _OptionCount != 0 && _OptionCount != 2;
        }

        /// <summary>编辑选择项文本列表</summary>
        public string[] OptionsTexts
        {
            get
            {
                // Without keywords the stored array is returned as is, which may be null or a
                // different length than OptionCount.
                if (LocalizeableOptionsTextKeywords == null) return _OptionTexts;
                else
                {
                    // With keywords the array is rebuilt on every read at OptionCount length. For
                    // example, count 3 with two keywords yields two looked-up strings and a null
                    // third entry. Empty keywords give empty strings.
                    _OptionTexts = new string[_OptionCount];
                    for (int i = 0; i < LocalizeableOptionsTextKeywords.Length && i < _OptionTexts.Length ; i++ )
                    {
                        if (!string.IsNullOrEmpty(LocalizeableOptionsTextKeywords[i]))
                            _OptionTexts[i] = Resources.StringsManager.GetString(LocalizeableOptionsTextKeywords[i]);
                        else _OptionTexts[i] = string.Empty;
                    }

                    return _OptionTexts;
                }
            }
            set
            {
                _OptionTexts = value;
            }
        }
        /// <summary>
        /// Backing store for OptionsTexts; the getter overwrites it whenever localization keywords
        /// are set.
        /// </summary>
        private string[] _OptionTexts;
        private bool ShouldSerializeOptionTexts()
        {
            return _OptionTexts != null;
        }


        /// <summary>编辑选择项有效性（只读）</summary>
        public bool[] OptionEnables
        {
            // Returns the array itself, so callers switch options on or off by writing its
            // elements.
            get { return _OptionEnables; }
        }

        /// <summary>编辑选择项本地关键字</summary>
        public string[] LocalizeableOptionsTextKeywords
        {
            get { return _LocalizableOptionsTextKeywords; }
            set { _LocalizableOptionsTextKeywords = value; }
        }

        /// <summary>编辑项的图片</summary>
        public Image[] OptionImages
        {
            get { return _OptionImages; }
            set { _OptionImages = value; }
        }

        private bool ShouldSerializeOptionImages()
        {
            return _OptionImages != null;
        }

        /// <summary>当前选择项的索引编号</summary>
        public int SelectedIndex  
        {
            get { return selectedIndex; }
            set
            {
                // Out-of-range or unchanged values are ignored. For example, with OptionCount 2,
                // setting 3 leaves the index as it was. The repaint happens only while the control
                // is visible.
                if (value < OptionCount && value >= 0 && selectedIndex != value)
                {
                    selectedIndex = value;
                    if (this.Visible) Refresh();
                }
            }
        }

        private bool ShouldSerializeSelectedIndex()
        {
            // Selection is runtime state, so it is never serialized.
            return false;
        }
        #endregion

        #region 相关方法
        /// <summary>释放相关资源</summary>
        protected override void Dispose(bool disposing)
        {
            // Every exception during cleanup is swallowed, and the finally block still lets the
            // base class release its own resources.
            try
            {
                if (disposing)
                {
                    bindingObject = null;
                    headImage = null;
                    this.OptionImages = null;
                    headText = string.Empty;
                    // Nulls the stored texts; later reads of OptionsTexts still rebuild from
                    // keywords if any are set.
                    this.OptionsTexts = null;
                    this.LocalizableHeadTextKeyword = string.Empty;
                    // Same ownership rule as the TextFont setter: only fonts outside the theme's
                    // static list are disposed, and none in design mode.
                    if (!IsDesignMode && this.textFont != null && !Resources.ThemesManager.Theme.StaticFontList.Contains(textFont))
                    {
                        textFont.Dispose();
                        textFont = null;
                    }
                }
            }
            catch { }
            finally { base.Dispose(disposing); }
        }
        #endregion

        #region 初始化
        /// <summary>初始化ucListOptionsItem类的新实例</summary>
        public ucListOptionsItem()
            : base()
        {
            // Layout is suspended while the theme defaults are applied, then resumed without
            // forcing a layout pass.
            SuspendLayout();

            Border = true;
            BackColor = Resources.ThemesManager.Theme.ListOptItemBackClr;
            BorderColor = Resources.ThemesManager.Theme.ListOptItemBorderClr;
            BorderWidth = 1;

            ForeColor = Resources.ThemesManager.Theme.ListOptItemHeadForeClr;
            // This 14-point bold font draws the head caption and is the baseline for
            // ShouldSerializeFont.
            Font = new Font("Lucida Sans Unicode", 14, FontStyle.Bold);
          
            ResumeLayout(false);
        }
        #endregion

        #region 可视图元
        /// <summary>
        /// Fixed cell height; cells are centred vertically, so (Height - 50) / 2 gives their top.
        /// </summary>
        private const int DefaultHeight = 50;
        /// <summary>
        /// Step between the two cells when OptionCount is 2; it has the same value as DefaultWidth.
        /// </summary>
        private const int TwoDefaultWidth = 110;
        private const int DefaultWidth = 110;
        /// <summary>
        /// Gap between the rightmost cell and the control's right edge.
        /// </summary>
        private const int MarginRight = 6;

        /// <summary>
        /// One hit and paint rectangle per option, index 0 leftmost; filled by ResetDestRects only.
        /// </summary>
        private Rectangle[] _DestRects = null;
        private void ResetDestRects()
        {
            // The array is reused when its length already matches, so only a count change
            // allocates.
            if (_DestRects == null || _DestRects.Length != _OptionCount)
                _DestRects = new Rectangle[_OptionCount];

            switch (this.OptionCount)
            {
                // The rightmost cell is placed first, then each cell to its left is a copy shifted
                // one width left. For example, Width 400 and Height 60 give cell 1 at x 284, y 5
                // and cell 0 at x 174.
                case 2:
                    _DestRects[1] = new Rectangle(this.Width - MarginRight-DefaultWidth, (this.Height - DefaultHeight) / 2, DefaultWidth, DefaultHeight);
                    _DestRects[0] = _DestRects[1];
                    _DestRects[0].Offset(-TwoDefaultWidth, 0);
                    break;
                // Same scheme for three cells. With Width 400: x 284, 174 and 64.
                case 3:
                    _DestRects[2] = new Rectangle(this.Width - MarginRight - DefaultWidth, (this.Height - DefaultHeight) / 2, DefaultWidth, DefaultHeight);
                    _DestRects[1] = _DestRects[2];
                    _DestRects[1].Offset(-DefaultWidth, 0);
                    _DestRects[0] = _DestRects[1];
                    _DestRects[0].Offset(-DefaultWidth, 0);
                    break;
                case 4:
                // Four cells: with Width 400, x 284, 174, 64 and -46, so narrow controls push the
                // first cell partly off the left edge.
                default:
                    _DestRects[3] = new Rectangle(this.Width - MarginRight - DefaultWidth, (this.Height - DefaultHeight) / 2, DefaultWidth, DefaultHeight);
                    _DestRects[2] = _DestRects[3];
                    _DestRects[2].Offset(-DefaultWidth, 0);
                    _DestRects[1] = _DestRects[2];
                    _DestRects[1].Offset(-DefaultWidth, 0);
                    _DestRects[0] = _DestRects[1];
                    _DestRects[0].Offset(-DefaultWidth, 0);
                    break;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            // Cells are anchored to the right edge and centred vertically, so any size change has
            // to recompute them before the base raises Resize.
            this.ResetDestRects();
            base.OnResize(e);
        }

        /// <summary>触碰时发生的事件</summary>
        protected override void OnTap(GestureEventArgs e)
        {
            // Taps are handled only in the edit styles while the control is enabled and not
            // locked; in the view styles nothing happens and the base handler is not called.
            if (this.Enabled && !this.Locked && (this.ItemStyle == ListOptionsItemStyle.TextEdit || this.ItemStyle == ListOptionsItemStyle.ImageEdit ))
            {
                // The touch sound plays for any accepted tap, even one that lands outside every
                // cell.
                Utils.TouchingSound();
                int index = GetOption(e.X, e.Y);
                // A miss gives -1, and taps on disabled options are dropped without changing the
                // selection.
                if (index != -1 && OptionEnables[index])
                {
                    // Draws the tapped cell straight onto the screen for quick feedback; the
                    // SelectedIndex change below then refreshes the whole control.
                    DrawOption(index, false);
                    // The event fires only on a real change, so tapping the already-selected
                    // option raises nothing.
                    if (index != this.SelectedIndex)
                    {
                        this.SelectedIndex = index;
                        if (this.OnOptionsSelectedChanged != null)
                            OnOptionsSelectedChanged(this, EventArgs.Empty);
                    }
                }
                base.OnTap(e);
            }
        }

        /// <summary>获取索引编号</summary>
        private int GetOption(int x, int y)
        {
            Point p = new Point(x, y);
            // Linear hit test in index order; cells do not overlap, so at most one matches.
            for (int i = 0; i < _DestRects.Length; i++)
            {
                if (_DestRects[i].Contains(p))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>绘制选择项</summary>
        private void DrawOption(int i, bool active)
        {
            // Ignores indexes outside the current option count so a stale index cannot read past
            // _DestRects.
            if (i < 0 || i >= OptionCount) return;

            // Builds the cell off-screen at cell size, so drawing coordinates start at 0,0 and
            // only the final copy uses the cell's position.
            Bitmap bitmap = new Bitmap(_DestRects[i].Width, _DestRects[i].Height);
            Graphics g = Graphics.FromImage(bitmap);
            g.Clear(BackColor);

            // The cell background uses the active image only when this cell is the current
            // SelectedIndex.
            Image image = GetOptionImage(i, SelectedIndex == i ? true : false);
            if (image != null) GraphicsHelper.DrawImage(g, image, new Rectangle(0, 0, _DestRects[i].Width, _DestRects[i].Height), Alignment.MiddleCenter);
            if (this.ItemStyle == ListOptionsItemStyle.ImageEdit)
            {
                Image itemImage = null;
                if (this.OptionImages != null && i < this.OptionImages.Length)
                    itemImage = this.OptionImages[i];
                if (itemImage != null)
                {
                    GraphicsHelper.DrawImageWithDefaultColorKey(g, itemImage, new Rectangle(0, 0, _DestRects[i].Width, _DestRects[i].Height), Alignment.MiddleCenter);
                }
            }
            else
            {
                string[] texts = this.OptionsTexts;
                string txt = string.Empty;
                if (texts != null && i < texts.Length) txt = texts[i];
                // Enabled options use the item text colour, disabled ones the plain ForeColor,
                // matching DrawEditOptions.
                Color dfColor = OptionEnables[i] ? this.optionItemTextColor : ForeColor;

                GraphicsHelper.DrawString(g, txt, TextFont, dfColor, new Rectangle(0, 0, _DestRects[i].Width, _DestRects[i].Height), Alignment.MiddleCenter, true);
            }

            // Draws on a Graphics taken from the control window rather than through a paint event,
            // so the cell changes without waiting for the next paint.
            Graphics grp = CreateGraphics();
            grp.DrawImage(bitmap, _DestRects[i].Left, _DestRects[i].Top);
            grp.Dispose();

            g.Dispose();
            bitmap.Dispose();
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            // The whole control is composed in a bitmap and copied in one step, which together
            // with the empty OnPaintBackground keeps the strip from flickering.
            Bitmap bitmap = new Bitmap(Width, Height);
            Graphics g = Graphics.FromImage(bitmap);
            g.Clear(BackColor);

            if (Border)
            {
                Pen aPen = new Pen(BorderColor, this.BorderWidth);
                // Lines are inset by half the pen width, rounded up, so thick pens stay inside the
                // control. For example, width 3 puts the top line at y 2 and the bottom at Height
                // - 2. The bottom line is always drawn when Border is on; the top one only with
                // TopBorder.
                if (TopBorder) g.DrawLine(aPen, 0, (BorderWidth + 1 )/ 2, Width, (BorderWidth + 1) / 2);
                g.DrawLine(aPen, 0, Height - (BorderWidth + 1) / 2, Width, Height - (BorderWidth + 1) / 2);
                aPen.Dispose();
            }

            // The head is drawn before the options, so option content paints over it where the two
            // overlap.
            OnDrawListHead(g);

            switch (this.ItemStyle)
            {
                case ListOptionsItemStyle.TextView:
                    string[] texts = OptionsTexts;
                    string str = string.Empty;
                    // View style: only the selected option's text is shown, right-aligned in the
                    // right half, 12 pixels from the edge.
                    if (texts != null && selectedIndex < texts.Length) str = texts[selectedIndex];
                    if (!string.IsNullOrEmpty(str))
                    {
                        System.Drawing.StringFormat mt = new System.Drawing.StringFormat();
                        mt.Alignment = System.Drawing.StringAlignment.Center;
                        mt.LineAlignment = System.Drawing.StringAlignment.Center;
                        GraphicsHelper.DrawString(g, str, TextFont, ForeColor, new Rectangle(Width / 2 - 12, 0, Width / 2, Height), Alignment.MiddleRight, true);
                    }
                    break;

                case ListOptionsItemStyle.ImageView:
                    Image img = null;
                    // The image is drawn at its own size, 12 pixels from the right edge and
                    // centred vertically, without scaling.
                    if (OptionImages != null && selectedIndex < OptionImages.Length)
                        img = OptionImages[selectedIndex];
                    if (img != null) GraphicsHelper.DrawImageWithDefaultColorKey(g, img, new Rectangle(Width - 12 - img.Width, (Height - img.Height) / 2, img.Width, img.Height), new Rectangle(0, 0, img.Width, img.Height));
                    break;
                case ListOptionsItemStyle.TextEdit:
                case ListOptionsItemStyle.ImageEdit:
                    // Edit styles draw every cell from _DestRects, with backgrounds, contents and
                    // keyboard highlight.
                    DrawEditOptions(g);
                    break;
            }
            e.Graphics.DrawImage(bitmap, 0, 0);
            g.Dispose(); bitmap.Dispose();
        }

        protected void OnDrawListHead(Graphics g)
        {
            // The caption starts 4 pixels in and moves right past the head image when one is
            // shown.
            int x = 4;
            int y = 0;
            int width = 0;
            if (HeadImageVisible)
            {
                if (HeadImage != null)
                {
                    Rectangle r = new Rectangle(x, (Height - HeadImage.Height) / 2, HeadImage.Width, HeadImage.Height);
                    GraphicsHelper.DrawImageWithDefaultColorKey(g, HeadImage, r, new Rectangle(0, 0, HeadImage.Width, HeadImage.Height));
                    // An image 40 pixels wide moves the caption to x = 4 + 40 + 14 = 58; with no
                    // image the same 54-pixel slot is reserved, so captions line up across rows.
                    x += HeadImage.Width + 14;
                }
                else x += 54;

                width = Width - x;
            }
            else
            {
                // Without a head image the caption may take the left half of the control.
                x = 8;
                width = Width / 2;
            }

            //纵向排列
            SizeF sz = g.MeasureString(" ", this.Font);
            // The height of a single space in the head font centres one line of text vertically.
            y = (int)((Height - sz.Height) / 2);

            Rectangle rt = new Rectangle(x, y, width, (int)sz.Height);
            string txt = HeadText;
            if (!string.IsNullOrEmpty(txt))
            {
                bool createTempFont = false;
                Font ft = this.Font;
                SizeF szx = g.MeasureString(txt, ft);
                if (AutoAdjustmentFont)
                {
                    // Shrinks one point per pass while the caption is wider than 95% of its
                    // rectangle. The size check comes before shrinking, so starting at 14 the loop
                    // can stop at 8 points at most.
                    while (szx.Width > rt.Width * 0.95f)
                    {
                        if (ft.Size < 9f) break;
                        Font oldFont = ft;
                        ft = new Font(ft.Name, ft.Size - 1, ft.Style);
                        // Each intermediate font this loop made is disposed once replaced; the
                        // control's own Font is never disposed here.
                        if (createTempFont)
                        {
                            oldFont.Dispose();
                            oldFont = null;
                        }
                        createTempFont = true;
                        szx = g.MeasureString(txt, ft);
                    }
                }

                System.Drawing.StringFormat mt = new System.Drawing.StringFormat();
                mt.Alignment = System.Drawing.StringAlignment.Near;
                using (Brush brush = new SolidBrush(ForeColor))
                {
                    g.DrawString(txt, ft, brush, rt, mt);
                }

                // Only a font created by the shrink loop is released; the control's Font is left
                // alone.
                if (createTempFont)
                {
                    ft.Dispose();
                    ft = null;
                }
            }
        }

        static ucListOptionsItem() {
            // Each count gets a left cap, right cap and, for three or four options, middle pieces.
            // The same middle image serves both inner cells of the four-option strip.
            Image[] arr = new Image[4];
            arr[0] = Resources.ImagesManager.Window.ListOptionsItem_Left;
            arr[1] = Resources.ImagesManager.Window.ListOptionsItem_Middle;
            arr[2] = Resources.ImagesManager.Window.ListOptionsItem_Middle;
            arr[3] = Resources.ImagesManager.Window.ListOptionsItem_Right;
            ucListOptionsItem.FourOptionImages = arr;
            arr = new Image[4];
            arr[0] = Resources.ImagesManager.Window.ListOptionsItem_LeftActive;
            arr[1] = Resources.ImagesManager.Window.ListOptionsItem_MiddleActive;
            arr[2] = Resources.ImagesManager.Window.ListOptionsItem_MiddleActive;
            arr[3] = Resources.ImagesManager.Window.ListOptionsItem_RightActive;
            ucListOptionsItem.FourOptionActiveImages = arr;
            arr = new Image[3];
            arr[0] = Resources.ImagesManager.Window.ListOptionsItem_Left;
            arr[1] = Resources.ImagesManager.Window.ListOptionsItem_Middle;
            arr[2] = Resources.ImagesManager.Window.ListOptionsItem_Right;
            ucListOptionsItem.ThreeOptionImages = arr;
            arr = new Image[3];
            arr[0] = Resources.ImagesManager.Window.ListOptionsItem_LeftActive;
            arr[1] = Resources.ImagesManager.Window.ListOptionsItem_MiddleActive;
            arr[2] = Resources.ImagesManager.Window.ListOptionsItem_RightActive;
            ucListOptionsItem.ThreeOptionActiveImages = arr;
            arr = new Image[2];
            arr[0] = Resources.ImagesManager.Window.ListOptionsItem_Left;
            arr[1] = Resources.ImagesManager.Window.ListOptionsItem_Right;
            ucListOptionsItem.TwoOptionImages = arr;
            arr = new Image[2];
            arr[0] = Resources.ImagesManager.Window.ListOptionsItem_LeftActive;
            arr[1] = Resources.ImagesManager.Window.ListOptionsItem_RightActive;
            ucListOptionsItem.TwoOptionActiveImages = arr;
        }
        /// <summary>
        /// Shared by every instance and indexed by option number; GetOptionImage picks the set by
        /// OptionCount.
        /// </summary>
        private static System.Drawing.Image[] FourOptionImages;
        private static System.Drawing.Image[] FourOptionActiveImages;
        private static System.Drawing.Image[] ThreeOptionImages;
        private static System.Drawing.Image[] ThreeOptionActiveImages;
        private static System.Drawing.Image[] TwoOptionImages;
        private static System.Drawing.Image[] TwoOptionActiveImages;

        private void DrawEditOptions(Graphics g)
        {
            string[] texts = this.OptionsTexts;

            System.Drawing.StringFormat mt = new System.Drawing.StringFormat();
            mt.Alignment = System.Drawing.StringAlignment.Center;
            mt.LineAlignment = System.Drawing.StringAlignment.Center;

            for (int i = 0; i < this.OptionCount; i++)
            {
                // The selected cell gets the active background, all others the normal one.
                if (i != this.selectedIndex)
                {
                    Image image = this.GetOptionImage(i, false);
                    if (image != null) GraphicsHelper.DrawImage(g, image, this._DestRects[i], Alignment.MiddleCenter);
                }
                else
                {
                    Image image = this.GetOptionImage(i, true);
                    if (image != null) GraphicsHelper.DrawImage(g, image, this._DestRects[i], Alignment.MiddleCenter);
                }

                //绘制选项文字
                if (this.ItemStyle == ListOptionsItemStyle.ImageEdit)
                {
                    Image itemImage = this.OptionImages == null || i >= this.OptionImages.Length ? null : this.OptionImages[i];
                    if (itemImage != null)
                    {
                        //选项不可用,则以灰度显示
                        if (!OptionEnables[i])
                        {
                            // A disabled image option is drawn from a grayscale copy, which is
                            // disposed right after drawing.
                            Bitmap bmt = BRILERO.Windows.Drawing.ImageConverter.ConvertToGray(itemImage);
                            GraphicsHelper.DrawImageWithDefaultColorKey(g, bmt, this._DestRects[i], Alignment.MiddleCenter);
                            bmt.Dispose();
                        }
                        else GraphicsHelper.DrawImageWithDefaultColorKey(g, itemImage, this._DestRects[i], Alignment.MiddleCenter);

                    }
                }
                else
                {
                    // Missing or short text arrays give empty labels rather than an index error.
                    string txt = texts == null || i >= texts.Length ? string.Empty : texts[i];
                    Color dfColor = OptionEnables[i] ? this.optionItemTextColor : ForeColor;
                    GraphicsHelper.DrawString(g, txt, TextFont, dfColor, this._DestRects[i], Alignment.MiddleCenter, true);
                }

                //已选定,并按了键盘上的方向键.....
                if (Selected && _KeyboardSelectedIndex == i)
                {
                    // The keyboard ring shows only while the control is Selected, on the cell at
                    // _KeyboardSelectedIndex.
                    GraphicsHelper.DrawHollowRoundRectangle(g, System.Drawing.Drawing2D.DashStyle.Solid, 2, Resources.ThemesManager.Theme.LabelBoxSelectedBorderClr, this._DestRects[i], 24, 24);
                }
            }
        }

        private Image GetOptionImage(int i, bool isActive)
        {
            Image image = null;
            switch (this.OptionCount)
            {
                case 2:
                    // An index past the count returns null, and callers then skip the background.
                    image = i >= 2 ? null : isActive ? TwoOptionActiveImages[i] : TwoOptionImages[i];
                    break;
                case 3:
                    image = i >= 3 ? null : isActive ? ThreeOptionActiveImages[i] : ThreeOptionImages[i];
                    break;
                // Any count other than 2 or 3 falls back to the four-image set.
                default:
                case 4:
                    image = i >= 4 ? null : isActive ? FourOptionActiveImages[i] : FourOptionImages[i];
                    break;
            }
            return image;
        }

        /// <summary>
        /// Left empty because OnPaint fills every pixel from its own bitmap, so a separate
        /// background erase would only cause flicker.
        /// </summary>
        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
        }

        #endregion

        #region 选定事件
        /// <summary>
        /// Cell the keyboard highlight sits on, separate from SelectedIndex; it changes only
        /// through keys or the Selected setter.
        /// </summary>
        protected int _KeyboardSelectedIndex = 0;

        private bool ShouldSerializeSelected()
        {
            return false;
        }

        /// <summary>获取或设置选项是否选定</summary>
        public override bool Selected {
            get { return base.Selected;  }
            set
            {
                if (this.Selected != value)
                {
                    // Every selection change moves the keyboard highlight back to the first cell.
                    _KeyboardSelectedIndex = 0;
                    base.Selected = value;
                }
            }
        }

        /// <summary>键盘放开事件</summary>
        /// <param name="e">键盘按下放开参数</param>
        public override bool ProcessKeyUp(XKeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.D1:
                case Keys.D2:
                case Keys.D3:
                case Keys.D4:
                    e.Handled = true;
                    // D1 to D4 map to indexes 0 to 3, for example D3 gives 2. An index at or past
                    // OptionCount is clamped to the last cell, so D4 with two options gives 1.
                    _KeyboardSelectedIndex = (int)e.KeyCode - (int)Keys.D0 - 1;
                    if (_KeyboardSelectedIndex < 0 || _KeyboardSelectedIndex >= OptionCount)
                        _KeyboardSelectedIndex = OptionCount - 1;
                    Refresh();
                    break;
                case Keys.D0:
                    e.Handled = true;
                    _KeyboardSelectedIndex = 0;
                    Refresh();
                    break;
                case Keys.Decimal:
                    e.Handled = true;
                    // 11 is always past the largest count of 4, so the check below always moves
                    // the highlight to the last option.
                    _KeyboardSelectedIndex = 11;
                    if (_KeyboardSelectedIndex < 0 || _KeyboardSelectedIndex > OptionCount-1)
                        _KeyboardSelectedIndex = OptionCount - 1;
                    Refresh();
                    break;
                case Keys.Left:
                case Keys.Up:
                    // Moving left past the first cell resets to 0 and leaves the key unhandled, so
                    // it reaches whoever processes unhandled keys.
                    _KeyboardSelectedIndex--;
                    if (_KeyboardSelectedIndex >= 0 && _KeyboardSelectedIndex < OptionCount)
                    {
                        e.Handled = true;
                        Refresh();
                    }
                    else _KeyboardSelectedIndex = 0;
                    break;
                case Keys.Right:
                case Keys.Down:
                    // Moving right past the last cell goes back to 0 without a repaint and leaves
                    // the key unhandled.
                    _KeyboardSelectedIndex++;
                    if (_KeyboardSelectedIndex >= 0 && _KeyboardSelectedIndex < OptionCount)
                    {
                        e.Handled = true;
                        Refresh();
                    }
                    else _KeyboardSelectedIndex = 0;
                    break;
                case Keys.Enter:
                    if (_KeyboardSelectedIndex >= 0 && _KeyboardSelectedIndex < OptionCount)
                    {
                        e.Handled = true;
                        if (Enabled)
                        {
                            // Passes the window handle and the cell's top-left corner shifted by
                            // the control's Location to Utils.OnTouch, but only while the control
                            // is enabled; the key counts as handled either way.
                            Utils.OnTouch(Handle, _DestRects[_KeyboardSelectedIndex].X + this.Location.X, _DestRects[_KeyboardSelectedIndex].Y + this.Location.Y);
                        }
                    }
                    break;
                default: break;
            }
            // Keys not listed above fall through to the default case, stay unhandled, and return
            // false.
            return e.Handled;
        }
        #endregion
    }
}
