/*
 * A two-zone toggle control. The upper zone, SwitchZoneHeight pixels high, holds the heading, an
 * optional icon and the On/Off state. The lower zone, EditRect, shows EditValueText.
 * EditZoneEnabledWhenSwitchOn decides which switch state makes the lower zone live (usable): On
 * when it is true, Off when it is false. Painting, tap, press, hold and key handling each repeat
 * that same two-way test. A tap inside the live zone raises OnEditZoneTapped and does not toggle;
 * any other accepted tap flips SwitchOn and raises OnOptionsSelectedChanged. The Down and Up keys
 * move keyboard selection into and out of the live zone.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BRILERO.Windows.Forms.Communication.AppManagement;
using SelreFen.OS;

namespace BRILERO.Windows.Forms
{
   /// <summary>
   /// ucSwitchEditButton 类功能
   /// 1. 显示按钮，用于 On / Off之间的切换
   /// 2. 在能够切换状态， On时，同时显示可编辑的文本区域， 目的在于或取一个编辑值
   /// </summary>
    public class ucSwitchEditButton : ucBaseControl
    {
        /// <summary>
        /// Raised after a tap that flips SwitchOn, with null event data. A tap handled by the edit
        /// zone does not raise it.
        /// </summary>
        public event OnOptionsSelectedChangedHandler OnOptionsSelectedChanged;
        /// <summary>
        /// Raised, with null arguments, when a tap lands in EditRect while the zone is live; that
        /// tap does not toggle the switch.
        /// </summary>
        public event GestureEventHandler OnEditZoneTapped;

        /// <summary>
        /// Static initializers read these shared theme values and images once, for all instances.
        /// </summary>
        private static Color SelectedBorderColor = Resources.ThemesManager.Theme.LabelBoxSelectedBorderClr;
        private static Image _Off = Resources.ImagesManager.Control.Off;
        private static Image _Off_ReadOnly = Resources.ImagesManager.Control.Off_Readonly;
        private static Image _On = Resources.ImagesManager.Control.On;
        private static Image _On_ReadOnly = Resources.ImagesManager.Control.On_Readonly;

        private static string _On_Text = Resources.StringsManager.GetString(@"On");
        private static string _Off_Text = Resources.StringsManager.GetString(@"Off");

        private bool _SwitchOn = false; // On = true, Off = false;
        public bool SwitchOn
        {
            get
            {
                return _SwitchOn;
            }

            set
            {
                // Toggling also changes which zone is live, so the repaint updates the value
                // colour, the zone highlight and the border at once.
                if (_SwitchOn != value)
                {
                    _SwitchOn = value;
                    this.Refresh();
                }
            }
        }
        /// <summary>
        /// The designer writes SwitchOn only while it is true.
        /// </summary>
        private bool ShouldSerializeSwitchOn()
        {
            return _SwitchOn;
        }

        /// <summary>
        /// Example: when this is true and SwitchOn is false, the lower zone is dimmed and taps
        /// there toggle; after the switch is turned on, taps in the lower zone raise
        /// OnEditZoneTapped. When this is false, the reverse applies.
        /// </summary>
        private bool _EditZoneEnabledWhenSwitchOn = true;
        public bool EditZoneEnabledWhenSwitchOn
        {
            get
            {
                return _EditZoneEnabledWhenSwitchOn;
            }
            set
            {
                if (_EditZoneEnabledWhenSwitchOn != value)
                {
                    _EditZoneEnabledWhenSwitchOn = value;
                    this.Refresh();
                }
            }
        }
        private bool ShouldSerializeEditZoneEnabledWhenSwitchOn()
        {
            // True is the default, so the designer writes the property only when it is false.
            return !_EditZoneEnabledWhenSwitchOn;
        }

        public override bool Selected
        {
            get
            {
                return base.Selected;
            }
            set
            {
                // When the control loses selection, edit-zone selection is cleared as well. The
                // next selection therefore starts with the border around the whole control.
                if (base.Selected != value)
                {
                    base.Selected = value;

                    if (base.Selected == false)
                        this.EditZoneSelected = false;
                }
            }
        }
        private bool _EditZoneSelected = false;
        public bool EditZoneSelected
        {
            get { return this._EditZoneSelected; }
            // The setter is protected: the Up and Down keys, the Selected override and the
            // constructor change it. Each real change repaints so the border moves.
            protected set
            {
                if (_EditZoneSelected != value)
                {
                    _EditZoneSelected = value;
                    this.Refresh();
                }
            }
        }
        private bool ShouldSerializeEditZoneSelected()
        {
            return false;
        }
        public Rectangle EditRect
        {
            get
            {
                // The zone spans the full width, starting 5 pixels below the switch zone. With the
                // default 360×125 size and SwitchZoneHeight 60 it is (0, 65, 360, 60). Hit tests,
                // the zone highlight and the zone border all use it.
                return new Rectangle(0, this.SwitchZoneHeight + Seperate_Zone_Height, this.Width, this.Height - this.SwitchZoneHeight - Seperate_Zone_Height);
            }
        }
        private bool ShouldSerializeEditRect()
        {
            return false;
        }

        private Color _BoxBackColor = Resources.ThemesManager.Theme.LabelBoxBackColor;
        public Color BoxBackColor
        {
            get { return this._BoxBackColor; }
            set { this._BoxBackColor = value; }
        }
        /// <summary>
        /// The box colour is never serialized, and setting it does not repaint.
        /// </summary>
        private bool ShouldSerializeBoxBackColor()
        {
            return false;
        }

        private bool ShouldSerializeFont()
        {
            // Font is written by the designer only when it differs from the constructor's bold
            // 16-point Lucida Sans Unicode.
            return !this.Font.Name.Equals("Lucida Sans Unicode") || this.Font.Size != 16f || this.Font.Style != FontStyle.Bold;
        }

        /// <summary>
        /// In this control TextFont draws the edit value, while the heading and the On/Off word use
        /// Font.
        /// </summary>
        private Font textFont = new Font("Lucida Sans Unicode", 16f, FontStyle.Bold);
        public Font TextFont
        {
            get { return this.textFont; }
            set
            {
                // Design-mode assignments are dropped, so the designer keeps the default font.
                if (IsDesignMode)
                    return;
                else
                {
                    // The reference check keeps a reassignment of the same Font object from
                    // disposing the font now in use.
                    if (!object.ReferenceEquals(this.textFont, value))
                    {
                        Font oldFont = this.textFont;
                        this.textFont = value;

                        if (oldFont != null)
                        {
                            // Fonts from the theme's StaticFontList are shared, so only a font
                            // outside the list is disposed.
                            if (!Resources.ThemesManager.Theme.StaticFontList.Contains(oldFont))
                            {
                                oldFont.Dispose();
                                oldFont = null;
                            }
                        }
                    }
                }
            }
        }
        private bool ShouldSerializeTextFont()
        {
            return !textFont.Name.Equals("Lucida Sans Unicode") || textFont.Size != 16f || textFont.Style != FontStyle.Bold;
        }

        private String headText = null;
        public string HeadText
        {
            get
            {
                // A non-empty localized string for the keyword takes precedence; otherwise the
                // plain headText field is returned.
                if (!string.IsNullOrEmpty(this.LocalizableHeadTextKeyword))
                {
                    String lanText = Resources.StringsManager.GetString(LocalizableHeadTextKeyword);

                    if (!String.IsNullOrEmpty(lanText))
                        return lanText;
                }

                return this.headText;
            }

            set { this.headText = value; }
        }
        private bool ShouldSerializeHeadText()
        {
            // Because it uses the getter, a resolved localized heading also counts as a value.
            return !String.IsNullOrEmpty(this.HeadText);
        }

        /// <summary>
        /// Optional icon drawn before the heading. This control neither serializes nor disposes it.
        /// </summary>
        private Image _HeadImage = null;
        public Image HeadImage
        {
            get { return this._HeadImage; }
            set
            {
                _HeadImage = value;
                this.Refresh();
            }
        }
        private bool ShouldSerializeHeadImage()
        {
            return false;
        }

        private String localHeadTextKeyword = String.Empty;
        public string LocalizableHeadTextKeyword
        {
            get
            {
                return this.localHeadTextKeyword;
            }
            set
            {
                this.localHeadTextKeyword = value;
                this.Refresh();
            }
        }
        private bool ShouldSerializeLocalizableTextKeyword()
        {
            return !String.IsNullOrEmpty(this.LocalizableHeadTextKeyword);
        }

        /// <summary>
        /// Left and right inset shared by the heading, the switch rectangle and the edit-value
        /// rectangle.
        /// </summary>
        private Int32 _TextPadding = 10;
        public int TextPadding
        {
            get { return this._TextPadding; }
            set { this._TextPadding = value; }
        }
        private bool ShouldSerializeTextPadding()
        {
            return false;
        }

        /// <summary>
        /// Heading band at the top of the switch zone. With the defaults, switchRect gets 60 − 30 =
        /// 30 pixels of height.
        /// </summary>
        private int headTextHeight = 30;
        public int HeadTextHeight
        {
            get
            {
                return this.headTextHeight;
            }
            set
            {
                this.headTextHeight = value;
            }
        }
        private bool ShouldSerializeHeadTextHeight()
        {
            return this.headTextHeight != 30;
        }

        /// <summary>
        /// Height of the whole upper zone. It sets where EditRect and the divider line fall, but it
        /// does not resize the control and its setter does not repaint.
        /// </summary>
        private int _switchZoneHeight = 60;
        public int SwitchZoneHeight
        {
            get { return this._switchZoneHeight; }
            set { this._switchZoneHeight = value; }
        }
        private bool ShouldSerializeSwitchZoneHeight()
        {
            return this._switchZoneHeight != 60;
        }

        private String _EditValueText = String.Empty;
        public String EditValueText
        {
            get { return this._EditValueText; }
            // The setter repaints at once; a null or empty value is simply not drawn.
            set
            {
                this._EditValueText = value;
                this.Refresh();
            }
        }
        private bool ShouldSerializeEditValueText()
        {
            return !String.IsNullOrEmpty(this._EditValueText);
        }

        /// <summary>
        /// The value colour when the edit zone is live, the control is enabled and Active is false.
        /// </summary>
        private Color valueTextForeColor = Resources.ThemesManager.Theme.LabelBoxValueTextForeClr;
        public Color ValueTextForeColor
        {
            get { return this.valueTextForeColor; }
            set { this.valueTextForeColor = value; }
        }
        private bool ShouldSerializeValueTextForeColor()
        {
            return false;
        }

        private bool autoAdjustmentFont = true;
        /// <summary>设置标题文字是否自动调对齐</summary>
        public bool AutoAdjustmentFont
        {
            get { return this.autoAdjustmentFont; }
            set { this.autoAdjustmentFont = value; }
        }
        private bool ShouldSerializeAutoAdjustmentFont()
        {
            return !this.autoAdjustmentFont;
        }

        /// <summary>
        /// Whole-box pressed look: it recolours the full background and, when enabled, the heading
        /// and a live value.
        /// </summary>
        private bool active = false;
        public bool Active
        {
            get
            {
                return this.active;
            }
            set
            {
                if (this.active != value)
                {
                    active = value;
                    this.Refresh();
                }
            }
        }
        private bool ShouldSerializeActive()
        {
            return this.active;
        }

        /// <summary>
        /// Pressed look for the edit zone alone, painted over EditRect only while the zone is live.
        /// </summary>
        private Boolean _EditZoneActive = false;
        public Boolean EditZoneActive
        {
            get
            {
                return this._EditZoneActive;
            }
            set
            {
                if (_EditZoneActive != value)
                {
                    _EditZoneActive = value;
                    this.Refresh();
                }
            }
        }
        private bool ShouldSerializeEditZoneActive()
        {
            return this._EditZoneActive;
        }

        private Boolean isEllipsis = false;
        public Boolean IsEllipsis
        {
            get { return this.isEllipsis; }
            set { this.isEllipsis = value; }
        }
        private bool ShouldSerializeIsEllipsis()
        {
            return this.isEllipsis;
        }

        /// <summary>Releases the unmanaged resources used by the Control and its child controls and optionally releases the managed resources.</summary>
        protected override void Dispose(bool disposing)
        {
            // Cleanup exceptions are swallowed, and the finally block still runs base.Dispose.
            try
            {
                if (disposing)
                {
                    this.headText = String.Empty;
                    this.LocalizableHeadTextKeyword = String.Empty;

                    if (!IsDesignMode)
                    {
                        // The same ownership rule as in the TextFont setter: shared theme fonts
                        // are never disposed here.
                        if (this.textFont != null && !Resources.ThemesManager.Theme.StaticFontList.Contains(textFont))
                        {
                            this.textFont.Dispose();
                            this.textFont = null;
                        }
                    }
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

        // 提出 On / Off 右边的 ToggleBtn 的编辑值区域的高度
        private const int Seperate_Zone_Height = 5;
        /// <summary>
        /// Used only for the divider's y position: 2 / 2 is integer division, giving 1, so with the
        /// defaults the line sits at 60 + 1 = 61.
        /// </summary>
        private const int Seperate_Line_With = 2;
        public ucSwitchEditButton()
            : base()
        {
            base.SuspendLayout();
            // The default height of 125 leaves 125 − 60 − 5 = 60 pixels for the edit zone.
            base.Size = new Size(360, 125);

            BackColor = Resources.ThemesManager.Theme.WorkspaceBackClr;
            ForeColor = Resources.ThemesManager.Theme.LabelBoxHeadTextForeClr;

            Font = new Font("Lucida Sans Unicode", 16f, FontStyle.Bold);
            // This value is already the field's default, so the assignment causes no repaint.
            this.EditZoneSelected = false;

            base.ResumeLayout(false);
        }

        /// <summary>Paints the background of the control.</summary>
        /// <param name="e"><see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains the event data. </param>
        protected override void OnPaintBackground(PaintEventArgs e)
        { }

        /// <summary>Raises the <see cref="E:System.Windows.Forms.Control.Paint"/> event.</summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains the event data. </param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // All drawing goes into an off-screen bitmap that is copied once. OnPaintBackground is
            // empty, so nothing is erased first.
            Bitmap bmp = new Bitmap(Width, Height);
            Graphics g = Graphics.FromImage(bmp);

            // 绘制 标题文字
            int headTextWidth = Width - 2 * TextPadding;
            // With the defaults, the heading rectangle is (10, 0, 340, 30) and switchRect is (10,
            // 30, 340, 30).
            Rectangle headTextRect = new Rectangle(TextPadding, 0, headTextWidth, this.HeadTextHeight);

            // 绘制 Toggle 区域
            Rectangle switchRect = new Rectangle(TextPadding, HeadTextHeight, headTextWidth, this.SwitchZoneHeight - this.HeadTextHeight);
            // With the defaults, this is (10, 65, 340, 60). Seperate_Zone_Height lines it up
            // vertically with EditRect while keeping the side padding.
            Rectangle editValueRect = new Rectangle(TextPadding, this.SwitchZoneHeight + Seperate_Zone_Height, headTextWidth, Height - this.SwitchZoneHeight - Seperate_Zone_Height);

            // Clearing with BackColor fills the corners left outside the rounded box.
            g.Clear(BackColor);

            Color colBkActived = Resources.ThemesManager.Theme.LabelBoxActivedBackColor;
            Color colBk = Active ? colBkActived : BoxBackColor;
            SelreFen.OS.Native.RoundRect(g, System.Drawing.Drawing2D.DashStyle.Solid, 1, colBk,
                colBk, new Rectangle(0, 0, Width, Height), 8, 8);

            // The zone highlight is drawn only when the pressed zone is also the live one;
            // otherwise the zone keeps the box colour.
            if (this.EditZoneEnabledWhenSwitchOn)
            {
                if (this.SwitchOn && this.EditZoneActive)
                {
                    colBk = Resources.ThemesManager.Theme.LabelBoxActivedBackColor;
                    SelreFen.OS.Native.RoundRect(g, System.Drawing.Drawing2D.DashStyle.Solid, 1, colBk,
                    colBk, this.EditRect, 8, 8);
                }
            }
            else
            {
                if (!this.SwitchOn && this.EditZoneActive)
                {
                    colBk = Resources.ThemesManager.Theme.LabelBoxActivedBackColor;
                    SelreFen.OS.Native.RoundRect(g, System.Drawing.Drawing2D.DashStyle.Solid, 1, colBk,
                    colBk, this.EditRect, 8, 8);
                }
            }

            int seperateLine = (int)Math.Ceiling((double)(SwitchZoneHeight + Seperate_Line_With / 2));

            // A BackColor line across the full width shows as a gap between the switch zone and
            // the edit zone.
            Pen seperatePen = new Pen(this.BackColor);
            g.DrawLine(seperatePen, 0, seperateLine, Width, seperateLine);
            seperatePen.Dispose();

            if (this.HeadImage != null)
            {
                // The helper returns the icon rectangle and, through the out parameter, a new
                // headTextRect, so the heading is drawn in the space it assigns.
                Rectangle iconRectangle = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle.ImageBeforeText, headTextRect, this.HeadImage, out headTextRect, this.HeadTextHeight);
                GraphicsHelper.DrawImageWithDefaultColorKey(g, this.HeadImage, iconRectangle, Alignment.MiddleLeft);
            }

            String headText = this.HeadText;
            if (!String.IsNullOrEmpty(headText))
            {
                Color colText;
                // Disabled wins over Active. An enabled control shows the active colour while
                // pressed and ForeColor otherwise.
                if (this.Enabled)
                {
                    if (this.Active)
                        colText = Resources.ThemesManager.Theme.LabelBoxTextActivedForeClr;
                    else
                        colText = this.ForeColor;
                }
                else
                {
                    colText = Resources.ThemesManager.Theme.LabelBoxTextDisabledForeClr;
                }
                GraphicsHelper.DrawString(g, headText, this.Font, colText, headTextRect, Alignment.MiddleLeft,
                    this.AutoAdjustmentFont, this.IsEllipsis);
            }

            // 绘制 On / Off; 并在旁边显示当前编辑的值
            Image tmpPicer = null;
            String tmpText = String.Empty;

            // An enabled control shows the On/Off image; a disabled one shows the On/Off word in
            // the disabled colour.
            if (this.Enabled == true)
                tmpPicer = this.SwitchOn == true ? _On : _Off;
            else
                tmpText = this.SwitchOn == true ? _On_Text : _Off_Text;

            if (tmpPicer != null)
                GraphicsHelper.DrawImageWithDefaultColorKey(g, tmpPicer, switchRect, Alignment.MiddleRight);
            else
                GraphicsHelper.DrawString(g, tmpText, this.Font,
                Resources.ThemesManager.Theme.LabelBoxTextDisabledForeClr, switchRect, Alignment.MiddleRight,
                this.AutoAdjustmentFont, this.IsEllipsis);

            Color colValue; //计算显示 编辑框的内容的 颜色
            // The value is shown in full colour only while the control is enabled and its zone is
            // live. Example: with EditZoneEnabledWhenSwitchOn true and SwitchOn false, the value
            // is drawn in the disabled colour.
            if (this.EditZoneEnabledWhenSwitchOn)
            {
                if (this.Enabled && this.SwitchOn)
                    colValue = this.Active ? Resources.ThemesManager.Theme.LabelBoxTextActivedForeClr : this.ValueTextForeColor;
                else
                    colValue = Resources.ThemesManager.Theme.LabelBoxTextDisabledForeClr;
            }
            else
            {
                if (this.Enabled && !this.SwitchOn)
                    colValue = this.Active ? Resources.ThemesManager.Theme.LabelBoxTextActivedForeClr : this.ValueTextForeColor;
                else
                    colValue = Resources.ThemesManager.Theme.LabelBoxTextDisabledForeClr;
            }

            // 在编辑值区域显示 需要编辑的值
            if (!String.IsNullOrEmpty(this.EditValueText))
            {
                // The value is right-aligned in editValueRect and uses TextFont, not Font.
                GraphicsHelper.DrawString(g, this.EditValueText, this.TextFont, colValue, editValueRect,
                    Alignment.MiddleRight, this.AutoAdjustmentFont, this.IsEllipsis);
            }

            // 绘制边框
            if (this.Selected)
            {
                // The border goes around EditRect only while the zone is live and selected.
                // Example: if the zone is selected but a toggle leaves it no longer live, the
                // border falls back to the whole control.
                if (this.EditZoneEnabledWhenSwitchOn)
                {
                    if (this.SwitchOn && this.EditZoneSelected)
                    {
                        // The 1-pixel inset keeps the 2-pixel pen inside the zone.
                        int zoneWidth = this.EditRect.Width;
                        int zoneHeight = this.EditRect.Height;
                        int zoneX = this.EditRect.X;
                        int zoneY = this.EditRect.Y;

                        // 开关的编辑取值区域被选中
                        GraphicsHelper.DrawHollowRoundRectangle(g, System.Drawing.Drawing2D.DashStyle.Solid, 2,
                            SelectedBorderColor, new Rectangle(zoneX + 1, zoneY + 1, zoneWidth - 2, zoneHeight - 2), 24, 24);
                    }
                    else
                    {
                        GraphicsHelper.DrawHollowRoundRectangle(g, System.Drawing.Drawing2D.DashStyle.Solid, 2,
                            SelectedBorderColor, new Rectangle(ClientRectangle.X + 1, ClientRectangle.Y + 1, ClientRectangle.Width - 2, ClientRectangle.Height - 2), 24, 24);
                    }
                }
                else
                {
                    if (!this.SwitchOn && this.EditZoneSelected)
                    {
                        int zoneWidth = this.EditRect.Width;
                        int zoneHeight = this.EditRect.Height;
                        int zoneX = this.EditRect.X;
                        int zoneY = this.EditRect.Y;

                        // 开关的编辑取值区域被选中
                        GraphicsHelper.DrawHollowRoundRectangle(g, System.Drawing.Drawing2D.DashStyle.Solid, 2,
                            SelectedBorderColor, new Rectangle(zoneX + 1, zoneY + 1, zoneWidth - 2, zoneHeight - 2), 24, 24);
                    }
                    else
                    {
                        GraphicsHelper.DrawHollowRoundRectangle(g, System.Drawing.Drawing2D.DashStyle.Solid, 2,
                            SelectedBorderColor, new Rectangle(ClientRectangle.X + 1, ClientRectangle.Y + 1, ClientRectangle.Width - 2, ClientRectangle.Height - 2), 24, 24);
                    }
                }
            }

            // The bitmap and its Graphics are made on every paint and released right after the
            // copy.
            e.Graphics.DrawImage(bmp, 0, 0);
            g.Dispose();
            bmp.Dispose();
        }

        protected override void OnTap(GestureEventArgs e)
        {
            // The tap is ignored when the control is disabled or Locked. Both pressed looks are
            // cleared before any branch runs, so the zone event and the toggle both repaint
            // without a highlight.
            if (this.Enabled && !this.Locked)
            {
                Utils.TouchingSound();
                this.Active = false;
                this.EditZoneActive = false;

                if (this.EditZoneEnabledWhenSwitchOn)
                {
                    if (this.SwitchOn)  //点击在编辑值区域里 弹出文本编辑框
                    {
                        // Only a hit inside the live zone is routed to OnEditZoneTapped; a tap in
                        // the upper zone still toggles.
                        if (this.EditRect.Contains(e.X, e.Y))
                        {
                            if (this.OnEditZoneTapped != null)
                                this.OnEditZoneTapped(this, null);
                            // Returning here skips the toggle and OnOptionsSelectedChanged.
                            return;
                        }
                    }
                }
                else
                {
                    if (!this.SwitchOn)  //弹出编辑框之前 判断点击处是否在编辑值区域
                    {
                        if (this.EditRect.Contains(e.X, e.Y))
                        {
                            if (this.OnEditZoneTapped != null)
                                this.OnEditZoneTapped(this, null);
                            return;
                        }
                    }
                }

                // Example: with EditZoneEnabledWhenSwitchOn true and SwitchOn false, a tap
                // anywhere, even in the lower zone, turns the switch on and makes that zone live.
                SwitchOn = !SwitchOn;

                if (this.OnOptionsSelectedChanged != null)
                {
                    this.OnOptionsSelectedChanged(this, null);
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (this.Enabled && !this.Locked)
            {
                // The press highlights the edit zone when it lands in the live EditRect, and the
                // whole box otherwise. Only one of the two looks is set.
                if (this.EditZoneEnabledWhenSwitchOn)
                {
                    if (this.SwitchOn)
                    {
                        if (this.EditRect.Contains(e.X, e.Y))
                            EditZoneActive = true;
                        else
                            this.Active = true;
                    }
                    else
                    {
                        this.Active = true;
                    }
                }
                else
                {
                    if (!this.SwitchOn)
                    {
                        if (this.EditRect.Contains(e.X, e.Y))
                            EditZoneActive = true;
                        else
                            this.Active = true;
                    }
                    else
                    {
                        this.Active = true;
                    }
                }

                base.OnMouseDown(e);
            }
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (this.Enabled && !this.Locked)
            {
                // Both pressed looks are cleared, whichever one the press set.
                this.Active = false;
                this.EditZoneActive = false;

                base.OnMouseUp(e);
            }
        }

        protected override void OnHold(GestureEventArgs e)
        {
            // Only Locked is checked, so a hold on a disabled control still plays the sound and
            // sets a pressed look. The zone choice matches OnMouseDown.
            if (!this.Locked)
            {
                Utils.TouchingSound();

                if (this.EditZoneEnabledWhenSwitchOn)
                {
                    if (this.SwitchOn)
                    {
                        if (this.EditRect.Contains(e.X, e.Y))
                            EditZoneActive = true;
                        else
                            this.Active = true;
                    }
                    else
                        this.Active = true;
                }
                else
                {
                    if (!this.SwitchOn)
                    {
                        if (this.EditRect.Contains(e.X, e.Y))
                            EditZoneActive = true;
                        else
                            this.Active = true;
                    }
                    else
                        this.Active = true;
                }

                base.OnHold(e);
            }
        }

        public override bool ProcessKeyUp(XKeyEventArgs e)
        {
            bool key_used = false;
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    // When the live zone holds keyboard selection, Enter is passed on with the
                    // zone's top-left corner in screen coordinates; otherwise only the handle is
                    // passed.
                    if (this.EditZoneEnabledWhenSwitchOn)
                    {
                        if (this.SwitchOn && this.EditZoneSelected)
                        {
                            // EditRect is in client coordinates, so its corner is converted to
                            // screen coordinates before the call.
                            Point pt = this.PointToScreen(new Point(this.EditRect.X, this.EditRect.Y));
                            Utils.OnTouch(base.Handle, pt.X, pt.Y);

                        }
                        else
                            Utils.OnTouch(base.Handle);

                    }
                    else
                    {
                        if (!this.SwitchOn && this.EditZoneSelected)
                        {
                            Point pt = this.PointToScreen(new Point(this.EditRect.X, this.EditRect.Y));
                            Utils.OnTouch(base.Handle, pt.X, pt.Y);

                        }
                        else
                            Utils.OnTouch(base.Handle);

                    }
                    key_used = true;
                    break;
                case Keys.Up:
                    // Up is consumed only to move selection from the live zone back to the whole
                    // control. Otherwise it returns false and the key is left to the caller.
                    if (this.EditZoneEnabledWhenSwitchOn)
                    {
                        if (this.SwitchOn && this.EditZoneSelected)
                        {
                            this.EditZoneSelected = false;
                            key_used = true;
                        }
                    }
                    else
                    {
                        if (!this.SwitchOn && this.EditZoneSelected)
                        {
                            this.EditZoneSelected = false;
                            key_used = true;
                        }
                    }
                    break;
                case Keys.Down:
                    // Down is consumed only to move selection into the live zone. When the zone is
                    // already selected or not live, it returns false.
                    if (this.EditZoneEnabledWhenSwitchOn)
                    {
                        if (this.SwitchOn && !this.EditZoneSelected)
                        {
                            this.EditZoneSelected = true;
                            key_used = true;
                        }
                    }
                    else
                    {
                        if (!this.SwitchOn && !this.EditZoneSelected)
                        {
                            this.EditZoneSelected = true;
                            key_used = true;
                        }
                    }
                    break;
                // Right is listed but has no effect and returns false.
                case Keys.Right:
                    break;
            }

            return key_used;
        }
    }
}
