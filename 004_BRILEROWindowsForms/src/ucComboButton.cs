/*
 * Shows a rounded box with a head text, an optional small value text on the head row, and the
 * selected option's text or image; tapping it opens a popup form with one radio item per option.
 * The popup is built from OptionsCount, OptionsTexts, OptionImages and SelectedIndex at the moment
 * it is created, so options should be assigned before the first tap. Choosing a different item
 * writes SelectedIndex back and raises OnOptionsSelectedChanged. The Active flag and the private
 * IsDropDowning flag together decide the highlight colors in OnPaint, and the popup clears
 * IsDropDowning when it is deactivated.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SelreFen.OS;
using SelreFen.Windows.Forms;
using Resources;

namespace BRILERO.Windows.Forms
{
    /// <summary>
    /// It is control which imitates combobox of iOS.
    /// </summary>
    public class ucComboButton : ucBaseControl
    {
        /// <summary>
        /// Occurs when the selected option is changed by the user.
        /// </summary>
        public event OnOptionsSelectedChangedHandler OnOptionsSelectedChanged
        {
            // Handlers are stored in the private onOptionsSelectedChanged field, which the nested
            // popup form invokes directly after the user taps an option other than the current
            // one.
            add
            {
                this.onOptionsSelectedChanged += value;
            }
            remove
            {
                this.onOptionsSelectedChanged -= value;
            }
        }

        #region Public Properties

        /// <summary>
        /// Gets and sets the associate data.
        /// </summary>
        public object BindingObject
        {
            get
            {
                return this.bindingObject;
            }
            set
            {
                this.bindingObject = value;
            }
        }

        /// <summary>
        /// The Windows Forms designer calls each ShouldSerializeX method to decide whether to write
        /// property X into designer code; the ones here that return false keep their property out
        /// of it.
        /// </summary>
        private bool ShouldSerializeBindingObject()
        {
            return (this.BindingObject != null);
        }

        /// <summary>
        /// Sets or gets whether the control is surrounded by grey border for prompting to user.
        /// </summary>
        public bool Active
        {
            get
            {
                return this.active;
            }
            set
            {
                // The repaint only happens on a real change, and it is skipped while the popup is
                // open, because the highlight then follows IsDropDowning and its setter repaints
                // when the popup closes.
                if (this.active != value)
                {
                    this.active = value;
                    if (!this.IsDropDowning)
                    {
                        this.Refresh();
                    }
                }
            }
        }

        private bool ShouldSerializeActive()
        {
            return false;
        }

        /// <summary>
        /// Gets and sets the background color.
        /// </summary>
        public Color BoxBackColor
        {
            get
            {
                return this._BoxBackColor;
            }
            set
            {
                this._BoxBackColor = value;
            }
        }

        private bool ShouldSerializeBoxBackColor()
        {
            return false;
        }

        private bool ShouldSerializeFont()
        {
            // The control font is written only when it differs from the 16 point bold Lucida Sans
            // Unicode font that the constructor assigns.
            return !(this.Font.Name.Equals("Lucida Sans Unicode") && this.Font.Size == 16F && this.Font.Style == FontStyle.Bold);
        }

        /// <summary>
        /// Gets or sets the font which used to draw text in control.
        /// </summary>
        public Font TextFont
        {
            get { return this.textFont; }
            set
            {
                // At design time the setter does nothing, so the new value is not stored.
                if (!ucBaseControl.IsDesignMode)
                {
                    if (this.textFont != value)
                    {
                        Font oldValue = this.textFont;
                        this.textFont = value;
                        // A replaced font is disposed unless it appears in the theme's
                        // StaticFontList; listed fonts are left as they are.
                        if (oldValue != null)
                            if (!Resources.ThemesManager.Theme.StaticFontList.Contains(oldValue))
                            {
                                oldValue.Dispose();
                                oldValue = null;
                            }
                    }
                }
            }
        }

        private bool ShouldSerializeTextFont()
        {
            return !(this.textFont.Name.Equals("Lucida Sans Unicode") && this.textFont.Size == 16F && this.textFont.Style == FontStyle.Bold);
        }

        /// <summary>
        /// Gets or sets the head text which display in control for instruction.
        /// </summary>
        public string HeadText
        {
            get
            {
                // A non-empty keyword takes priority: if it resolves to a non-empty string, that
                // string is shown, otherwise the stored headText is returned, for example a
                // keyword missing from the string table falls back to the plain text.
                if (!string.IsNullOrEmpty(this.LocalizableHeadTextKeyword))
                {
                    string result = Resources.StringsManager.GetString(this.LocalizableHeadTextKeyword);
                    if (!string.IsNullOrEmpty(result)) return result;
                }
                return this.headText;
            }
            set
            {
                this.headText = value;
            }
        }

        private bool ShouldSerializeHeadText()
        {
            return !string.IsNullOrEmpty(this.HeadText);
        }

        /// <summary>
        /// Gets or sets the localizable head text keyword which display in control for instruction.
        /// </summary>
        public string LocalizableHeadTextKeyword
        {
            get
            {
                return this.localHeadTextKeyword;
            }
            set
            {
                // Refresh runs on every assignment, even when the value is unchanged.
                this.localHeadTextKeyword = value;
                this.Refresh();
            }
        }

        private bool ShouldSerializeLocalizableTextKeyword()
        {
            return !string.IsNullOrEmpty(this.LocalizableHeadTextKeyword);
        }

        /// <summary>
        /// Gets or sets the text which display in control smaller back text.
        /// </summary>
        public string TopValueText
        {
            get
            {
                return this._topValueText;
            }
            set
            {
                this._topValueText = value;
                this.Refresh();
            }
        }

        private bool ShouldSerializeTopValueText()
        {
            return !string.IsNullOrEmpty(this._topValueText);
        }

        /// <summary>
        /// Gets or sets the compliance size of the specified point
        /// </summary>
        public int TextPadding
        {
            get
            {
                return this._TextPadding;
            }
            set
            {
                this._TextPadding = value;
            }
        }

        private bool ShouldSerializeTextPadding()
        {
            return false;
        }

        /// <summary>
        /// Gets or sets the height of text.
        /// </summary>
        public int TextHeight
        {
            get { return this.textHeight; }
            set { this.textHeight = value; }
        }

        /// <summary>
        /// Gets or sets whether auto adjust font for text.
        /// </summary>
        public bool AutoAdjustmentFont
        {
            get
            {
                return this.autoAdjustmentFont;
            }
            set
            {
                this.autoAdjustmentFont = value;
            }
        }

        private bool ShouldSerializeAutoAdjustmentFont()
        {
            return !this.autoAdjustmentFont;
        }

        /// <summary>
        /// Gets or sets the back color behind text.
        /// </summary>
        public Color TailTextColor
        {
            get
            {
                return this.tailTextColor;
            }
            set
            {
                this.tailTextColor = value;
            }
        }

        private bool ShouldSerializeTailTextColor()
        {
            return false;
        }

        /// <summary>
        /// Gets the count of options which can be used choose.
        /// </summary>
        public int OptionsCount { get; private set; }

        /// <summary>
        /// Gets or sets the options text which  can be used choose.
        /// </summary>
        public string[] OptionsTexts
        {
            get
            {
                // With keywords set, each read rebuilds _OptionTexts through the string manager,
                // so a translation change shows up at the next paint; an empty keyword gives an
                // empty option text.
                if (this.LocalizeableOptionsTextKeywords == null) return this._OptionTexts;
                else
                {
                    this._OptionTexts = new string[this.LocalizeableOptionsTextKeywords.Length];
                    for (int i = 0; i < this.LocalizeableOptionsTextKeywords.Length && i < this._OptionTexts.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(this.LocalizeableOptionsTextKeywords[i]))
                            this._OptionTexts[i] = Resources.StringsManager.GetString(this.LocalizeableOptionsTextKeywords[i]);
                        else
                            this._OptionTexts[i] = string.Empty;
                    }

                    return this._OptionTexts;
                }
            }
            set
            {
                // A non-null array sets OptionsCount to its length and closes any popup, so the
                // next tap builds a new popup with the new items; assigning null leaves
                // OptionsCount unchanged.
                this._OptionTexts = value;
                if (this._OptionTexts != null)
                {
                    this.OptionsCount = this._OptionTexts.Length;
                    this.CloseComboOptions();
                }
            }
        }

        private bool ShouldSerializeOptionTexts()
        {
            return this._OptionTexts != null;
        }

        /// <summary>
        /// Gets or sets the localizeable options text which  can be used choose.
        /// </summary>
        public string[] LocalizeableOptionsTextKeywords
        {
            get { return this._LocalizableOptionsTextKeywords; }
            set
            {
                // A non-empty keyword array translates all options at once and sets OptionsCount,
                // but unlike OptionsTexts it does not close an open popup; null or an empty array
                // leaves _OptionTexts and OptionsCount as they were.
                this._LocalizableOptionsTextKeywords = value;
                if (this._LocalizableOptionsTextKeywords != null && this._LocalizableOptionsTextKeywords.Length > 0)
                {
                    this._OptionTexts = new string[this._LocalizableOptionsTextKeywords.Length];
                    this.OptionsCount = this._LocalizableOptionsTextKeywords.Length;
                    for (int i = 0; i < this.LocalizeableOptionsTextKeywords.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(this.LocalizeableOptionsTextKeywords[i]))
                            this._OptionTexts[i] = Resources.StringsManager.GetString(this.LocalizeableOptionsTextKeywords[i]);
                        else
                            this._OptionTexts[i] = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the background color behind text.
        /// </summary>
        public Color OptionTextBackColor
        {
            get
            {
                return this.optionTextBackColor;
            }
            set
            {
                this.optionTextBackColor = value;
            }
        }

        private bool ShouldSerializeOptionTextBackColor()
        {
            return false;
        }

        /// <summary>
        /// Gets or sets how to align options text.
        /// </summary>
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
            // MiddleRight is the field's initial value, so only other alignments are written by
            // the designer.
            return (this.Alignment != Alignment.MiddleRight);
        }

        /// <summary>
        /// Gets or sets the options ICON which can be used choose.
        /// </summary>
        public Image[] OptionImages
        {
            get
            {
                return this._OptionImages;
            }
            set
            {
                this._OptionImages = value;
                // OptionsCount follows whichever of OptionsTexts, LocalizeableOptionsTextKeywords
                // or OptionImages was assigned last, so with three texts and then five images the
                // count is five.
                if (this._OptionImages != null)
                {
                    this.OptionsCount = this._OptionImages.Length;
                    this.CloseComboOptions();
                }
            }
        }

        private bool ShouldSerializeOptionImages()
        {
            return this._OptionImages != null;
        }

        /// <summary>
        /// Gets or sets the selected index of options.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return this._SelectedIndex;
            }
            set
            {
                // Values outside 0 to OptionsCount - 1, or equal to the current index, are ignored
                // without error; with three options, setting 3 or -1 does nothing. Since
                // OptionsCount starts at 0, an index set before any options are assigned is
                // dropped.
                if (value < this.OptionsCount && value >= 0 && this._SelectedIndex != value)
                {
                    this._SelectedIndex = value;
                    if (this.Visible)
                        this.Refresh();
                }

            }
        }

        private bool ShouldSerializeSelectedIndex()
        {
            return false;
        }

        /// <summary>
        /// Gets and sets whether to have ellipsis.
        /// </summary>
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
            return isEllipsis;
        }
        #endregion

        #region Protected methods of base
        /// <summary>
        /// Releases all resources used by this that use.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                // Setting OptionImages and OptionsTexts to null here does not reset OptionsCount,
                // and the LocalizableHeadTextKeyword assignment triggers a Refresh. Any exception
                // from this cleanup is swallowed, and base.Dispose still runs in the finally
                // block.
                if (disposing)
                {
                    this.bindingObject = null;

                    this.OptionImages = null;
                    this.headText = string.Empty;
                    this.OptionsTexts = null;
                    this.LocalizableHeadTextKeyword = string.Empty;
                    // The same ownership rule as the TextFont setter applies: a font listed in the
                    // theme's StaticFontList is not disposed.
                    if (!ucBaseControl.IsDesignMode)
                        if (this.textFont != null)
                            if (!Resources.ThemesManager.Theme.StaticFontList.Contains(this.textFont))
                            {
                                this.textFont.Dispose();
                                this.textFont = null;
                            }

                    this.CloseComboOptions();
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
        #region Overrides of draw  and user-input
        /// <summary>
        /// Overrides the OnPaintBackground method.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaintBackground(PaintEventArgs e) { }

        /// <summary>
        /// Overrides the OnPaint method.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Everything is drawn into an off-screen bitmap and copied to the screen once, which
            // is why OnPaintBackground is left empty: the bitmap covers the whole control.
            Bitmap _BufferBmp = new Bitmap(this.Width, this.Height);
            Graphics g = Graphics.FromImage(_BufferBmp);

            // With the default Width 360, TextPadding 10, TextHeight 30 and Height 60, runwidth is
            // 340, the head row is (10, 0, 340, 30) and the option row is (10, 30, 340, 30).
            int runwidth = this.Width - 2 * this.TextPadding;

            Rectangle rectBoxHead = new Rectangle(this.TextPadding, 0, runwidth, this.TextHeight);
            Rectangle rectBoxText = new Rectangle(this.TextPadding, this.TextHeight, runwidth, this.Height - this.TextHeight);

            g.Clear(this.BackColor);

            //设置控件的主要背景
            Color bcolor;

            // An open popup or an Active press both give the theme's active back color; otherwise
            // BoxBackColor is used.
            if (this.IsDropDowning)
            {
                bcolor = Resources.ThemesManager.Theme.LabelBoxActivedBackColor;
            }
            else
            {
                bcolor = Active ? Resources.ThemesManager.Theme.LabelBoxActivedBackColor : this.BoxBackColor;
            }


            // The rounded box is drawn over the full control area in bcolor, on top of the cleared
            // BackColor, so the corners show BackColor.
            Native.RoundRect(g, DashStyle.Solid, 1, bcolor, bcolor, new Rectangle(0, 0, this.Width, this.Height), 8, 8);


            // HeadText is read once, because its getter may perform a string-table lookup.
            string _HeadText = this.HeadText;
            //设置漂浮头文字
            if (!string.IsNullOrEmpty(_HeadText))
            {
                Color fcolor;
                if (this.Enabled)
                {
                    if (this.IsDropDowning)
                        fcolor = Resources.ThemesManager.Theme.LabelBoxTextActivedForeClr;
                    else
                        fcolor = Active ? Resources.ThemesManager.Theme.LabelBoxTextActivedForeClr : this.ForeColor;

                }
                else
                    fcolor = Resources.ThemesManager.Theme.LabelBoxTextDisabledForeClr;
                // The head text uses the control's Font and is always left-aligned, while the
                // value and option texts below use TextFont.
                GraphicsHelper.DrawString(g, _HeadText, this.Font, fcolor, rectBoxHead, Alignment.MiddleLeft, this.AutoAdjustmentFont, this.IsEllipsis);
            }

            // One color serves both the top value text and the option text: the disabled color
            // when disabled, the active color while the popup is open or Active is set, and
            // TailTextColor otherwise.
            Color color;
            if (this.Enabled)
            {
                if (this.IsDropDowning)
                    color = Resources.ThemesManager.Theme.LabelBoxTextActivedForeClr;
                else
                    color = Active ? Resources.ThemesManager.Theme.LabelBoxTextActivedForeClr : this.TailTextColor;

            }
            else
                color = Resources.ThemesManager.Theme.LabelBoxTextDisabledForeClr;


            //绘制背后的小文本
            if (!string.IsNullOrEmpty(this.TopValueText))
            {
                // The value text shares the head row but is right-aligned, so it sits opposite the
                // head text.
                GraphicsHelper.DrawString(g, this.TopValueText, this.TextFont, color, rectBoxHead, Alignment.MiddleRight, this.AutoAdjustmentFont, this.IsEllipsis);
            }

            //绘制漂浮可选文字
            string[] optionTemp = this.OptionsTexts;

            string optionText = string.Empty;

            // Only the upper bound is checked here, because the SelectedIndex setter never accepts
            // negative values.
            if (optionTemp != null && this.SelectedIndex < optionTemp.Length)
                optionText = optionTemp[this.SelectedIndex];

            if (!string.IsNullOrEmpty(optionText))
            {
                GraphicsHelper.DrawString(g, optionText, this.TextFont, color, rectBoxText, this.Alignment, this.AutoAdjustmentFont, this.IsEllipsis);
            }

            // The image's right edge is placed 20 pixels from the control's right edge, with its
            // top at TextHeight; for a 360 wide control and a 32 wide image it is drawn at x 308,
            // y 30.
            if (this.OptionImages != null && this.SelectedIndex < this.OptionImages.Length)
            {
                Image img = this.OptionImages[this.SelectedIndex];
                GraphicsHelper.DrawImageWithDefaultColorKey(g, img, new Rectangle(this.Width - img.Width - 20, this.TextHeight, img.Width, img.Height));
            }


            // The selection border is drawn only while the popup is closed, 2 pixels wide and
            // inset by 1 pixel so it stays inside the control.
            if (this.Selected && !this.IsDropDowning)
            {
                GraphicsHelper.DrawHollowRoundRectangle(g, DashStyle.Solid, 2, SelectedBorderColor, new Rectangle(this.ClientRectangle.X + 1, this.ClientRectangle.Y + 1, this.ClientRectangle.Width - 2, this.ClientRectangle.Height - 2), 24, 24);
            }


            e.Graphics.DrawImage(_BufferBmp, 0, 0);

            g.Dispose();
            _BufferBmp.Dispose();
        }

        /// <summary>
        /// This static field is read from the theme once, when the type is initialized, so later
        /// theme changes do not affect it.
        /// </summary>
        private static Color SelectedBorderColor = Resources.ThemesManager.Theme.LabelBoxSelectedBorderClr;


        /// <summary>
        /// Overrides the OnTap method.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnTap(GestureEventArgs e)
        {
            // IsDropDowning is set before the popup is shown; its setter repaints only when going
            // from true to false, so this step does not repaint.
            if (this.Enabled && !this.Locked)
            {
                Utils.TouchingSound();
                this.IsDropDowning = true;
                this.ShowComboOptions();
            }
        }


        /// <summary>
        /// Overrides the OnMouseDown method.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Press and release toggle Active as touch feedback; while the popup is open, the
            // Active setter changes the flag without repainting.
            if (this.Enabled && !this.Locked)
            {
                this.Active = true;
                base.OnMouseDown(e);
            }

        }

        /// <summary>
        /// Overrides the OnMouseUp method.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (this.Enabled && !this.Locked)
            {
                this.Active = false;
                base.OnMouseUp(e);
            }
        }

        /// <summary>
        /// Overrides the OnHold method.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnHold(GestureEventArgs e)
        {
            // Unlike the tap and mouse handlers, hold checks only Locked, not Enabled.
            if (!this.Locked)
            {
                Utils.TouchingSound();
                this.Active = true;
                base.OnHold(e);
            }
        }
        #endregion
        #endregion

        #region Private methods and fields
        private bool _IsDropDowning = false;

        /// <summary>
        /// Marks that the popup is open, which overrides Active in OnPaint's color choices.
        /// </summary>
        private bool IsDropDowning
        {
            get
            {
                return this._IsDropDowning;
            }
            set
            {
                // When changing from true to false, Active is cleared while _IsDropDowning is
                // still true, so the Active setter skips its own repaint; a single Refresh then
                // runs after the field is updated, so OnPaint sees the closed state.
                bool needRefresh = false;
                if (this._IsDropDowning != value)
                {
                    if (this.IsDropDowning)
                    {
                        this.Active = false;
                        needRefresh = true;
                    }
                    this._IsDropDowning = value;
                    if (needRefresh)
                    {
                        this.Refresh();
                    }
                }
            }
        }

        private OnOptionsSelectedChangedHandler onOptionsSelectedChanged = null;
        private object bindingObject = null;
        private bool active = false;
        private Color _BoxBackColor = Resources.ThemesManager.Theme.LabelBoxBackColor;
        /// <summary>
        /// This default must match the font compared in ShouldSerializeTextFont.
        /// </summary>
        private Font textFont = new Font("Lucida Sans Unicode", 16F, FontStyle.Bold);
        private string headText = null;
        private string localHeadTextKeyword = string.Empty;
        private string _topValueText = string.Empty;
        private int _TextPadding = 10;
        private int textHeight = 30;
        private bool autoAdjustmentFont = true;
        private Color tailTextColor = Resources.ThemesManager.Theme.ListComboItemTailTextClor;
        private string[] _OptionTexts = null;
        private string[] _LocalizableOptionsTextKeywords = null;
        private Color optionTextBackColor = Resources.ThemesManager.Theme.ListComboItemOptionsBackColor;
        private Alignment alignment = Alignment.MiddleRight;
        private Image[] _OptionImages = null;
        private int _SelectedIndex = 0;

        private bool isEllipsis = false;
        /// <summary>
        /// Holds the cached popup; null means the next tap creates a new one from the current
        /// options.
        /// </summary>
        private ComboButtonOptionsForm OptionsForm = null;
        /// <summary>
        /// Initialization.
        /// </summary>
        public ucComboButton()
        {
            this.SuspendLayout();

            // 360 by 60 with the default TextHeight of 30 gives the head row and the option row 30
            // pixels each.
            this.Size = new Size(360, 60);
            this.BackColor = Resources.ThemesManager.Theme.WorkspaceBackClr;
            this.ForeColor = Resources.ThemesManager.Theme.LabelBoxHeadTextForeClr;
            this.Font = new Font("Lucida Sans Unicode", 16F, FontStyle.Bold);
            this.ResumeLayout(false);
        }

        private void ShowComboOptions()
        {
            // A cached popup is reused with the items it built when it was created, so option
            // changes rely on CloseComboOptions clearing this field to force a rebuild.
            if (this.OptionsForm == null)
                this.OptionsForm = new ComboButtonOptionsForm(this);

            this.OptionsForm.Show(this);
        }

        private void CloseComboOptions()
        {
            // Errors from Close are swallowed, and the field is cleared whatever happens.
            try
            {
                if (this.OptionsForm != null)
                {
                    this.OptionsForm.Close();
                }
            }
            catch
            {
            }
            finally
            {
                this.OptionsForm = null;
            }

        }

        #region Private classes

        /// <summary>
        /// Popup that lists the options below the button, or above it when there is more room
        /// there, and writes the chosen index back to the owning ucComboButton.
        /// </summary>
        private class ComboButtonOptionsForm : ucPopupForm
        {
            private ucComboButton ListComboItem { get; set; }
            private int ItemHeight
            {
                get;
                set;
            }

            private int ItemWidth
            {
                get;
                set;
            }

            private int BorderWidth { get; set; }

            public ComboButtonOptionsForm(ucComboButton listComboItem)
            {
                this.ListComboItem = listComboItem;
                this.ItemHeight = 55;
                // Buttons wider than 400 pixels get a popup of half their width, so 600 gives 300,
                // while 360 keeps 360.
                this.ItemWidth = this.ListComboItem.Width > 400 ? this.ListComboItem.Width / 2 : this.ListComboItem.Width;
                this.BorderWidth = 0;
                this.ForeColor = Resources.ThemesManager.Theme.ListComboItemOptionsForeColor;
                this.BackColor = Resources.ThemesManager.Theme.ListComboItemOptionsBackColor;
                // With ItemHeight 55 and BorderWidth 0, four options give a 220 pixel tall popup.
                this.Height = this.ListComboItem.OptionsCount * this.ItemHeight + this.BorderWidth;
                this.Width = this.ItemWidth + 2 * this.BorderWidth;
                // leftPos right-aligns the popup with the button, for example 600 - 300 = 300; a
                // popup wider than the button is clamped to start at the button's left edge.
                int leftPos = this.ListComboItem.Width - this.Width;
                Point pt = this.ListComboItem.PointToScreen(new Point(leftPos < 0 ? 0 : leftPos, this.ListComboItem.Height));//receive Point
                int startTop = 0;
                if (!this.Location.Equals(pt))
                {
                    // exceptCapacity is the screen space below the button. The popup flips above
                    // only if it does not fit below and the space below is less than the space
                    // above; with a 768 high screen, pt.Y 700, a 60 high button and a 220 high
                    // popup, the space below is 68 against 640 above, so Y becomes 700 - 60 - 220
                    // = 420.
                    int exceptCapacity = Utils.ScreenRectangle.Height - pt.Y;
                    if (exceptCapacity < this.Height && exceptCapacity < pt.Y - this.ListComboItem.Height)
                    {
                        pt.Y = pt.Y - this.ListComboItem.Height - this.Height;
                        startTop = this.BorderWidth;
                    }
                    this.Location = pt;
                }
                Point pt1 = this.ListComboItem.PointToScreen(new Point(leftPos < 0 ? 0 : leftPos, this.ListComboItem.Height));
                // pt1 recomputes the point under the button, so after a flip the test still
                // measures the space above from there. If the popup fits neither way, or its top
                // would be above 60, it is pinned at Y 62.
                if ((this.Height > Utils.ScreenRectangle.Height - pt.Y && this.Height > pt1.Y - 60) || this.Location.Y < 60)
                    this.Location = new Point(this.Location.X, 62);
                // One radio item is created per option, and its Tag holds the option index that
                // item_Tapped reads back. Texts take precedence over images, and an item gets
                // neither when both arrays are null.
                for (int i = 0; i < this.ListComboItem.OptionsCount; i++)
                {
                    ucRadioItem radioItem = new ucRadioItem();
                    radioItem.Tag = i;
                    radioItem.Tapped += new EventHandler(item_Tapped);
                    radioItem.Size = new Size(this.ItemWidth, this.ItemHeight);
                    radioItem.Location = new Point(this.BorderWidth, i * this.ItemHeight + startTop);
                    radioItem.ImageAlignment = Alignment.MiddleLeft;
                    if (this.ListComboItem.OptionsTexts != null)
                        radioItem.Text = this.ListComboItem.OptionsTexts[i];
                    else if (this.ListComboItem.OptionImages != null)
                    {
                        radioItem.CheckedImage = radioItem.UnCheckedImage = this.ListComboItem.OptionImages[i];
                        radioItem.TextImageRelationStyle = TextImageRelationStyle.Overlay;
                    }
                    radioItem.BorderWidth = 1;

                    if (i == this.ListComboItem.SelectedIndex) radioItem.Checked = true;
                    else radioItem.Checked = false;

                    radioItem.BorderColor = Resources.ThemesManager.Theme.ListComboItemOptionsSeparateLineColor;
                    radioItem.TextAlignment = Alignment.MiddleRight;
                    // The last item has no border, so no separator line is drawn under it.
                    if (i == this.ListComboItem.OptionsCount - 1)
                    {
                        radioItem.Border = false;
                    }

                    radioItem.SetSelectedFeatures(i, 0);
                    radioItem.Parent = this;
                }
            }

            /// <summary>
            /// The event is raised only when the index actually changes, and its sender is this
            /// popup form, not the button. OptionsForm is cleared after Close so the next tap
            /// builds a fresh popup.
            /// </summary>
            void item_Tapped(object sender, EventArgs e)
            {
                ucRadioItem _RadioItem = sender as ucRadioItem;
                int idx = (int)_RadioItem.Tag;
                if (idx != this.ListComboItem.SelectedIndex)
                {
                    this.ListComboItem.SelectedIndex = idx;
                    if (this.ListComboItem.onOptionsSelectedChanged != null)
                        this.ListComboItem.onOptionsSelectedChanged(this, EventArgs.Empty);
                }
                this.Close();
                this.ListComboItem.OptionsForm = null;
            }

            /// <summary>
            /// Losing activation ends the drop-down state on the button, which clears Active and
            /// repaints it.
            /// </summary>
            protected override void OnDeactivate(EventArgs e)
            {
                this.ListComboItem.IsDropDowning = false;
                base.OnDeactivate(e);
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                // The popup is drawn buffered like the button: a cleared background and then a
                // border rectangle whose pen width is BorderWidth.
                Bitmap _BufferBmp = new Bitmap(this.Width, this.Height);
                Graphics g = Graphics.FromImage(_BufferBmp);
                g.Clear(this.BackColor);
                Pen borderColorPen = new Pen(Resources.ThemesManager.Theme.ListComboItemOptionsBorderColor, this.BorderWidth);
                GraphicsHelper.DrawRectangle(g, borderColorPen, this.ClientRectangle);
                borderColorPen.Dispose();
                e.Graphics.DrawImage(_BufferBmp, 0, 0);
                _BufferBmp.Dispose();
                g.Dispose();
            }


            /// <summary>
            /// Keys go to the current Selection first. Escape otherwise clears the Selection, or
            /// when there is none hides the form and re-enables touch; a hidden form stays cached
            /// in OptionsForm and is shown again on the next tap. Other unhandled keys are passed
            /// to the base, whose result is not used, and the method returns true in every case.
            /// </summary>
            protected override bool ProcessKeyUp(XKeyEventArgs e)
            {
                bool retRes = false;
                if (this.Selection != null)
                {
                    retRes = this.Selection.ProcessKeyUp(e);
                }
                if (!retRes)
                {
                    Keys keyCode = e.KeyCode;
                    if (keyCode != Keys.Escape)
                    {
                    }
                    else
                    {
                        if (this.Selection != null)
                        {
                            this.Selection = null;
                        }
                        else
                        {
                            this.Hide();
                            Utils.TouchEnabled = true;
                        }
                        retRes = true;
                    }
                }
                if (!retRes)
                {
                    base.ProcessKeyUp(e);
                }

                return true;
            }
        }
        #endregion
        #endregion
    }
}
