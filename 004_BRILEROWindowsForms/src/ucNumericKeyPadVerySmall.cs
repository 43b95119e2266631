/*
 * Draws a 300 by 300 numeric touch pad from three skin images and turns mouse presses into key
 * events. Layout runs on resize: fifteen buttons get rectangles in a 4 by 4 grid of 75-pixel
 * cells, and PadStyle enables or disables the sign and decimal keys. A press stores the button
 * under the pointer in _activeIndex and starts a repeat timer. A release on the same enabled
 * button fires one click, and holding fires more clicks from the timer. Clicks raise OnPadEnter
 * for the Enter key and OnPadKeyPressed, with the button text and key, for every other button.
 */
using System;



using System.Drawing;

using System.Drawing.Drawing2D;

using System.Windows.Forms;


using System.Runtime.CompilerServices;



namespace BRILERO.Windows.Forms
{
    /// <summary>

    /// Represents a control to input numeric string.

    /// </summary>

    public class ucNumericKeyPadVerySmall : ucBaseControl
    {

        #region Events ...



        /// <summary>

        /// Enter 버튼 이벤트 핸들러를 정의함

        /// </summary>

        public event OnPadEnterEventHandler OnPadEnter
        {

            // Synchronized accessors lock on the instance while the handler list changes.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { fh_PadEnter += value; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { fh_PadEnter -= value; }

        }



        /// <summary>

        /// 버튼 이벤트 핸들러를 정의(여기서 숫자 문자열을 입력한다)

        /// </summary>

        public event OnKeyboardClickEventHander OnPadKeyPressed
        {

            [MethodImpl(MethodImplOptions.Synchronized)]
            add { fh_KeyPress += value; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { fh_KeyPress -= value; }

        }



        #endregion



        #region Properties ...

        private string Text { get { return string.Empty; } }

        /// <summary>

        /// Gets or set the style of a input text.

        /// </summary>

        public TextStyle PadStyle
        {

            get { return this._padStyle; }

            set
            {

                this._padStyle = value;





                // 정수와 암호는 +/-, . 을 사용하지 않고, IP 주소는 . 만 사용

                if (value == TextStyle.Integer || value == TextStyle.Password)

                    this._buttons[10].Enabled = this._buttons[11].Enabled = false;

                else if (value == TextStyle.IPAddress)

                { this._buttons[10].Enabled = false; this._buttons[11].Enabled = true; }

                else

                    this._buttons[10].Enabled = this._buttons[11].Enabled = true;



                // Repaints so the disabled keys show the disable image drawn in OnPaint.
                this.Refresh();

            }

        }



        /// <summary>
        /// Follows the WinForms designer convention: only a PadStyle other than the default Double
        /// is written to designer code.
        /// </summary>
        private bool ShouldSerializePadStyle()
        {

            return this.PadStyle != TextStyle.Double;

        }

        #endregion



        #region Variables ...



        /// <summary>
        /// Order matters: indexes 10 and 11 are the sign and decimal keys that PadStyle toggles, 12
        /// is Back, 13 Clear and 14 Enter, and the layout places buttons by these indexes.
        /// </summary>
        NumericButton[] _buttons = new NumericButton[15] { 
            new NumericButton("1", Keys.D1), 
            new NumericButton("2", Keys.D2), 
            new NumericButton("3", Keys.D3), 
            new NumericButton("4", Keys.D4), 

            new NumericButton("5", Keys.D5), 
            new NumericButton("6", Keys.D6), 
            new NumericButton("7", Keys.D7),
            new NumericButton("8", Keys.D8), 

            new NumericButton("9", Keys.D9), 
            new NumericButton("0", Keys.D0), 
            new NumericButton("+/-", Keys.Subtract),

            new NumericButton(".", Keys.Decimal), 
            new NumericButton("Back", Keys.Back), 
            new NumericButton("Clear", Keys.Clear), 

            new NumericButton("\r\n", Keys.Enter) };

            

            



        OnPadEnterEventHandler fh_PadEnter = null;

        OnKeyboardClickEventHander fh_KeyPress = null;



        Image normalImage = null; // 투명 이미지 + 키버튼

        Image activeImage = null;

        Image disableImage = null;





        // 전체 가로 : +(75+75+75+75)

        int[] cellBtnWidth = new int[4] { 75, 75, 75, 75 };



        // 전체 세로 : +(75+75+75+75)

        int[] cellBtnHeight = new int[4] { 75, 75, 75, 75 };



        private TextStyle _padStyle = TextStyle.Double;



        #endregion



        #region 생성자 ...



        /// <summary>

        /// Initializes a new instance of the ucNumericKeyPadVerySmall pad.

        /// </summary>

        public ucNumericKeyPadVerySmall()
        {

        }



        #endregion



        #region 멤버...



        private void InitializeComponents()
        {

            // At run time, layout is skipped until the control sits in a top-level window; in the
            // designer it always runs. OnResize calls this method, so it reruns on every resize.
            if (!IsDesignMode && this.TopLevelControl == null)

                return;





            // Fixes the size at 300 by 300 whatever size was requested, matching the four 75-pixel
            // columns and rows.
            this.Size = new System.Drawing.Size(300, 300);



            this.normalImage = Resources.ImagesManager.Control.NumericKeypadVerySmall;

            this.activeImage = Resources.ImagesManager.Control.NumericKeypadVerySmall_Active;

            this.disableImage = Resources.ImagesManager.Control.NumericKeypadVerySmall_Disable;



            this.Font = new Font("Consolas", 27);



            Point startPoint = new Point(0, 0);



            // Holds each column's left edge as the sum of the widths before it: 0, 75, 150 and
            // 225; cellHeights below does the same for the row tops.
            int[] cellWidths = new int[4];



            // 각 셀의 넓이를 구함.

            for (int i = 0; i < this.cellBtnWidth.Length; i++)

                cellWidths[i] = startPoint.X + this.GetArrayBeforeSum(i, this.cellBtnWidth);




            int[] cellHeights = new int[4];



            // 각 셀의 높이를 구함.

            for (int i = 0; i < this.cellBtnHeight.Length; i++)

                cellHeights[i] = startPoint.Y + this.GetArrayBeforeSum(i, this.cellBtnHeight);



            // 앞에서 구한 것 토대로 버튼 배열에 셋팅해줌

            int col, row, cx, cy;



            // 숫자 버튼



            for (int i = 0; i < 9; i++)
            {

                // Digits 1 to 9 fill the first three rows from left to right: i = 5 (the 6 key)
                // gives column 2, row 1 and the rectangle (150, 75, 75, 75).
                col = i % 3;

                row = i / 3;



                cx = cellBtnWidth[col];

                cy = cellBtnHeight[row];



                _buttons[i].ClientRectangle = new Rectangle(

                    cellWidths[col], cellHeights[row], cx, cy);

            }



            // The bottom row holds +/- (10), 0 (9) and . (11) in columns 0 to 2. Clear and Back
            // take column 3 of rows 0 and 1, and Enter spans rows 2 and 3 of column 3, 150 pixels
            // high at (225, 150).
            _buttons[10].ClientRectangle = new Rectangle(cellWidths[0], cellHeights[3], cellBtnWidth[0], cellBtnHeight[3]);

            _buttons[9].ClientRectangle = new Rectangle(cellWidths[1], cellHeights[3], cellBtnWidth[1], cellBtnHeight[3]);

            _buttons[11].ClientRectangle = new Rectangle(cellWidths[2], cellHeights[3], cellBtnWidth[2], cellBtnHeight[3]);



            // 날림, 클리어   

            _buttons[13].ClientRectangle = new Rectangle(cellWidths[3], cellHeights[0], cellBtnWidth[3], cellBtnHeight[0]);

            _buttons[12].ClientRectangle = new Rectangle(cellWidths[3], cellHeights[1], cellBtnWidth[3], cellBtnHeight[1]);





            // 2행 3열의 높이 + 높이

            int ch = cellBtnHeight[2] + cellBtnHeight[3];



            // 엔터 버튼

            _buttons[14].ClientRectangle = new Rectangle(cellWidths[3], cellHeights[2], cellBtnWidth[3], ch);



        }



        /// <summary>

        /// index 직전까지의 합

        /// </summary>

        private int GetArrayBeforeSum(int index, int[] array)
        {

            int sum = 0;



            // Sums array[0] through array[index - 1]; index 0 gives 0, and index 3 over the
            // 75-pixel entries gives 225.
            for (int i = 0; i < index; i++)
            {

                sum += array[i];

            }



            return sum;



        }



        #endregion



        #region Event Handler ...



        protected override void OnResize(EventArgs e)
        {

            // Lays out the buttons before the base raises Resize, then repaints with the new
            // rectangles.
            this.InitializeComponents();

            base.OnResize(e);

            this.Refresh();

        }





        /// <summary>
        /// Index of the button pressed at mouse down, or -1 when the press hit no button; the
        /// repeat timer and mouse up both read it.
        /// </summary>
        private int _activeIndex = -1;



        protected override void Dispose(bool disposing)
        {

            // Exceptions during cleanup are swallowed, and finally makes sure the base still
            // disposes.
            try
            {

                if (disposing)
                {

                    this.normalImage = null;

                    this.activeImage = null;

                    this.disableImage = null;





                    if (this._holdingTimer != null)
                    {

                        this._holdingTimer.Enabled = false;

                        this._holdingTimer.Dispose();

                        this._holdingTimer = null;

                    }



                    if (this._buttons != null)
                    {

                        foreach (NumericButton b in this._buttons)
                        {

                            if (b != null)

                                b.Dispose();

                        }



                        Array.Clear(this._buttons, 0, this._buttons.Length);

                        this._buttons = null;



                    }





                }



                if (this._holdingTimer != null)
                {

                    this._holdingTimer.Enabled = false;

                    this._holdingTimer.Dispose();

                    this._holdingTimer = null;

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
        /// Created on the first press and reused; it drives auto-repeat while a button is held.
        /// </summary>
        Timer _holdingTimer = null;



        protected override void OnMouseDown(MouseEventArgs e)
        {

            // Invalid 버튼 정보 섹션

            this._activeIndex = -1; // Undefined



            // 각 버튼을 순환하면서 영역내의 버튼을 획득

            //파라미터와의 비교에서 일치하는 값을 뽑아낸다.
            for (int i = 0; i < this._buttons.Length; i++)
            {

                // Edges are inclusive, so a point on a shared border belongs to the lower-index
                // button found first: x = 75 on the top row hits 1, not 2.
                if (
                    e.X >= this._buttons[i].ClientRectangle.Left && e.X <= this._buttons[i].ClientRectangle.Left + this._buttons[i].ClientRectangle.Width &&
                    e.Y >= this._buttons[i].ClientRectangle.Top && e.Y <= this._buttons[i].ClientRectangle.Top + this._buttons[i].ClientRectangle.Height)
                {

                    this._activeIndex = i; // 버튼 번호 획득

                    break;

                }

            }





            // 버튼 활성화 이미지 처리

            Graphics g = this.CreateGraphics();

            Rectangle rect;



            // Only an enabled button shows the pressed look, copied from the same area of the
            // active image straight onto the control.
            if (this._activeIndex >= 0 && this._buttons[this._activeIndex].Enabled)
            {

                rect = new Rectangle(

                        this._buttons[this._activeIndex].ClientRectangle.Left,

                        this._buttons[this._activeIndex].ClientRectangle.Y,

                        this._buttons[this._activeIndex].ClientRectangle.Width,

                        this._buttons[this._activeIndex].ClientRectangle.Height
                    );



                g.DrawImage(this.activeImage, rect, rect, GraphicsUnit.Pixel);

            }

            g.Dispose();



            if (this._holdingTimer == null)
            {

                this._holdingTimer = new Timer();

                this._holdingTimer.Tick += new EventHandler(_holdingTimer_Tick);



            }

            // The first repeat comes 500 ms after the press, and the tick handler then shortens
            // the interval to 200 ms. The Tick handler is attached only when the timer is first
            // created.
            this._holdingTimer.Interval = 500;

            this._holdingTimer.Enabled = true;



        }



        void _holdingTimer_Tick(object sender, EventArgs e)
        {

            this._holdingTimer.Interval = 200;





            // Repeats the click only for an enabled button other than Enter, so holding Enter
            // sends a single click on release.
            if (this._activeIndex >= 0 && this._buttons[this._activeIndex].Enabled && this._buttons[this._activeIndex].Key != Keys.Enter)
            {

                this.OnBtnClicked(this._buttons[this._activeIndex]);

            }



        }





        protected override void OnMouseUp(MouseEventArgs e)
        {

            // Stops auto-repeat before the release is handled.
            if (this._holdingTimer != null)

                this._holdingTimer.Enabled = false;





            int activeBtnIndex = -1;



            // 각 버튼을 순환하면서 영역내의 버튼을 획득

            for (int i = 0; i < this._buttons.Length; i++)
            {

                if (e.X >= this._buttons[i].ClientRectangle.Left &&

                    e.X <= this._buttons[i].ClientRectangle.Left + this._buttons[i].ClientRectangle.Width &&



                    e.Y >= this._buttons[i].ClientRectangle.Top &&

                    e.Y <= this._buttons[i].ClientRectangle.Top + this._buttons[i].ClientRectangle.Height)
                {

                    activeBtnIndex = i; // 버튼 번호 획득

                    break;

                }

            }





            // A click fires only when the release lands on the button that was pressed, so
            // dragging off a key cancels it; after a hold, this still adds one last click.
            if (this._activeIndex >= 0 && this._activeIndex == activeBtnIndex && this._buttons[this._activeIndex].Enabled)
            {

                this.OnBtnClicked(this._buttons[this._activeIndex]);

            }



            // 버튼 활성화 이미지 처리

            if (this._activeIndex >= 0 && this._buttons[this._activeIndex].Enabled)
            {

                Graphics g = this.CreateGraphics();



                Rectangle targetRect = new Rectangle(

                        this._buttons[this._activeIndex].ClientRectangle.Left,

                        this._buttons[this._activeIndex].ClientRectangle.Y,

                        this._buttons[this._activeIndex].ClientRectangle.Width,

                        this._buttons[this._activeIndex].ClientRectangle.Height);



                // Restores the button area from the normal image, undoing the pressed look drawn
                // on mouse down.
                g.DrawImage(this.normalImage, targetRect, targetRect, GraphicsUnit.Pixel);

                g.Dispose();

            }



        }



        private void OnBtnClicked(NumericButton numericButton)
        {

            if (numericButton.Enabled)
            {

                // Every click of an enabled button plays the touch sound, including repeats from
                // the timer.
                Utils.TouchingSound();



                // Enter 문자를 입력하면 지속적인 입력을 중단한다.
                if (numericButton.Key == Keys.Enter)
                {

                    // The timer is stopped and dropped, so the next press creates and wires a new
                    // one.
                    if (this._holdingTimer != null)
                    {

                        this._holdingTimer.Enabled = false;

                        this._holdingTimer = null;

                    }



                    if (fh_PadEnter != null) fh_PadEnter(this, new EventArgs());

                }

                else
                {

                    // Other keys pass their label and key; Back and Clear also come through here
                    // as Keys.Back and Keys.Clear.
                    if (fh_KeyPress != null) fh_KeyPress(numericButton.Text, numericButton.Key);

                }

            }

        }



        protected override void OnPaint(PaintEventArgs e)
        {

            // Paints into an offscreen bitmap and copies it to the screen in one step, which
            // avoids flicker; the bitmap, Graphics and clip region are disposed at the end.
            Bitmap buffBmp = new Bitmap(base.Width, base.Height);

            Graphics g = Graphics.FromImage(buffBmp);

            Region region = new Region(base.ClientRectangle);

            g.Clip = region;

            g.Clear(Resources.ThemesManager.Theme.NumericKeyPadBackClr);





            // 배경을 그린다.

            g.DrawImage(this.normalImage, 0, 0);



            // Disable하여야 할 버튼을 그린다.

            for (int i = 0; i < this._buttons.Length; i++)
            {

                if (!this._buttons[i].Enabled)
                {

                    // 비활성 버튼 영역에 비활성 이미지를 그린다.

                    Rectangle targetRect = new Rectangle(

                        this._buttons[i].ClientRectangle.Left,

                        this._buttons[i].ClientRectangle.Y,

                        this._buttons[i].ClientRectangle.Width,

                        this._buttons[i].ClientRectangle.Height);



                    g.DrawImage(this.disableImage, targetRect, targetRect, GraphicsUnit.Pixel);

                }

            }





            // 그림을 그린다.

            e.Graphics.DrawImage(buffBmp, 0, 0);





            g.Dispose();

            buffBmp.Dispose();



            region.Dispose();

        }



        /// <summary>
        /// Left empty so the background is not erased separately; OnPaint clears its buffer with
        /// the theme color and copies it over the whole control.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }



        #endregion







    }

}
