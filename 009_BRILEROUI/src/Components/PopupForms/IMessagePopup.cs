/*
 * Shows a custom message box that draws its title, icon and message into an off-screen bitmap and
 * lays out up to two buttons according to the chosen MessageBoxButtons value. The constructor sets
 * button captions, widths, images and positions. It shrinks the message font until the text fits,
 * picks the icon image and attaches one of two timer handlers. OnLoad then starts that timer.
 * Button taps and Enter/Escape go through FormEnterTapped and FormEscapeTapped, which stop the
 * timer and set Result, while the timer handlers set Result and IsTimeOut when time runs out.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BRILERO.Windows.Forms;

namespace BRILERO.UI.Components.PopupForms
{
    /// <summary>
    /// TabletV3Client 화면에서 사용중인 MessageBox의 커스텀버전.
    /// BRILERO.Windows.Forms를 부가적으로 이용한다.
    /// </summary>
    public class IMessagePopup : ucForm
    {
        /// <summary>
        /// Height of the title band painted at the top of the form, from y 0 to y 65.
        /// </summary>
        private const int Title_Height = 65;
    
        /// <summary>
        /// 타임아웃시 TimeOut 필드가 Y로 셋트된다.
        /// </summary>
        public bool IsTimeOut { get; set; }

        /// <summary>
        /// 다이얼로그 리턴 값
        ///    Yes  6
        ///    No 7
        ///  Retry 4
        ///    OK 1
        ///    Close/Cancel 2
        /// </summary>
        public System.Windows.Forms.DialogResult Result
        {
            get { return this._Result; }
            set
            {
                // None is dropped, so once a real answer is stored it can be replaced by another
                // answer but never cleared back to None.
                if (value != System.Windows.Forms.DialogResult.None)
                {
                    this._Result = value;
                }
            }
        }

        public override bool WeakenControls
        {
            // The getter always reports false, whatever the setter stores in the base field.
            get { return false; }
            set { _WeakenControls = value; }
        }

        #region Private Field

        private string _title = String.Empty;
        private string _message = String.Empty;
        private MessageBoxButtons _buttons = MessageBoxButtons.OKCancel;

        /// <summary>
        /// One timer serves two modes: a one-second countdown when the time label is shown, or a
        /// single delay of the full timeout otherwise.
        /// </summary>
        private System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

        private bool _timeLabelVisible = false;
        /// <summary>
        /// Milliseconds; in countdown mode it drops by 1000 per tick and the title shows it as
        /// whole seconds.
        /// </summary>
        private int _timeout = 0;

        /// <summary>
        /// Area the message is drawn in and fitted against; x 90 leaves room for the 60-wide icon
        /// drawn at x 10.
        /// </summary>
        private Rectangle _messageRectangle = new Rectangle(90, 80, 380, 160);
        /// <summary>
        /// Owned by this form: replaced during fitting and disposed in Dispose.
        /// </summary>
        private Font _messageFont = null;
        private Image infoImage = null;
        private DialogResult _Result = System.Windows.Forms.DialogResult.None;

        private System.ComponentModel.IContainer components = null;

        #endregion

        public IMessagePopup(string text, string title, MessageBoxButtons buttons, MessageBoxIcon icon, int timeout, bool timeLabelVisible)
        {
            InitializeComponent();
            BRILERO.Windows.Forms.GraphicsHelper.NotifyActivedFormWeakened();
            IsTimeOut = false;
            base.StatusBarVisible = false;
            this.SuspendLayout();
            base.Location = new Point(0, 499);
            base.Border = true;

            this.BackColor = Resources.ThemesManager.Theme.FormBackColor;
            this.ForeColor = Resources.ThemesManager.Theme.MsgBoxForeClr;

            this._title = title;
            this._message = text;

            // Fitting starts at 14 pt bold in the form's font family and can only shrink from
            // there.
            this._messageFont = new Font(this.Font.Name, 14, FontStyle.Bold);
            if (!String.IsNullOrEmpty(_message))
            {
                if (SelreFen.OS.Native.MeasureString(this.Handle, _message, _messageRectangle, _messageFont).Height > _messageRectangle.Height)
                {
                    // Steps down by 0.5 pt, disposing each font before replacing it, and stops at
                    // the first size whose measured height fits the rectangle. For example, if 13
                    // pt fits, it creates 14, 13.5 and 13. If nothing fits, the last font made is
                    // 0.5 pt.
                    for (float fontSize = this._messageFont.Size; fontSize > 0; fontSize -= 0.5f)
                    {
                        Font newFont = new Font(_messageFont.Name, fontSize, this._messageFont.Style);
                        _messageFont.Dispose();
                        _messageFont = newFont;
                        if (SelreFen.OS.Native.MeasureString(this.Handle, _message, _messageRectangle, _messageFont).Height <= _messageRectangle.Height)
                        {
                            break;
                        }
                    }
                }
            }

            this._buttons = buttons;

            // Two-button sets put btnCancel at x 0 and btnDone at x 240, both at y 240 below the
            // 240-high background. Button sets with no branch here keep the designer positions at
            // y 300.
            if (buttons == MessageBoxButtons.OKCancel)
            {
                btnDone.LocalizableTextKeyword = "Ok";
                btnCancel.LocalizableTextKeyword = "Cancel";
                btnDone.Width = 240;
                btnCancel.Width = 239;

                //240w 가로로 넓은 버튼.
                this.btnCancel.Image = Resources.ImagesManager.Message.PopBtn_240w;
                this.btnCancel.ActiveImage = Resources.ImagesManager.Message.PopBtn_240w_Active;
                this.btnDone.Image = Resources.ImagesManager.Message.PopBtn_240w;
                this.btnDone.ActiveImage = Resources.ImagesManager.Message.PopBtn_240w_Active;
                btnDone.Location = new Point(240, 240);
                btnCancel.Location = new Point(0, 240);
            }
            else if (buttons == MessageBoxButtons.OK)
            {
                btnDone.LocalizableTextKeyword = "Done";
                btnCancel.Visible = false;
                btnDone.Width = 480;

                //480w 가로로 넓은 버튼.
                this.btnDone.Image = Resources.ImagesManager.Message.PopBtn_480w;
                this.btnDone.ActiveImage = Resources.ImagesManager.Message.PopBtn_480w_Active;
                btnDone.Location = new Point(0, 240);
            }
            else if (buttons == MessageBoxButtons.YesNo || buttons == MessageBoxButtons.YesNoCancel)
            {
                btnDone.LocalizableTextKeyword = "Yes";
                btnCancel.LocalizableTextKeyword = "No";

                //240w 가로로 넓은 버튼.
                this.btnCancel.Image = Resources.ImagesManager.Message.PopBtn_240w;
                this.btnCancel.ActiveImage = Resources.ImagesManager.Message.PopBtn_240w_Active;
                this.btnDone.Image = Resources.ImagesManager.Message.PopBtn_240w;
                this.btnDone.ActiveImage = Resources.ImagesManager.Message.PopBtn_240w_Active;
                btnDone.Width = 240;
                btnCancel.Width = 239;
                btnDone.Location = new Point(240, 240);
                btnCancel.Location = new Point(0, 240);
            }
            else if (buttons == MessageBoxButtons.RetryCancel)
            {
                btnDone.LocalizableTextKeyword = "Retry";
                btnCancel.LocalizableTextKeyword = "Cancel";
                btnDone.Width = 239;
                btnCancel.Width = 240;
                this.btnCancel.Image = Resources.ImagesManager.Message.PopBtn_240w;
                this.btnCancel.ActiveImage = Resources.ImagesManager.Message.PopBtn_240w_Active;
                this.btnDone.Image = Resources.ImagesManager.Message.PopBtn_240w;
                this.btnDone.ActiveImage = Resources.ImagesManager.Message.PopBtn_240w_Active;
                btnDone.Location = new Point(240, 240);
                btnCancel.Location = new Point(0, 240);
            }

			// Because MessageBoxIcon values alias, Exclamation maps to Warning and Hand or Stop
			// map to Error. Information, Asterisk and any other value get the Info image, and None
			// gets no image.
			if (icon == MessageBoxIcon.Warning)
            {
                this.infoImage = Resources.ImagesManager.Message.Warning;
            }
            else if (icon == MessageBoxIcon.Question)
            {
                this.infoImage = Resources.ImagesManager.Message.Question;
            }
            else if (icon == MessageBoxIcon.Error)
            {
                this.infoImage = Resources.ImagesManager.Message.Error;
            }
            else if (icon == MessageBoxIcon.None)
            {
                this.infoImage = null;
            }
            else
            {
                this.infoImage = Resources.ImagesManager.Message.Info;
            }

            this._timeLabelVisible = timeLabelVisible;
            // The timer is only configured here; OnLoad enables it. With the label shown and
            // timeout 5000, the title reads 5s, then 4s and so on, and the fifth tick times out.
            // Without the label, a single tick fires after 5000 ms.
            if (timeout > 0)
            {
                this._timeout = timeout;
                if (_timeLabelVisible)
                {
                    timer.Interval = 1000;
                    timer.Tick += new EventHandler(visibleTimer_Tick);
                }
                else
                {
                    timer.Interval = timeout;
                    timer.Tick += new EventHandler(timer_Tick);
                }
            }
            else
            {
                this.timer.Enabled = false;
            }

            this.ResumeLayout(false);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Starting the timer on load rather than in the constructor makes the countdown begin
            // when the form appears. A timeout of zero or less never starts it.
            if (_timeout > 0)
            {
                if (_timeLabelVisible)
                {
                    this.timer.Enabled = true;
                }
                else
                {
                    this.timer.Enabled = true;
                }
            }
            else
            {
                this.timer.Enabled = false;
            }
        }

        private void visibleTimer_Tick(object sender, EventArgs e)
        {
            // Subtracts the 1000 ms interval, so a timeout that is not a whole number of seconds
            // ends early. For example, 2500 gives 1500, then 500, then -500, and the title reads
            // 2s, 1s, 0s before it expires on the third tick.
            this._timeout -= timer.Interval;
            if (this._timeout <= 0)
            {
                this.IsTimeOut = true;
                this.timer.Enabled = false;
                this.timer.Tick -= new EventHandler(visibleTimer_Tick);
                // When the countdown runs out, IsTimeOut is set, OK and OKCancel resolve to OK and
                // YesNo resolves to Yes. Other button sets leave Result unchanged.
                if (this._buttons == MessageBoxButtons.OK)
                {
                    Result = DialogResult.OK;
                }
                else if (this._buttons == MessageBoxButtons.OKCancel)
                {
                    Result = DialogResult.OK;
                }
                else if (this._buttons == MessageBoxButtons.YesNo)
                {
                    Result = DialogResult.Yes;
                }
            }
            else
            {
                // Repaints so the title shows the new remaining seconds.
                this.Refresh();
            }
        }

        /// <summary>
        /// Fires once after the full delay. Here OKCancel resolves to Cancel, YesNo to No and
        /// YesNoCancel to Cancel, unlike the countdown handler; RetryCancel leaves Result
        /// unchanged.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            this.IsTimeOut = true;
            this.timer.Enabled = false;
            // Detaching the handler keeps it from firing again if the timer is re-enabled.
            this.timer.Tick -= new EventHandler(timer_Tick);
            if (this._buttons == MessageBoxButtons.OK)
            {
                Result = DialogResult.OK;
            }
            else if (this._buttons == MessageBoxButtons.OKCancel)
            {
                Result = DialogResult.Cancel;
            }
            else if (this._buttons == MessageBoxButtons.YesNo)
            {
                Result = DialogResult.No;
            }
            else if (this._buttons == MessageBoxButtons.YesNoCancel)
            {
                Result = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Replaces the text and repaints; a null box is ignored. The message font keeps the size
        /// fitted for the text given to the constructor.
        /// </summary>
        public static void Update(IMessagePopup box, String text, String title)
        {
            if (box != null)
            {
                box._title = title;
                box._message = text;
                box.Refresh();
            }
        }

        private void btnDone_Click(object sender, EventArgs e)
        {
            // Taps reach the same handler as the Enter key, so both paths set Result the same way.
            this.FormEnterTapped();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Taps reach the same handler as the Escape key.
            this.FormEscapeTapped();
        }

        /// <summary>
        /// The base implementation is not called, so nothing in it runs when the form is activated.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            //강제 오동작 방지.
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Everything is drawn into a bitmap the size of the form and copied to the screen in
            // one DrawImage call, so the screen gets the finished frame.
            Bitmap bmp = new Bitmap(this.Width, this.Height);
            Graphics g = Graphics.FromImage(bmp);

            g.Clear(this.BackColor);
            Rectangle messageFormRectangle = new Rectangle(0, 1, 480, 240);

            // The background image covers 480 by 240 starting at y 1; the buttons sit in the strip
            // below it.
            BRILERO.Windows.Forms.GraphicsHelper.DrawImageWithDefaultColorKey(g, Resources.ImagesManager.Message.PopBbackground, messageFormRectangle);
            Rectangle messageTitleRectangle = new Rectangle(20, 0, this.Width - 40, IMessagePopup.Title_Height);

            StringFormat f = new StringFormat();

            string displayTxt  = _title;
            // With the countdown shown, the title becomes "Title (4s)", or "(4s)" when there is no
            // title, using integer seconds.
            if (this._timeLabelVisible)
            {
                if (!String.IsNullOrEmpty(_title))
                    displayTxt = String.Format("{0} ({1}s)", _title, this._timeout / 1000);
                else
                    displayTxt = String.Format("({0}s)", this._timeout / 1000);
            }

            if (!String.IsNullOrEmpty(displayTxt))
            {
                f.Alignment = StringAlignment.Near;
                f.LineAlignment = StringAlignment.Center;

                // The title font and brush are created and disposed on every paint.
                Font titleFont = new Font("Lucida Sans Unicode", 18, FontStyle.Bold);
                Brush titleBrush = new SolidBrush(this.ForeColor);

                g.DrawString(displayTxt, titleFont, titleBrush, messageTitleRectangle, f);
                titleBrush.Dispose();
                titleFont.Dispose();
            }

            if (bmp != null)
            {
                // The icon goes in a 60 by 60 square at the left, level with the top of the
                // message rectangle.
                Rectangle imageRectangle = new Rectangle(10, 80, 60, 60);
                BRILERO.Windows.Forms.GraphicsHelper.DrawImageWithDefaultColorKey(g, this.infoImage, imageRectangle);
            }

            if (!String.IsNullOrEmpty(_message))
            {
                f.Alignment = StringAlignment.Near;
                f.LineAlignment = StringAlignment.Near;
                // NoClip lets text run past the rectangle; the constructor's font fitting is what
                // keeps it inside.
                f.FormatFlags = StringFormatFlags.NoClip;
                Brush messageBrush = new SolidBrush(Resources.ThemesManager.Theme.MsgBoxMsgClr);
                g.DrawString(this._message, this._messageFont, messageBrush, _messageRectangle, f);
                messageBrush.Dispose();
            }
            
                Pen lightPen = new Pen(Color.White, 2);
                lightPen.Dispose();
                Pen darkPen = new Pen(Color.White, 1);
                darkPen.Dispose();
            
            // The finished bitmap is copied to the screen, and the graphics and bitmap made for
            // this paint are then disposed.
            e.Graphics.DrawImage(bmp, 0, 0);
            g.Dispose();
            bmp.Dispose();
        }

        /// <summary>
        /// Nothing is painted before OnPaint, which clears the whole bitmap with BackColor itself.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            //배경 그리기 기능 무효화 시킴.
            //background-gradiation, background-image.
        }

        protected override void FormEnterTapped()
        {
            // enter 혹은 확인버튼 기능.
            if (this.timer.Enabled)
            {
                this.timer.Enabled = false;
                this.timer.Tick -= new EventHandler(timer_Tick);
            }

            // OK and OKCancel give OK, YesNo and YesNoCancel give Yes, and RetryCancel gives
            // Retry.
            if (_buttons == MessageBoxButtons.OK || _buttons == MessageBoxButtons.OKCancel)
                Result = DialogResult.OK;
            else if (_buttons == MessageBoxButtons.YesNo || _buttons == MessageBoxButtons.YesNoCancel)
                Result = DialogResult.Yes;
            else if (_buttons == MessageBoxButtons.RetryCancel)
            {
                Result = DialogResult.Retry;
            }
        }

        protected override void FormEscapeTapped()
        {
            //esc 혹은 취소 버튼 기능.
            if (this.timer.Enabled)
            {
                this.timer.Enabled = false;
                this.timer.Tick -= new EventHandler(timer_Tick);
            }

            // With the OK-only set nothing is assigned, so Result keeps its current value, which
            // is None if nothing was chosen before.
            if (_buttons == MessageBoxButtons.OKCancel)
                Result = DialogResult.Cancel;
            else if (_buttons == MessageBoxButtons.YesNo || _buttons == MessageBoxButtons.YesNoCancel)
                Result = DialogResult.No;
            else if (_buttons == MessageBoxButtons.RetryCancel)
                Result = DialogResult.Cancel;
        }

        protected override void Dispose(bool disposing)
        {
            // Besides the designer container, this releases the fitted message font and the timer
            // that the form owns.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            if (disposing)
            {
                if (this._messageFont != null)
                {
                    this._messageFont.Dispose();
                    this._messageFont = null;
                }
                this._message = String.Empty;

                if (this.timer != null)
                {
                    this.timer.Dispose();
                    // The timer is set to null after disposal.
                    this.timer = null;
                }
            }

            base.Dispose(disposing);
        }

        #region Microsoft Windows Forms Designer generated.

        private BRILERO.Windows.Forms.ucButton btnDone;
        private BRILERO.Windows.Forms.ucButton btnCancel;

        /// <summary>
        /// Designer defaults put both buttons at y 300 in a 480 by 301 client area; the constructor
        /// moves them for the button sets it handles. The Tapped events are attached here.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnDone = new BRILERO.Windows.Forms.ucButton();
            this.btnCancel = new BRILERO.Windows.Forms.ucButton();
            this.SuspendLayout();
            // 
            // btnDone
            // 
            this.btnDone.Font = new System.Drawing.Font("Lucida Sans Unicode", 16F, System.Drawing.FontStyle.Bold);
            this.btnDone.LocalizableTextKeyword = "Done";
            this.btnDone.Location = new System.Drawing.Point(0, 300);
            this.btnDone.Name = "btnDone";
            this.btnDone.Size = new System.Drawing.Size(239, 60);
            this.btnDone.TabIndex = 2;
            this.btnDone.Text = "Done";
            this.btnDone.TransParent = false;
            this.btnDone.IsDefaultColorKey = false;
            this.btnDone.Tapped += new EventHandler(btnDone_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Font = new System.Drawing.Font("Lucida Sans Unicode", 16F, System.Drawing.FontStyle.Bold);
            this.btnCancel.LocalizableTextKeyword = "Cancel";
            this.btnCancel.Location = new System.Drawing.Point(240, 300);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(240, 60);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.TransParent = false;
            this.btnCancel.IsDefaultColorKey = false;
            this.btnCancel.Tapped += new EventHandler(btnCancel_Click);
            // 
            // IMessagePopup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.btnDone);
            this.Controls.Add(this.btnCancel);
            this.ClientSize = new System.Drawing.Size(480, 301);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "IMessagePopup";
            this.Text = "IMessagePopup";
            this.ResumeLayout(false);
        }

        #endregion
    }


}
