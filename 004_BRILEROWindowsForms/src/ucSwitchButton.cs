/*
 * A rounded, theme-coloured toggle control for touch and keyboard that shows a heading and the
 * current On/Off state, and flips that state when tapped. Paint state lives in a few fields:
 * SwitchOn, Active (the pressed look), the heading text and the layout numbers. Only the setters
 * for SwitchOn, Active and LocalizableHeadTextKeyword call Refresh; the others show up at the next
 * repaint. Mouse down and hold set Active, while mouse up and tap clear it. A tap also inverts
 * SwitchOn and raises OnOptionsSelectedChanged. The Enter key is passed on to Utils.OnTouch with
 * the control's handle.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BRILERO.Windows.Forms.Communication.AppManagement;
using SelreFen.OS;


namespace BRILERO.Windows.Forms
{
    public class ucSwitchButton : ucBaseControl
    {
        /// <summary>
        /// Raised after each tap that flips SwitchOn, with this control as sender and null event
        /// data; setting SwitchOn from code does not raise it.
        /// </summary>
        public event OnOptionsSelectedChangedHandler OnOptionsSelectedChanged;


        /// <summary>
        /// Static initializers read these theme colours, images and strings once, when the type is
        /// first used, and all instances share them; later theme lookups are not repeated.
        /// </summary>
        private static Color SelectedBorderColor = Resources.ThemesManager.Theme.LabelBoxSelectedBorderClr;
        private static Image _Off = Resources.ImagesManager.Control.Off;
        private static Image _Off_ReadOnly = Resources.ImagesManager.Control.Off_Readonly;
        private static Image _On = Resources.ImagesManager.Control.On;
        private static Image _On_ReadOnly = Resources.ImagesManager.Control.On_Readonly;

        /// <summary>
        /// These texts are drawn in place of the On/Off images while the control is disabled.
        /// </summary>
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
                // The equality check skips a needless synchronous repaint when the same state is
                // assigned again.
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

        private Color _BoxBackColor = Resources.ThemesManager.Theme.LabelBoxBackColor;
        public Color BoxBackColor
        {
            get { return this._BoxBackColor; }
            set { this._BoxBackColor = value; }
        }
        /// <summary>
        /// The box colour is never written by the designer, so every load starts from the theme's
        /// LabelBoxBackColor; its setter does not repaint.
        /// </summary>
        private bool ShouldSerializeBoxBackColor()
        {
            return false;
        }

        private bool ShouldSerializeFont()
        {
            // The designer writes Font only when it differs from the bold 16-point Lucida Sans
            // Unicode that the constructor assigns.
            return !this.Font.Name.Equals("Lucida Sans Unicode") || this.Font.Size != 16f || this.Font.Style != FontStyle.Bold;
        }

        private Font textFont = new Font("Lucida Sans Unicode", 16f, FontStyle.Bold);
        public Font TextFont
        {
            get { return this.textFont; }
            set
            {
                // In design mode the assignment is ignored and the default font stays.
                if (IsDesignMode)
                    return;
                else
                {
                    // The reference check stops a reassignment of the same Font object from
                    // disposing the font that was just stored.
                    if (!object.ReferenceEquals(this.textFont, value))
                    {
                        Font oldFont = this.textFont;
                        this.textFont = value;

                        if (oldFont != null)
                        {
                            // Fonts in the theme's StaticFontList are shared with other code, so
                            // only a font outside that list is disposed here; disposing a shared
                            // one would break its other users.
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
                // The localized text wins whenever it exists. For example, keyword "Title" with a
                // translation returns that translation, while a missing or empty translation falls
                // back to the plain headText field.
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
            // This goes through the HeadText getter, so a resolved localized string also counts as
            // a value.
            return !String.IsNullOrEmpty(this.HeadText);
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
        /// Left and right inset, in pixels, for both the heading and the switch area in OnPaint.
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
        /// Height of the heading band at the top; the switch area fills everything below it.
        /// </summary>
        private int headTextHeight = 30;
        public int HeadTextHeight
        {
            get
            {
                return headTextHeight;
            }
            set
            {
                headTextHeight = value;
            }
        }
        private bool ShouldSerializeHeadTextHeight()
        {
            return this.headTextHeight != 30;
        }

        /// <summary>
        /// Passed straight to GraphicsHelper.DrawString for both the heading and the disabled
        /// On/Off text; the designer writes it only when it is switched off.
        /// </summary>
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

        private bool active = false;
        /// <summary>
        /// While true, the box is painted in LabelBoxActivedBackColor and an enabled heading uses
        /// the active text colour.
        /// </summary>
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
        /// Forwarded to GraphicsHelper.DrawString together with AutoAdjustmentFont.
        /// </summary>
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
            // An exception thrown during cleanup is swallowed, and the finally block makes sure
            // base.Dispose still runs.
            try
            {
                if (disposing)
                {
                    this.headText = String.Empty;
                    this.LocalizableHeadTextKeyword = String.Empty;

                    if (!IsDesignMode)
                    {
                        // This follows the same ownership rule as the TextFont setter: a font from
                        // the theme's shared list is left alone.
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

        public ucSwitchButton()
            : base()
        {
            // Defaults are applied with layout suspended. The Font assigned here matches the one
            // ShouldSerializeFont treats as default.
            base.SuspendLayout();

            // With this size and the default 30-pixel heading, the switch area gets the remaining
            // 30 pixels.
            base.Size = new System.Drawing.Size(360, 60);

            BackColor = Resources.ThemesManager.Theme.WorkspaceBackClr;
            ForeColor = Resources.ThemesManager.Theme.LabelBoxHeadTextForeClr;
            Font = new Font("Lucida Sans Unicode", 16f, FontStyle.Bold);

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
            // Everything is drawn into an off-screen bitmap and copied to the screen in one call.
            // OnPaintBackground is empty, so the screen is not erased first and only the finished
            // image appears.
            Bitmap bmp = new Bitmap(Width, Height);
            Graphics g = Graphics.FromImage(bmp);

            // 绘制 标题文字
            int headTextWidth = Width - 2 * TextPadding;
            // Example with the defaults: width 360 and padding 10 give headTextWidth 340, the
            // heading rectangle (10, 0, 340, 30) and the switch rectangle (10, 30, 340, 30).
            Rectangle headTextRect = new Rectangle(TextPadding, 0, headTextWidth, this.HeadTextHeight);


            // 绘制 开关 区域
            Rectangle switchRect = new Rectangle(TextPadding, HeadTextHeight, headTextWidth, Height - this.HeadTextHeight);

            // Clearing with BackColor fills the corners that lie outside the rounded box.
            g.Clear(BackColor);

            Color colBkActived = Resources.ThemesManager.Theme.LabelBoxActivedBackColor;
            Color colBk = Active ? colBkActived : BoxBackColor;
            // The whole client area is filled and outlined in one colour with corner radius 8, so
            // the outline does not show as a separate edge.
            SelreFen.OS.Native.RoundRect(g, System.Drawing.Drawing2D.DashStyle.Solid, 1, colBk,
                colBk, new Rectangle(0, 0, Width, Height), 8, 8);

            String headText = this.HeadText;
            if (!String.IsNullOrEmpty(headText))
            {
                Color colText;

                // Disabled always wins: a disabled control gets the disabled colour even while
                // Active is true.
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

                // The heading uses Font, not TextFont, and is drawn left-aligned and vertically
                // centred in the top band.
                GraphicsHelper.DrawString(g, headText, this.Font, colText, headTextRect,
                    Alignment.MiddleLeft, this.autoAdjustmentFont, this.isEllipsis);
            }

            // 绘制 On / Off
            Image tmpPicer = null;
            String tmpText = String.Empty;

            // Exactly one of the two is set: an enabled control shows the image, and a disabled
            // one shows the On/Off word instead.
            if (this.Enabled == true)
                tmpPicer = this.SwitchOn == true ? _On : _Off;
            else
                tmpText = this.SwitchOn == true ? _On_Text : _Off_Text;

            // tmpPicer is null only in the disabled case, so the else branch draws the word in the
            // disabled colour.
            if (tmpPicer != null)
                GraphicsHelper.DrawImageWithDefaultColorKey(g, tmpPicer, switchRect, Alignment.MiddleRight);
            else
                GraphicsHelper.DrawString(g, tmpText, this.Font,
                Resources.ThemesManager.Theme.LabelBoxTextDisabledForeClr, switchRect, Alignment.MiddleRight,
                this.AutoAdjustmentFont, this.IsEllipsis);


            // 绘制边框
            if (this.Selected)
            {
                // The selection border is inset by 1 pixel so that its 2-pixel pen stays inside
                // the bitmap.
                GraphicsHelper.DrawHollowRoundRectangle(g, System.Drawing.Drawing2D.DashStyle.Solid, 2,
                    SelectedBorderColor, new Rectangle(ClientRectangle.X + 1, ClientRectangle.Y + 1, ClientRectangle.Width - 2, ClientRectangle.Height - 2), 24, 24);
            }

            // The bitmap and its Graphics are created on every paint, so they are released right
            // after the copy.
            e.Graphics.DrawImage(bmp, 0, 0);
            g.Dispose();
            bmp.Dispose();

        }

        protected override void OnTap(GestureEventArgs e)
        {
            // A tap does nothing while the control is disabled or Locked.
            if (this.Enabled && !this.Locked)
            {
                Utils.TouchingSound();
                // Active is cleared before the toggle so that the repaint from the SwitchOn setter
                // shows no pressed look.
                this.Active = false;


                SwitchOn = !SwitchOn;

                if (this.OnOptionsSelectedChanged != null)
                {
                    // Event handlers run after the new state has been painted.
                    this.OnOptionsSelectedChanged(this, null);
                }

                // Clearing Active again undoes any pressed state that a handler set.
                this.Active = false;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (this.Enabled && !this.Locked)
            {
                // The pressed look lasts until mouse up or a tap clears it. The base handler runs
                // only when the press is accepted.
                Active = true;

                base.OnMouseDown(e);
            }
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (this.Enabled && !this.Locked)
            {
                this.Active = false;

                base.OnMouseUp(e);
            }
        }

        protected override void OnHold(GestureEventArgs e)
        {
            // Only Locked is checked here, so a hold on a disabled control still plays the sound
            // and sets Active.
            if (!this.Locked)
            {
                Utils.TouchingSound();
                Active = true;

                base.OnHold(e);
            }
        }

        public override bool ProcessKeyUp(XKeyEventArgs e)
        {
            // Only Enter is consumed; it goes to Utils.OnTouch with this control's handle. All
            // other keys return false and are left to the caller.
            bool key_used = false;
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    Utils.OnTouch(base.Handle);
                    key_used = true;
                    break;

            }

            return key_used;
        }
    }
}
