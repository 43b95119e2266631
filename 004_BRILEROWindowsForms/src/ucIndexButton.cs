/*
 * Draws a round button that carries a small index label in a strip along its top and can show a
 * check mark image at its right edge. Checked and ButtonStyle keep the head image in sync, and in
 * Check style each click flips Checked. OnPaint renders everything into an off-screen bitmap:
 * background and optional icon by state, the head image, the index text, the main text shrunk to
 * fit, and a selection border. The finished bitmap is then copied to the screen in one step.
 */
using System;
using System.Drawing;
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
    /// ucIndexButton
    /// </summary>
    public class ucIndexButton : ucButton
    {
        #region Selected backgroud color

        /// <summary>
        /// Theme colours are read once, when the type is first used, so a later theme change does
        /// not reach these static fields.
        /// </summary>
        protected static Color transBackColor = Resources.ThemesManager.Theme.WorkspaceBackClr;

        protected static Color transActivedBackColor = Resources.ThemesManager.Theme.ButtonActivedBackClr;

        /// <summary>
        /// When control is selected, the forecolor.
        /// </summary>
        protected static Color transForeColor = Resources.ThemesManager.Theme.HighlightTextClr;

        /// <summary>
        /// When control is focused, the backcolor.
        /// </summary>
        protected static Color focusBackColor = Resources.ThemesManager.Theme.ButtonFocusColor;
        #endregion

        protected static Color untransForeColor = Resources.ThemesManager.Theme.ButtonUnTransTextClr;

        /// <summary>
        /// Index font.
        /// </summary>
        protected static Font indexTextFont = new Font("Arial", 13, FontStyle.Bold);
        /// <summary>
        /// Index color.
        /// </summary>
        protected static Color indexTextColor = Resources.ThemesManager.Theme.ProgressBarForeClr;

        /// <summary>
        /// Setting the index label repaints at once, because the label height decides where the
        /// content area begins.
        /// </summary>
        private string _IndexText;
        public string IndexText
        {
            get { return _IndexText; }
            set { _IndexText = value; this.Refresh(); }
        }

        /// <summary>
        /// Image of head.
        /// </summary>
        private Image _headImage = null;
        /// <summary>
        /// Head image.
        /// </summary>
        public Image HeadImage { get { return _headImage; } }

        /// <summary>
        /// Whether is checked.
        /// </summary>
        private bool _checked = false;
        /// <summary>
        /// Whether is checked.
        /// </summary>
        public bool Checked
        {
            get { return this._checked; }
            set 
            {
                // Only a real change does work, so setting the same value causes no image swap and
                // no repaint.
                if (this._checked != value)
                {
                    this._checked = value;

                    // The head image follows the checked state only in Check style; in other
                    // styles Checked still changes but nothing visible happens.
                    if (this.ButtonStyle == IndexButtonStyle.Check)
                    {
                        _headImage = this._checked ? Resources.ImagesManager.Control.List_Checked :
                            Resources.ImagesManager.Control.List_UnChecked;
                        this.Refresh();
                    }
                }
            }
        }
        // Helper method to determine if property should be serialized
        // in the form's InitializeComponent() method.
        private bool ShouldSerializeChecked()
        {
            // Only a checked state is written by the designer, since false is the default.
            return this._checked;
        }

        private IndexButtonStyle _ButtonSytle = IndexButtonStyle.None;
        public IndexButtonStyle ButtonStyle
        {
            get { return this._ButtonSytle; }
            set 
            {
                // Switching style recomputes the head image: Check picks the checked or unchecked
                // list image from the current state, and any other style clears it.
                if (this._ButtonSytle != value)
                {
                    this._ButtonSytle = value;

                    switch (this._ButtonSytle)
                    {
                        case IndexButtonStyle.Check:
                            _headImage = this._checked ? Resources.ImagesManager.Control.List_Checked :
                                Resources.ImagesManager.Control.List_UnChecked;
                            break;
                        case IndexButtonStyle.None:
                        default:
                            this._headImage = null;
                            break;
                    }

                    // Repaints only when visible; a hidden control picks up the new image on its
                    // next paint.
                    if (this.Visible)
                        this.Refresh();
                }
            }
        }
        // Helper method to determine if property should be serialized
        // in the form's InitializeComponent() method.
        private bool ShouldSerializeButtonStyle()
        {
            return (this._ButtonSytle != IndexButtonStyle.None);
        }

        public ucIndexButton()
        {
            // Instance default font; the index label uses the shared static indexTextFont instead.
            this.Font = new Font("Arial", 18, FontStyle.Bold);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);

            // The toggle runs after base.OnClick, so click handlers still see the state from
            // before the click.
            if (this._ButtonSytle == IndexButtonStyle.Check)
            {
                this.Checked = !this.Checked;
            }
        }


        protected override void OnPaint(PaintEventArgs e)
        {
            // All drawing goes to this bitmap and is copied to the screen once at the end, so the
            // screen gets only the finished image.
            Bitmap bitmap = new Bitmap(this.Width, this.Height);
            Graphics g = Graphics.FromImage(bitmap);
            Region cliptRegion = new Region(this.ClientRectangle);
            g.Clip = cliptRegion;
            g.Clear(this.BackColor);
            Color textColor = this.ForeColor;
            Image img;
            Rectangle destRect;


            // The strip height is the index label's measured height in the index font; the content
            // area starts below it.
            int headHeight = (int)g.MeasureString(IndexText, indexTextFont).Height;
            // The index strip starts 4 pixels in from the top-left corner and spans the full
            // width.
            var indexRect = new Rectangle(4, 4, this.Width, headHeight);
            // Default content area under the index strip; an image branch below may replace it
            // through its out parameter, and a head image replaces it again.
            var contentRect = new Rectangle(4, indexRect.Bottom, this.Width, this.Height - indexRect.Bottom);

            // In the designer only a dashed rounded outline is drawn, with no background image or
            // icon.
            if (IsDesignMode)
            {
                Native.RoundRect(g, DashStyle.Dash, 1, this.ActivedBackColor, this.ActivedBackColor, this.ClientRectangle, 6, 6);
            }
            else
            {
                // Grayed counts as disabled for drawing, even while Enabled is true.
                if (this.Enabled && !this.isGrayed)
                {
                    img = null;

                    // Pressed or focused picks the active background image; icons follow the same
                    // rule further down.
                    if (this.Active || this.Focused)
                        img = Resources.ImagesManager.Window.RoundButton_Active;
                    else
                        img = Resources.ImagesManager.Window.RoundButton;


                    //画按钮背景
                    g.DrawImage(img, this.ClientRectangle, new Rectangle(0, 0, img.Width, img.Height), GraphicsUnit.Pixel);


                    if (this.Active || this.Focused)
                    {
                        // When active, ActiveImage wins over Image, and the content area is
                        // whatever room the image layout leaves.
                        if (this.ActiveImage != null)
                        {
                            destRect = TextImageRelation.CalculateTextImageRelationRectangle(this.TextImageRelationStyle,
                                this.ClientRectangle, ActiveImage, out contentRect);//基于活动图片
                            GraphicsHelper.DrawImageWithDefaultColorKey(g, ActiveImage, destRect, this.Alignment);
                        }
                        else if (this.Image != null)
                        {
                            destRect = TextImageRelation.CalculateTextImageRelationRectangle(this.TextImageRelationStyle,
                                this.ClientRectangle, Image, out contentRect);
                            GraphicsHelper.DrawImageWithDefaultColorKey(g, Image, destRect, this.Alignment);
                        }
                    }
                    else
                    {
                        if (this.Image != null)
                        {
                            destRect = TextImageRelation.CalculateTextImageRelationRectangle(this.TextImageRelationStyle,
                                this.ClientRectangle, Image, out contentRect);
                            GraphicsHelper.DrawImageWithDefaultColorKey(g, Image, destRect, this.Alignment);
                        }
                    }
                }
                else
                {
                    //备用图
                    textColor = Resources.ThemesManager.Theme.DisabledTextClr;
                    // Disabled path draws grayscale copies of the background and icon; each copy
                    // is made per paint and disposed right after drawing.
                    img = Resources.ImagesManager.Window.RoundButton;
                    if (img != null)
                    {
                        Image grayImg = Drawing.ImageConverter.ConvertToGrayWithoutDefaultKeyColor(img);
                        GraphicsHelper.DrawImageWithDefaultColorKey(g, grayImg, this.ClientRectangle, this.Alignment);
                        grayImg.Dispose();
                    }

                    //正常图
                    if (this.Image != null)
                    {
                        Image grayImg = Drawing.ImageConverter.ConvertToGrayWithoutDefaultKeyColor(this.Image);
                        destRect = TextImageRelation.CalculateTextImageRelationRectangle(this.TextImageRelationStyle,
                            this.ClientRectangle, Image, out contentRect);
                        GraphicsHelper.DrawImageWithDefaultColorKey(g, grayImg, destRect, this.Alignment);
                        grayImg.Dispose();
                    }
                }
            }




            //画状态浮标
            if (_headImage != null)
            {
                // The head image sits 5 pixels from the right edge and is centred vertically.
                // Example: width 200, height 60, 24x24 image gives x = 200 - 5 - 24 = 171, y = (60
                // - 24) / 2 = 18.
                Rectangle headImgRect = new Rectangle(this.Width - 5 - _headImage.Width,
                    (this.Height - this._headImage.Height) / 2,
                    this._headImage.Width,
                    this._headImage.Height);

                GraphicsHelper.DrawImageWithDefaultColorKey(g, _headImage, headImgRect, new Rectangle(0, 0, _headImage.Width, _headImage.Height));
                // Text is then limited to the space left of the head image: from x 0 up to 171 in
                // the example above. This drops any content area set earlier by an icon layout.
                contentRect = new Rectangle(0, indexRect.Bottom, headImgRect.Left, this.Height - indexRect.Bottom);
            }

            // The index label is vertically centred inside its strip.
            if (!String.IsNullOrEmpty(IndexText))
            {
                StringFormat stringFormat = new StringFormat();
                stringFormat.LineAlignment = StringAlignment.Center;
                g.DrawString(IndexText, indexTextFont, new SolidBrush(indexTextColor), indexRect, stringFormat);
            }
          
            string text = this.Text;

            //计算宽度并且计算字体大小
            if (!String.IsNullOrEmpty(text))
            {
                Font font = this.Font;

                bool isMustBeDispose = false;

                // Measured on the screen Graphics while drawing happens on the bitmap.
                SizeF fontSize = e.Graphics.MeasureString(text, font);

                if (AutoAdjustmentFont)
                {
                    // Shrinks the font 1 point at a time until the text fits in 95% of the content
                    // width. Example: 100 pixels wide allows 95; an 18 pt font steps to 17, 16 and
                    // so on. Below 10 pt it stops shrinking and takes one native measurement with
                    // a 95%-wide rectangle instead.
                    while ((fontSize.Width > contentRect.Width * 0.95f))
                    {
                        if (font.Size < 10)
                        {
                            Size size = Native.MeasureString(this.Handle, text, new Rectangle(contentRect.Left,
                                contentRect.Top, (int)(contentRect.Width * 0.95f), contentRect.Height), font);
                            fontSize = new SizeF(size.Width, size.Height);
                            break;
                        }

                        var old = font;
                        font = new Font(font.Name, font.Size - 1, font.Style);

                        // Only fonts made inside this loop are disposed; the control's own Font is
                        // never passed to Dispose, because the flag is still false on the first
                        // pass.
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
                // x is the text's offset inside the content area. Example: centred text 120 wide
                // in 100 gives -10, which the clamp below raises to 2.
                if (ha == HorizontalAlignment.Center)
                {
                    sf.Alignment = StringAlignment.Center;
                    x = (contentRect.Width - fontSize.Width) / 2;
                }
                else if (ha == HorizontalAlignment.Left)
                {
                    sf.Alignment = StringAlignment.Near;
                    x = 2;
                }
                else
                {
                    sf.Alignment = StringAlignment.Far;
                    x = contentRect.Width - fontSize.Width - 2;
                }
                if (x < 2)
                    x = 2;


                // Vertical placement is done by hand through y, so the string format keeps a Near
                // line alignment.
                sf.LineAlignment = StringAlignment.Near;
                VerticalAlignment va = this.Alignment.VerticalAlign();
                if (va == VerticalAlignment.Middle)
                {
                    y = (contentRect.Height - fontSize.Height) / 2;
                }
                else if (va == VerticalAlignment.Top)
                {
                    y = 2;
                }
                else
                {
                    y = contentRect.Height - fontSize.Height - 2;
                }

                // The text rectangle is no wider than the content width minus 4, so an overly wide
                // string is cut there even though the format asks for no clipping.
                RectangleF textRect = new RectangleF(contentRect.Left + x, contentRect.Top + y,
                    contentRect.Width - 4 > fontSize.Width ? fontSize.Width : contentRect.Width - 4, fontSize.Height);

                SolidBrush sBrush = new SolidBrush(textColor);
                g.DrawString(text, font, new SolidBrush(textColor), textRect, sf);
                sBrush.Dispose();

                // Disposes the last shrunken font, if any was created.
                if (isMustBeDispose)
                {
                    font.Dispose();
                    font = null;
                }
            }

            // The selection border is drawn last, so it lies over the background, icons and text,
            // inset 1 pixel with 24-pixel corners.
            if (this.Selected)
            {
                GraphicsHelper.DrawHollowRoundRectangle(g, DashStyle.Solid, 2, Resources.ThemesManager.Theme.LabelBoxSelectedBorderClr, new Rectangle(this.ClientRectangle.X + 1, this.ClientRectangle.Y + 1, this.ClientRectangle.Width - 2, this.ClientRectangle.Height - 2), 24, 24);
            }

            // Copies the finished bitmap to the screen before the off-screen objects are released.
            e.Graphics.DrawImage(bitmap, 0, 0);

            g.Dispose();

            bitmap.Dispose();
            cliptRegion.Dispose();
        }
    }
}
