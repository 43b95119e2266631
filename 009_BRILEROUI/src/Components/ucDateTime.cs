/*
 * A touch-oriented spinner control for editing one of three kinds of value: a calendar date, a
 * time of day, or a duration in hours, minutes and seconds. The current DateType decides which of
 * three backing values is shown: CurrentDate, CurrentTime or CurrentSpan. The three field columns
 * each have a title label, an up button, a value button and a down button. initializeDateType maps
 * the physical buttons into column arrays and tags each column with its field index.
 * SetControlsLocation sizes the columns, and RefreshNumBtnStr writes the texts. Up, down and value
 * taps go through IncreaseDate or a numeric dialog, and then through the property setters, which
 * redraw the texts.
 */
using System;
using System.Text;
using System.Windows.Forms;
using BRILERO.Windows.Forms;
using BRILERO.Core;
using System.Drawing;
using Resources;
using SelreFen.Application.Core;

namespace BRILERO.UI.Components
{
    /// <summary>
    /// Each field is identified by the integer Tag on its buttons: 0 is year or hours, 1 is month
    /// or minutes, 2 is day or seconds. The on-screen column order is held separately in the arrays
    /// below.
    /// </summary>
    public class ucDateTime : ucUserControl
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Column titles. Their texts are set by initializeDateType, and their positions come from
        /// SetControlsLocation through lblTitles.
        /// </summary>
        private BRILERO.Windows.Forms.ucLabel lblTitle1;
        private BRILERO.Windows.Forms.ucLabel lblTitle2;
        private BRILERO.Windows.Forms.ucLabel lblTitle3;
        private BRILERO.Windows.Forms.ucButton btnUp1;
        private BRILERO.Windows.Forms.ucButton btnUp2;
        private BRILERO.Windows.Forms.ucButton btnUp3;
        /// <summary>
        /// Value buttons. Tapping one opens a numeric entry dialog for that field. Their Tag (0, 1
        /// or 2) names the field, whichever column they end up in.
        /// </summary>
        private BRILERO.Windows.Forms.ucButton btnValue1;
        private BRILERO.Windows.Forms.ucButton btnValue2;
        private BRILERO.Windows.Forms.ucButton btnValue3;
        private BRILERO.Windows.Forms.ucButton btnDown1;
        private BRILERO.Windows.Forms.ucButton btnDown2;
        private BRILERO.Windows.Forms.ucButton btnDown3;
        /// <summary>
        /// Header label across the top of the control. TitleText and TimeDateStr both read and
        /// write its text.
        /// </summary>
        private BRILERO.Windows.Forms.ucLabel lblTimeDate;
        /// <summary>
        /// Shown only in 12-hour HourMinuteSecond mode, in an extra leftmost column. Tapping it
        /// shifts CurrentTime by twelve hours.
        /// </summary>
        private BRILERO.Windows.Forms.ucButton btnAMPM;

        public ucDateTime()
        {
            // Children must exist before anything below touches them, because initializeDateType
            // and the color assignment both dereference them.
            InitializeComponent();

            SuspendLayout();

            // The designer colors are replaced with the theme's focused-text color for the header
            // and all three titles.
            lblTimeDate.ForeColor = lblTitle1.ForeColor = lblTitle2.ForeColor = lblTitle3.ForeColor = ThemesManager.Theme.FocusedTextClr;

            // Runs once for the default DateType (TimeSpan). This fills the column arrays, lays
            // out the children and writes the initial value texts.
            initializeDateType();

            btnUp1.Image = ImagesManager.General.SpinUp;
            btnDown1.Image = ImagesManager.General.SpinDown;
            btnUp2.Image = ImagesManager.General.SpinUp;
            btnDown2.Image = ImagesManager.General.SpinDown;
            btnUp3.Image = ImagesManager.General.SpinUp;
            btnDown3.Image = ImagesManager.General.SpinDown;

            // Passing false skips an immediate layout pass. Positions were already set explicitly
            // by SetControlsLocation inside initializeDateType.
            ResumeLayout(false);
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                    components.Dispose();
            }

            // The font is disposed only at runtime, and only when it is not one of the theme's
            // shared static fonts. Disposing a shared font would break every other control using
            // it.
            if (!ucUserControl.IsDesignMode)
            {
                if (textFont != null && ThemesManager.Theme.StaticFontList.Contains(textFont) == false)
                {
                    textFont.Dispose();
                    textFont = null;
                }
            }
            base.Dispose( disposing );
        }

        #region 窗体设计器生成的代码
        /// <summary>
        /// Creates the fourteen children with fixed positions for a 430 x 300 control and wires
        /// their Tapped events: up buttons to btnUps_Click, down buttons to btnDowns_Click, value
        /// buttons to btnValue_Click. SetControlsLocation later overwrites these positions and
        /// sizes.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTitle1 = new BRILERO.Windows.Forms.ucLabel();
            this.lblTitle2 = new BRILERO.Windows.Forms.ucLabel();
            this.lblTitle3 = new BRILERO.Windows.Forms.ucLabel();
            this.btnUp1 = new BRILERO.Windows.Forms.ucButton();
            this.btnUp2 = new BRILERO.Windows.Forms.ucButton();
            this.btnUp3 = new BRILERO.Windows.Forms.ucButton();
            this.btnValue1 = new BRILERO.Windows.Forms.ucButton();
            this.btnValue2 = new BRILERO.Windows.Forms.ucButton();
            this.btnValue3 = new BRILERO.Windows.Forms.ucButton();
            this.btnDown1 = new BRILERO.Windows.Forms.ucButton();
            this.btnDown2 = new BRILERO.Windows.Forms.ucButton();
            this.btnDown3 = new BRILERO.Windows.Forms.ucButton();
            this.lblTimeDate = new BRILERO.Windows.Forms.ucLabel();
            this.btnAMPM = new BRILERO.Windows.Forms.ucButton();
            this.SuspendLayout();
            //
            // ucDateTime
            //

            this.lblTimeDate.ForeColor = global::System.Drawing.SystemColors.ControlLightLight;
            this.lblTimeDate.Location = new global::System.Drawing.Point( 0, 0 );
            this.lblTimeDate.Name = "lblTimeDate";
            this.lblTimeDate.Size = new global::System.Drawing.Size( 430, 50 );
            this.lblTimeDate.TabIndex = 0;
            this.lblTimeDate.TextImageRelationStyle = global::BRILERO.Windows.Forms.TextImageRelationStyle.TextBesideImage;
            this.lblTimeDate.Border = true;

            this.lblTitle1.ForeColor = global::System.Drawing.SystemColors.ControlLightLight;
            this.lblTitle1.Location = new global::System.Drawing.Point( 71, 50 );
            this.lblTitle1.Name = "lblTitle1";
            this.lblTitle1.Size = new global::System.Drawing.Size( 115, 31 );
            this.lblTitle1.TabIndex = 1;
            this.lblTitle1.TextImageRelationStyle = global::BRILERO.Windows.Forms.TextImageRelationStyle.TextBesideImage;

            this.lblTitle2.ForeColor = global::System.Drawing.SystemColors.ControlLightLight;
            this.lblTitle2.Location = new global::System.Drawing.Point( 191, 50 );
            this.lblTitle2.Name = "lblTitle2";
            this.lblTitle2.Size = new global::System.Drawing.Size( 115, 31 );
            this.lblTitle2.TabIndex = 2;
            this.lblTitle2.TextImageRelationStyle = global::BRILERO.Windows.Forms.TextImageRelationStyle.TextBesideImage;

            this.lblTitle3.ForeColor = global::System.Drawing.SystemColors.ControlLightLight;
            this.lblTitle3.Location = new global::System.Drawing.Point( 311, 50 );
            this.lblTitle3.Name = "lblTitle3";
            this.lblTitle3.Size = new global::System.Drawing.Size( 115, 31 );
            this.lblTitle3.TabIndex = 3;
            this.lblTitle3.TextImageRelationStyle = global::BRILERO.Windows.Forms.TextImageRelationStyle.TextBesideImage;

            this.btnUp1.Location = new global::System.Drawing.Point( 71, 88 );
            this.btnUp1.Name = "btnUp1";

            this.btnUp1.Size = new global::System.Drawing.Size( 115, 50 );
            this.btnUp1.TabIndex = 4;
            this.btnUp1.TextHeight = 50;
            this.btnUp1.TransParent = true;
            this.btnUp1.Tapped += new EventHandler( btnUps_Click );
            this.btnUp2.Location = new global::System.Drawing.Point( 191, 88 );
            this.btnUp2.Name = "btnUp2";

            this.btnUp2.Size = new global::System.Drawing.Size( 115, 50 );
            this.btnUp2.TabIndex = 5;
            this.btnUp2.TextHeight = 50;
            this.btnUp2.TransParent = true;
            this.btnUp2.Tapped += new EventHandler( btnUps_Click );
            this.btnUp3.Location = new global::System.Drawing.Point( 311, 88 );
            this.btnUp3.Name = "btnUp3";

            this.btnUp3.Size = new global::System.Drawing.Size( 115, 50 );
            this.btnUp3.TabIndex = 6;
            this.btnUp3.TextHeight = 50;
            this.btnUp3.TransParent = true;
            this.btnUp3.Tapped += new EventHandler( btnUps_Click );
            this.btnValue1.Location = new global::System.Drawing.Point( 71, 153 );
            this.btnValue1.Name = "btnValue1";

            this.btnValue1.Size = new global::System.Drawing.Size( 115, 65 );
            this.btnValue1.TabIndex = 7;
            this.btnValue1.TextHeight = 50;
            this.btnValue1.TransParent = false;
            this.btnValue1.Tapped += new EventHandler( btnValue_Click );
            this.btnValue1.Border = true;
            this.btnValue2.Location = new global::System.Drawing.Point( 191, 153 );
            this.btnValue2.Name = "btnValue2";

            this.btnValue2.Size = new global::System.Drawing.Size( 115, 65 );
            this.btnValue2.TabIndex = 8;
            this.btnValue2.TextHeight = 50;
            this.btnValue2.TransParent = false;
            this.btnValue2.Tapped += new EventHandler( btnValue_Click );
            this.btnValue2.Border = true;
            this.btnValue3.Location = new global::System.Drawing.Point( 311, 153 );
            this.btnValue3.Name = "btnValue3";

            this.btnValue3.Size = new global::System.Drawing.Size( 115, 65 );
            this.btnValue3.TabIndex = 9;
            this.btnValue3.TextHeight = 50;
            this.btnValue3.TransParent = false;
            this.btnValue3.Tapped += new EventHandler( btnValue_Click );
            this.btnValue3.Border = true;
            this.btnDown1.Location = new global::System.Drawing.Point( 71, 233 );
            this.btnDown1.Name = "btnDown1";

            this.btnDown1.Size = new global::System.Drawing.Size( 115, 50 );
            this.btnDown1.TabIndex = 10;
            this.btnDown1.TextHeight = 50;
            this.btnDown1.TransParent = true;
            this.btnDown1.Tapped += new EventHandler( btnDowns_Click );
            this.btnDown2.Location = new global::System.Drawing.Point( 191, 233 );
            this.btnDown2.Name = "btnDown2";

            this.btnDown2.Size = new global::System.Drawing.Size( 115, 50 );
            this.btnDown2.TabIndex = 11;
            this.btnDown2.TextHeight = 50;
            this.btnDown2.TransParent = true;
            this.btnDown2.Tapped += new EventHandler( btnDowns_Click );
            this.btnDown3.Location = new global::System.Drawing.Point( 311, 233 );
            this.btnDown3.Name = "btnDown3";

            this.btnDown3.Size = new global::System.Drawing.Size( 115, 50 );
            this.btnDown3.TabIndex = 12;
            this.btnDown3.TextHeight = 50;
            this.btnDown3.TransParent = true;
            this.btnDown3.Tapped += new EventHandler( btnDowns_Click );
            this.btnAMPM.Location = new Point(0, 153);
            this.btnAMPM.Name = "btnAMPM";
            this.btnAMPM.Size = new global::System.Drawing.Size(115, 65);
            this.btnAMPM.TabIndex = 13;
            this.btnAMPM.TextHeight = 50;
            this.btnAMPM.TransParent = false;
            this.btnAMPM.Tapped += new EventHandler( btnAMPM_Tapped);
            this.btnAMPM.Border = true;
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScaleDimensions = new System.Drawing.SizeF( 96F, 96F );
            this.Controls.Add( btnDown3 );
            this.Controls.Add( btnDown2 );
            this.Controls.Add( btnDown1 );
            this.Controls.Add( btnValue3 );
            this.Controls.Add( btnValue2 );
            this.Controls.Add( btnValue1 );
            this.Controls.Add( btnUp3 );
            this.Controls.Add( btnUp2 );
            this.Controls.Add( btnUp1 );
            this.Controls.Add( lblTitle3 );
            this.Controls.Add( lblTitle2 );
            this.Controls.Add( lblTitle1 );
            this.Controls.Add( lblTimeDate );
            this.Controls.Add(btnAMPM);
            this.Name = "ucDateTime";
            this.Size = new global::System.Drawing.Size( 430, 300 );
            this.ResumeLayout(false);

        }
        #endregion


        #region print事件
        /// <summary>
        /// Paints the background and optional border into an off-screen bitmap, then copies it to
        /// the screen in one DrawImage call, so the clear and the border appear together.
        /// </summary>
        protected override void OnPaint( PaintEventArgs e )
        {
            Bitmap bmp = new Bitmap( this.Width, this.Height );
            System.Drawing.Graphics drawGraphic = System.Drawing.Graphics.FromImage( bmp );

            // Clipping to the client rectangle keeps the border stroke from drawing past the
            // control's edges.
            Region region = new Region( this.ClientRectangle );
            drawGraphic.Clip = region;

            drawGraphic.Clear( this.BackColor );

            if( Border )
            {
                Pen borderPen = new System.Drawing.Pen( this.BorderColor, this.BorderWidth );
                // The pen is centred on the rectangle path. Insetting by half the pen width and
                // shrinking by the full width keeps the whole stroke inside the control. For
                // example, a width of 4 gives a rectangle at (2, 2) that is 8 pixels smaller
                // overall.
                drawGraphic.DrawRectangle( borderPen,
                    this.BorderWidth / 2,
                    this.BorderWidth / 2,
                    this.Width - this.BorderWidth,
                    this.Height - this.BorderWidth );
                borderPen.Dispose();
            }

            e.Graphics.DrawImage( bmp, 0, 0, new Rectangle( 0, 0, bmp.Width, bmp.Height ), GraphicsUnit.Pixel );
            // The Graphics, Bitmap and Region are released here because they are created on every
            // paint.
            drawGraphic.Dispose();
            bmp.Dispose();
            region.Dispose();
        }

        protected override void OnResize( EventArgs e )
        {
            base.OnResize( e );
            // Columns are recomputed from the new size on every resize. Refresh then repaints at
            // once, so the border is redrawn at the new size.
            SetControlsLocation();
            this.Refresh();
        }
        #endregion

        #region 自定义控件属性
        /// <summary>
        /// Layout constants in pixels. xMargin is the gap between columns. yMargin sits between the
        /// titles and the up buttons. mainyMargin sits above and below the value buttons.
        /// _titleBtnHeight is the title label height. _panelTHeight is where the titles start,
        /// below the header. _bottomHeight is the space left under the down buttons.
        /// </summary>
        const int xMargin = 5;
        const int yMargin = 7;
        const int mainyMargin = 15;
        const int _titleBtnHeight = 31;
        private int _panelTHeight = 53;
        private int _bottomHeight=17;

        /// <summary>
        /// The controls are held in on-screen column order, left to right. SetControlsLocation
        /// places element i in column i, so reordering these arrays reorders the columns.
        /// </summary>
        private BRILERO.Windows.Forms.ucLabel[] lblTitles = new ucLabel[3];
        private BRILERO.Windows.Forms.ucButton[] btnUps = new ucButton[3];
        private BRILERO.Windows.Forms.ucButton[] btnDowns = new ucButton[3];
        private BRILERO.Windows.Forms.ucButton[] btnValues = new ucButton[3];

        /// <summary>
        /// Text font for the three value buttons. It is owned by this control unless it belongs to
        /// the theme's static font list.
        /// </summary>
        private Font textFont = new Font("Lucida Sans Unicode", 22);
        public override Font Font
        {
            get
            {
                return textFont;
            }
            set
            {
                // In design mode the setter does nothing, so the designer cannot replace or
                // dispose the runtime font.
                if (ucUserControl.IsDesignMode == false)
                {
                    if (textFont != value)
                    {
                        Font old = textFont;
                        textFont = value;
                        // Only the value buttons get the new font. The titles and the up and down
                        // buttons keep their own.
                        btnValue3.Font = btnValue2.Font = btnValue1.Font = textFont;                        
                        // The replaced font is disposed only if it is not a shared theme font, the
                        // same rule that Dispose applies.
                        if (old != null && ThemesManager.Theme.StaticFontList.Contains(old)==false)
                        {
                            old.Dispose();
                            old = null;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Hides the inherited Size and forwards straight to base.Size. SetControlsLocation reads
        /// its Width and Height.
        /// </summary>
        public new Size Size 
        {
            get
            {
                return base.Size;
            }
            set
            {
                base.Size = value;
            }
        }
        /// <summary>
        /// Both this property and TimeDateStr are backed by the same header label text. Setting one
        /// changes what the other returns.
        /// </summary>
        public string TitleText
        {
            get
            {
                return this.lblTimeDate.Text;
            }
            set
            {
                this.lblTimeDate.Text = value;
            }
        }
        public string TimeDateStr
        {
            get
            {
                return this.lblTimeDate.Text;
            }
            set
            {
                this.lblTimeDate.Text = value;
            }
        }
        /// <summary>
        /// The default is TimeSpan, and the constructor builds the layout for that mode.
        /// </summary>
        private DateType _dateType = DateType.TimeSpan;
        /// <summary>
        /// 日期显示类型(狄: 年月日; 时分秒)
        /// </summary>
        public DateType DateType
        {
            get
            {
                return _dateType;
            }
            set
            { 
                // Changing the mode re-runs initializeDateType. That remaps the columns and
                // titles, re-lays out the children (showing or hiding the AM/PM button) and
                // rewrites the value texts.
                _dateType = value;
                initializeDateType();
            }
        }

        /// <summary>
        /// Changing this rewrites the hour range and rebuilds the layout. The AM/PM column appears
        /// only when this is false and the mode is HourMinuteSecond.
        /// </summary>
        private bool is24Hour = true;
        public bool Is24Hour
        {
            get
            {
                return is24Hour;
            }
            set
            {
                is24Hour = value;
                // The order keeps the clamping setters from interfering. Going to 12-hour sets
                // MaxHour to 12 while MinHour is still 0, then sets MinHour to 1. Going back sets
                // MaxHour to 23, which is at least 1, then sets MinHour to 0.
                if (is24Hour)
                {
                    MaxHour = 23;
                    MinHour = 0;
                }
                else
                {
                    MaxHour = 12;
                    MinHour = 1;
                }
                // The layout is rebuilt because switching to or from 12-hour mode changes the
                // column count from three to four, or back.
                initializeDateType();
            }
        }

        /// <summary>
        /// Captured when the control is created. Only the date part is shown, in YearMonthDay mode.
        /// </summary>
        private DateTime currentDate = DateTime.Now;
        /// <summary>
        /// 当前的日期(年月日)
        /// </summary>
        public DateTime CurrentDate
        {
            get
            {
                return currentDate;
            }
            set
            {
                currentDate = value;
                RefreshNumBtnStr();
            }
        }
        /// <summary>
        /// Following the WinForms designer convention, returning false keeps the designer from
        /// writing this construction-time DateTime.Now into generated code.
        /// </summary>
        private bool ShouldSerializeCurrentDate()
        {
            return false;
        }

        /// <summary>
        /// Captured when the control is created. Only hour, minute and second are shown, in
        /// HourMinuteSecond mode. Its date part still changes when hour arithmetic crosses
        /// midnight.
        /// </summary>
        private DateTime currentTime = DateTime.Now;
        /// <summary>
        /// 当前的时间(时分秒)
        /// </summary>
        public DateTime CurrentTime
        {
            get
            {
                return currentTime;
            }
            set
            {
                currentTime = value;
                RefreshNumBtnStr();
            }
        }
        private bool ShouldSerializeCurrentTime()
        {
            return false;
        }

        #region 年份范围
        /// <summary>
        /// Limits for the year column. They are used by IncreaseDate and as the range of the year
        /// entry dialog.
        /// </summary>
        private int maxYear = 2048;
        /// <summary>
        /// 年份允许范围上限
        /// </summary>
        public int MaxYear
        {
            get
            {
                return maxYear;
            }
            set
            {
                // This keeps MaxYear from falling below MinYear. For example, with minYear 2020,
                // setting MaxYear to 2010 stores 2020.
                if (value >= minYear)
                    maxYear = value;
                else maxYear = minYear;
            }
        }

        private int minYear = 2020;
        /// <summary>
        /// 年份允许范围下限
        /// </summary>
        public int MinYear
        {
            get
            {
                return minYear;
            }
            set
            {
                // The mirror rule of MaxYear: a MinYear above maxYear is clamped down to maxYear.
                if (value <= maxYear)
                    minYear = value;
                else minYear = maxYear;
            }
        }
        #endregion

        #region 小时范围
        /// <summary>
        /// Hour range for time-of-day entry. The Is24Hour setter switches it between 0–23 and 1–12.
        /// Only the value dialog uses it; the up and down buttons do not.
        /// </summary>
        private int maxHour = 23;
        /// <summary>
        /// 小时允许范围上限
        /// </summary>
        public int MaxHour
        {
            get
            {
                return maxHour;
            }
            set
            {
                // The same clamping pattern as the year limits: a maximum below the current
                // minimum becomes that minimum.
                if (value >= minHour)
                    maxHour = value;
                else maxHour = minHour;
            }
        }

        private int minHour = 0;
        /// <summary>
        /// 小时允许范围下限
        /// </summary>
        public int MinHour
        {
            get
            {
                return minHour;
            }
            set
            {
                if (value <= maxHour)
                    minHour = value;
                else minHour = maxHour;
            }
        }
        #endregion


        #region 停车时长信息
        /// <summary>
        /// Duration shown in TimeSpan mode. Its hour column shows whole TotalHours, so it can
        /// exceed 23; for example, 1 day 2 hours shows as 26.
        /// </summary>
        private TimeSpan currentSpan = TimeSpan.Zero;
        /// <summary>
        /// 当前的时长(时分秒)
        /// </summary>
        public TimeSpan CurrentSpan
        {
            get
            {
                return currentSpan;
            }
            set
            {
                // Every change goes through this setter, which rewrites the three value texts.
                currentSpan = value;
                RefreshNumBtnStr();
            }
        }
        private bool ShouldSerializeCurrentSpan()
        {
            return false;
        }

        #region 小时范围
        /// <summary>
        /// Limits on the whole-hour part of the duration. Up and down use them to bound the hours,
        /// and the entry dialog uses them as its range.
        /// </summary>
        private int maxHours = 9999;
        /// <summary>
        /// 小时-允许范围上限
        /// </summary>
        public int MaxHours
        {
            get
            {
                return maxHours;
            }
            set
            {
                // The same clamping pattern as the other range pairs. For example, with minHours
                // 0, setting MaxHours to -5 stores 0.
                if (value >= minHours)
                    maxHours = value;
                else maxHours = minHours;
            }
        }

        private int minHours = 0;
        /// <summary>
        /// 小时-允许范围下限
        /// </summary>
        public int MinHours
        {
            get
            {
                return minHours;
            }
            set
            {
                if (value <= maxHours)
                    minHours = value;
                else minHours = maxHours;
            }
        }
        #endregion
        #endregion
        #endregion

        #region 时间控件初始化
        /// <summary>
        /// Writes the displayed texts from whichever backing value matches DateType. Every setter
        /// of CurrentDate, CurrentTime and CurrentSpan calls this.
        /// </summary>
        private void RefreshNumBtnStr()
        {
            switch (DateType)
            {
                #region 年月日
                case DateType.YearMonthDay:
                    // These guards skip writing texts while the column arrays are still empty,
                    // which is before initializeDateType has filled them.
                    if (btnValues[0] != null)
                    {
                        foreach (BRILERO.Windows.Forms.ucButton btn in btnValues)
                        {
                            // In date mode the text is chosen by the button's Tag, not by its
                            // array slot, because the columns may be reordered by the date format.
                            if (btn.Tag.ToString() == "0")
                            {
                                btn.Text = CurrentDate.Year.ToString();//年值
                            }
                            else if (btn.Tag.ToString() == "1")
                            {
                                btn.Text = CurrentDate.Month.ToString();//月值
                            }
                            else
                            {
                                btn.Text = CurrentDate.Day.ToString();//日值
                            }
                        }
                    }
                    break;
                #endregion
                #region 时分秒
                case DateType.HourMinuteSecond:
                    //时间初始化
                    //转换24小时为12小时制
                    int hourValueTemp = CurrentTime.Hour;
                    // In 24-hour mode the raw hour is shown and the AM/PM button text is left
                    // alone.
                    var isAmTemp = false;
                    if (!is24Hour)
                    {
                        // For example, 15:05 becomes hour 3 with the PM text on the AM/PM button.
                        To12Hour(CurrentTime, out hourValueTemp, out string ampmStr, out isAmTemp);
                        btnAMPM.Text = ampmStr;
                    }
                    if (btnValues[0] != null)
                    {
                        // The "D2" format pads to two digits, so 7 shows as "07". Duration fields
                        // below are not padded.
                        btnValues[0].Text = hourValueTemp.ToString("D2");//小时值
                        btnValues[1].Text = CurrentTime.Minute.ToString("D2");//分钟值
                        btnValues[2].Text = CurrentTime.Second.ToString("D2");//秒值
                    }
                    break;
                #endregion
                #region 时长
                case DateType.TimeSpan:
                    if (btnValues[0] != null)
                    {
                        // The cast truncates TotalHours toward zero, so 1 day 2 hours 30 minutes
                        // shows 26 in the hours column and 30 in the minutes column.
                        btnValues[0].Text = ((int)currentSpan.TotalHours).ToString();//小时值
                        btnValues[1].Text = currentSpan.Minutes.ToString();//分钟值
                        btnValues[2].Text = currentSpan.Seconds.ToString();//秒值
                    }
                    break;
                    #endregion
            }
        }

        /// <summary>
        /// Rebuilds the column mapping for the current DateType and date format, tags every up,
        /// value and down button with its field index, and then lays out and refreshes.
        /// Constructing the control, changing DateType and changing Is24Hour all end here.
        /// </summary>
        private void initializeDateType()
        {
            // The titles are reset to the date captions first. The two time modes then overwrite
            // them through lblTitles.
            lblTitle1.Text = StringsManager.GetString( "DateTime_Year" );
            lblTitle2.Text = StringsManager.GetString( "DateTime_Month" );
            lblTitle3.Text = StringsManager.GetString( "DateTime_Day" );
            // Each value button's Tag is its field index and stays fixed. Only which column it
            // lands in changes.
            btnValue1.Tag = 0;
            btnValue2.Tag = 1;
            btnValue3.Tag = 2;
            switch( DateType )
            {

                #region 年月日
                case DateType.YearMonthDay:
                    // The date format prefix picks the column order. "MM…" puts month, day and
                    // year left to right. "dd…" puts day, month and year. Anything else keeps
                    // year, month and day.
                    if (DateTimeEx.DateFormat.StartsWith("MM"))
                    {
                        btnValues[0] = btnValue2;
                        btnValues[1] = btnValue3;
                        btnValues[2] = btnValue1;
                        lblTitles[0] = lblTitle2;
                        lblTitles[1] = lblTitle3;
                        lblTitles[2] = lblTitle1;
                    }
                    else if (DateTimeEx.DateFormat.StartsWith("dd"))
                    {
                        // Day first: value button 3 (Tag 2, day) goes to the leftmost column and
                        // year moves to the right, each with its own title label.
                        btnValues[0] = btnValue3;
                        btnValues[1] = btnValue2;
                        btnValues[2] = btnValue1;
                        lblTitles[0] = lblTitle3;
                        lblTitles[1] = lblTitle2;
                        lblTitles[2] = lblTitle1;
                    }
                    else
                    {
                        btnValues[0] = btnValue1;
                        btnValues[1] = btnValue2;
                        btnValues[2] = btnValue3;

                        lblTitles[0] = lblTitle1;
                        lblTitles[1] = lblTitle2;
                        lblTitles[2] = lblTitle3;

                    }
                break;
                #endregion
                #region 时分秒
                // Both time modes use the natural column order and the hour, minute and second
                // captions.
                case DateType.HourMinuteSecond:
                    btnValues[0] = btnValue1;
                    btnValues[1] = btnValue2;
                    btnValues[2] = btnValue3;

                    lblTitles[0] = lblTitle1;
                    lblTitles[1] = lblTitle2;
                    lblTitles[2] = lblTitle3;

                    lblTitles[0].Text = StringsManager.GetString("DateTime_Hour");
                    lblTitles[1].Text = StringsManager.GetString("DateTime_Minute");
                    lblTitles[2].Text = StringsManager.GetString("DateTime_Second");
                break;
                #endregion
                #region 时长
                case DateType.TimeSpan:
                    btnValues[0] = btnValue1;
                    btnValues[1] = btnValue2;
                    btnValues[2] = btnValue3;

                    lblTitles[0] = lblTitle1;
                    lblTitles[1] = lblTitle2;
                    lblTitles[2] = lblTitle3;

                    lblTitles[0].Text = StringsManager.GetString("DateTime_Hour");
                    lblTitles[1].Text = StringsManager.GetString("DateTime_Minute");
                    lblTitles[2].Text = StringsManager.GetString("DateTime_Second");
                    break;
                #endregion
            }
            // Up and down buttons are never reordered. Instead they take the Tag of the value
            // button in their column, as set next.
            btnUps[0] = btnUp1;
            btnUps[1] = btnUp2;
            btnUps[2] = btnUp3;

            btnDowns[0] = btnDown1;
            btnDowns[1] = btnDown2;
            btnDowns[2] = btnDown3;

            // Copying the Tag makes a column's up and down buttons act on the same field as the
            // value button shown between them. For example, with "MM…" the leftmost arrows get Tag
            // 1 and change the month.
            btnUp1.Tag = btnDown1.Tag = btnValues[0].Tag;
            btnUp2.Tag = btnDown2.Tag = btnValues[1].Tag;
            btnUp3.Tag = btnDown3.Tag = btnValues[2].Tag;
            SetControlsLocation();
            // Layout must come first here because it does not depend on the texts. Refreshing last
            // writes texts into the buttons that now sit in each column.
            RefreshNumBtnStr();
        }

        /// <summary>
        /// Computes column widths and row heights from the current size and places the titles, up
        /// buttons, value buttons and down buttons in rows. It adds a leading AM/PM column in
        /// 12-hour time mode.
        /// </summary>
        private void SetControlsLocation()
        {
            int bWidth = 0, bHeight = 0, bTop = 0;
            ///12小时制下需显示上午/下午按钮
            if (_dateType == DateType.HourMinuteSecond && is24Hour == false)
            {
                // With four columns there are five gaps. For the default 430 x 300 size this gives
                // (430 - 25) / 4 = 101.
                bWidth = (Size.Width - 5 * xMargin) / 4;
                // The vertical space left after the header, title row, margins and bottom gap is
                // split into thirds. The value row gets one third plus 15 (bTop). At 300 high:
                // (300 - 153) / 3 = 49, so bTop is 64.
                bHeight = (Size.Height - 15 - _panelTHeight - _titleBtnHeight - yMargin - _bottomHeight - 2 * mainyMargin) / 3;
                bTop = bHeight + 15;
                lblTimeDate.Width = this.Width;
                btnAMPM.Visible = true;
                // The AM/PM button has the value buttons' height and sits at the same top, in the
                // extra leftmost column.
                btnAMPM.Size = new System.Drawing.Size(bWidth, bTop);
                btnAMPM.Location = new Point(xMargin, _panelTHeight + yMargin + _titleBtnHeight + bHeight + mainyMargin);
                // The AM/PM button is positioned even when the column arrays are still empty, but
                // the three field columns wait for initializeDateType.
                if (btnValues[0] != null)
                {
                    for (int i = 0; i < lblTitles.Length; i++)
                    {
                        lblTitles[i].Size = new System.Drawing.Size(bWidth, _titleBtnHeight);
                        // The i + 1 shifts every field column one place to the right of the AM/PM
                        // column. At 430 wide the x positions are 111, 217 and 323.
                        lblTitles[i].Location = new global::System.Drawing.Point(xMargin + (xMargin + bWidth) * (i + 1), _panelTHeight);
                    }
                    for (int i = 0; i < btnUps.Length; i++)
                    {
                        btnUps[i].Size = new global::System.Drawing.Size(bWidth, bHeight);
                        btnUps[i].Location = new global::System.Drawing.Point(xMargin + (xMargin + bWidth) * (i + 1), _panelTHeight + yMargin + _titleBtnHeight);
                    }
                    for (int i = 0; i < btnValues.Length; i++)
                    {
                        btnValues[i].Size = new global::System.Drawing.Size(bWidth, bTop);
                        btnValues[i].Location = new global::System.Drawing.Point(xMargin + (xMargin + bWidth) * (i + 1), _panelTHeight + yMargin + _titleBtnHeight + bHeight + mainyMargin);
                    }
                    for (int i = 0; i < btnDowns.Length; i++)
                    {
                        btnDowns[i].Size = new global::System.Drawing.Size(bWidth, bHeight);
                        // The down row starts below the value row and two mainyMargin gaps. At 300
                        // high that is y = 91 + 49 + 30 + 64 = 234, ending at 283 and leaving the
                        // 17-pixel bottom gap.
                        btnDowns[i].Location = new global::System.Drawing.Point(xMargin + (xMargin + bWidth) * (i + 1), _panelTHeight + yMargin + _titleBtnHeight + bHeight + mainyMargin * 2 + bTop);
                    }
                }
            }
            else
            {
                // With three columns there are four gaps. At 430 wide, (430 - 20) / 3 = 136,
                // giving columns at x = 5, 146 and 287.
                bWidth = (Size.Width - 4 * xMargin) / 3;
                bHeight = (Size.Height - 15- _panelTHeight - _titleBtnHeight - yMargin- _bottomHeight - 2 * mainyMargin) / 3;
                bTop = bHeight +15;
                lblTimeDate.Width = this.Width;
                // Hidden in every mode except 12-hour time, so the three field columns can use the
                // full width.
                btnAMPM.Visible = false;
                if (btnValues[0] != null)
                {

                    for (int i = 0; i < lblTitles.Length; i++)
                    {
                        lblTitles[i].Size = new System.Drawing.Size(bWidth, _titleBtnHeight);
                        // Titles sit at _panelTHeight (53). The up buttons follow at 53 + 7 + 31 =
                        // 91, and the value buttons at 91 + 49 + 15 = 155 for the default size.
                        lblTitles[i].Location = new global::System.Drawing.Point(xMargin + (xMargin + bWidth) * i, _panelTHeight);
                    }
                    for (int i = 0; i < btnUps.Length; i++)
                    {
                        btnUps[i].Size = new global::System.Drawing.Size(bWidth, bHeight);
                        btnUps[i].Location = new global::System.Drawing.Point(xMargin + (xMargin + bWidth) * i, _panelTHeight + yMargin + _titleBtnHeight);
                    }
                    for (int i = 0; i < btnValues.Length; i++)
                    {
                        btnValues[i].Size = new global::System.Drawing.Size(bWidth, bTop);
                        btnValues[i].Location = new global::System.Drawing.Point(xMargin + (xMargin + bWidth) * i, _panelTHeight + yMargin + _titleBtnHeight + bHeight + mainyMargin);
                    }
                    for (int i = 0; i < btnDowns.Length; i++)
                    {
                        btnDowns[i].Size = new global::System.Drawing.Size(bWidth, bHeight);
                        btnDowns[i].Location = new global::System.Drawing.Point(xMargin + (xMargin + bWidth) * i, _panelTHeight + yMargin + _titleBtnHeight + bHeight + mainyMargin * 2 + bTop);
                    }
                }
            }
        }

        /// <summary>
        /// Toggles between AM and PM by moving CurrentTime twelve hours. For example, an AM hour of
        /// 9 becomes 21, and a PM hour of 12 becomes 0. The date part never changes because the
        /// result stays within 0–23.
        /// </summary>
        private void btnAMPM_Tapped(object sender, EventArgs e)
        {
            if (GetIsAM(CurrentTime))
            {
                CurrentTime = CurrentTime.Add(new TimeSpan(12, 0, 0));
            }
            else
            {
                CurrentTime = CurrentTime.Subtract(new TimeSpan(12, 0, 0));
            }
        }
        #endregion

        #region 响应事件
        /// <summary>
        /// Tag holds the field index of this column, as copied in initializeDateType, so one
        /// handler serves all three up buttons.
        /// </summary>
        private void btnUps_Click(object sender, EventArgs e)
        {
            ucButton btn = sender as ucButton;
            int n = int.Parse(btn.Tag.ToString());

            // IncreaseDate reports whether the step was applied, but neither click handler looks
            // at it.
            IncreaseDate(btnValues, n, 1);
        }

        private void btnDowns_Click(object sender, EventArgs e)
        {
            ucButton btn = sender as ucButton;
            int n = int.Parse(btn.Tag.ToString());
            
            IncreaseDate(btnValues, n, -1);
        }

        /// <summary>
        /// Shows a numeric entry dialog for the tapped field, with its current value and allowed
        /// range. On OK, it turns the entered number into a delta from the current field value and
        /// applies that delta.
        /// </summary>
        private void btnValue_Click(object sender, EventArgs e)
        {
            ucButton btn = sender as ucButton;

            // The Tag is the field index, not the column, so this works whatever the date-format
            // column order is.
            int type = int.Parse( btn.Tag.ToString() );

            // NaN is the starting value of all three numbers. Each case below replaces them for a
            // known DateType.
            string title = String.Empty;
            double oldValue = double.NaN;
            double minValue = double.NaN;
            double maxValue = double.NaN;
            switch( DateType )
            {
                #region 年月日
                case DateType.YearMonthDay:
                    if( type == 0 )
                    {
                        title = StringsManager.GetString( "DateTime_Year" );
                        oldValue = CurrentDate.Year;
                        minValue = minYear;
                        maxValue = maxYear;
                    }
                    else if( type == 1 )
                    {
                        title = StringsManager.GetString( "DateTime_Month" );
                        oldValue = CurrentDate.Month;
                        minValue = 1;
                        maxValue = 12;
                    }
                    else
                    {
                        title = StringsManager.GetString( "DateTime_Day" );
                        oldValue = CurrentDate.Day;
                        minValue = 1;
                        // The base day count comes from dayInMonth. February gains a day in leap
                        // years: years divisible by 4, except centuries not divisible by 400. So
                        // 2024 and 2000 allow 29, and 1900 allows 28.
                        maxValue = dayInMonth[currentDate.Month - 1];
                        //非闰年2月 == 28天
                        if( CurrentDate.Year % 4 == 0 && CurrentDate.Month == 2 )
                        {
                            if( CurrentDate.Year % 100 != 0 || CurrentDate.Year % 400 == 0 )
                                maxValue++;
                        }
                    }
                    break;
                #endregion
                #region 时分秒
                case DateType.HourMinuteSecond:
                    if (type == 0)//小时
                    {
                        title = StringsManager.GetString("DateTime_Hour");
                        // In 12-hour mode the dialog is seeded with the 12-hour value. For
                        // example, 00:xx appears as 12 and 15:xx appears as 3, matching MinHour
                        // and MaxHour of 1 to 12.
                        int valueTemp = currentTime.Hour;
                        if (!is24Hour)
                        {
                            var isAmTemp = false;
                            To12Hour(currentTime, out valueTemp, out string ampmStr, out isAmTemp);
                        }

                        oldValue = valueTemp;
                        minValue = minHour;
                        maxValue = maxHour;
                    }
                    else if (type == 1)//分钟
                    {
                        title = StringsManager.GetString("DateTime_Minute");
                        oldValue = CurrentTime.Minute;
                        minValue = 0;
                        maxValue = 59;
                    }
                    else//秒
                    {
                        title = StringsManager.GetString("DateTime_Second");
                        oldValue = CurrentTime.Second;
                        minValue = 0;
                        maxValue = 59;
                    }
                    break;
                #endregion
                #region 时长
                case DateType.TimeSpan:
                    if (type == 0)
                    {//小时
                        
                        // The dialog edits whole hours of the duration and is bounded by MinHours
                        // and MaxHours.
                        oldValue = (int)currentSpan.TotalHours;
                        minValue = minHours;
                        maxValue = maxHours;
                    }
                    else if (type == 1)
                    {//分钟
                        title = StringsManager.GetString("DateTime_Minute");
                        oldValue = currentSpan.Minutes;
                        minValue = 0;
                        maxValue = 59;
                    }
                    else
                    {//秒
                        title = StringsManager.GetString("DateTime_Second");
                        oldValue = currentSpan.Seconds;
                        minValue = 0;
                        maxValue = 59;
                    }
                    break;
                #endregion
            }

            // NewNumericBox is created with the computed range and a third argument of 0. The
            // using block releases the dialog after it closes.
            using( NewNumericBox frmBox = new NewNumericBox( minValue, maxValue, 0 ) )
            {
                frmBox.Style = TextStyle.B;
                frmBox.TextSelected = true;
                frmBox.Title = title;
                frmBox.Value = oldValue;
                if( frmBox.ShowDialog() == DialogResult.OK )
                {
                    switch( DateType )
                    {
                        #region     年月日
                        case DateType.YearMonthDay:
                            if (type == 0)
                            {
                                DateTime temp = DateTime.MinValue;
                                // Applying the difference keeps month and day. AddYears clamps an
                                // invalid day, so 29 February 2024 set to 2025 becomes 28 February
                                // 2025.
                                int delta = (int)frmBox.Value - currentDate.Year;
                                temp = CurrentDate.AddYears(delta);
                                CurrentDate = temp;                              
                            }
                            else if( type == 1 )
                            {
                                DateTime temp = DateTime.MinValue;
                                int delta = (int)frmBox.Value - currentDate.Month;
                                // AddMonths also clamps to the month's last day. For example, 31
                                // January set to month 2 in 2023 gives 28 February.
                                temp = currentDate.AddMonths(delta);
                                CurrentDate = temp;                                                       
                            }
                            else
                            {
                                DateTime temp = DateTime.MinValue;
                                // Because the dialog range came from the month length, the delta
                                // always stays within the same month.
                                int delta = (int)frmBox.Value - currentDate.Day;
                                temp = CurrentDate.AddDays(delta);
                                CurrentDate = temp;                                                           
                            }
                            break;
                        #endregion
                        #region     时分秒
                        case DateType.HourMinuteSecond:
                            if (type == 0)//小时值变更
                            {
                                DateTime temp = DateTime.MinValue;
                                // The entered value is read as a 12-hour value in 12-hour mode.
                                // The current AM or PM half is kept.
                                var workHour = (int)frmBox.Value;
                                var workAmPt = GetIsAM(currentTime);
                                if (this.is24Hour)
                                {
                                    // With the entry limited to 0–23, adding the hour difference
                                    // leaves the date and the minutes unchanged.
                                    int delta = (int)frmBox.Value - CurrentTime.Hour;
                                    temp = CurrentTime.Add(new TimeSpan(delta, 0, 0));
                                    CurrentTime = temp;
                                }
                                else
                                {
                                    // For example, entering 3 while the current time is PM gives
                                    // hour 15. The date, minutes and seconds are kept by building
                                    // a new DateTime.
                                    if (To24Hour(workHour, workAmPt, out int hourIn24))
                                    {
                                        CurrentTime = new DateTime(CurrentTime.Year, CurrentTime.Month, CurrentTime.Day, hourIn24, CurrentTime.Minute, CurrentTime.Second);
                                    }
                                    else
                                    {
                                        // To24Hour fails only for a value outside 1–12. The time
                                        // is then left unchanged and an error sound plays.
                                        Sound.Error();
                                    }
                                }
                            }
                            else if (type == 1)//分钟变更
                            {
                                DateTime temp = DateTime.MinValue;
                                // The entry is limited to 0–59, so the difference changes only the
                                // minute and never carries into the hour.
                                int delta = (int)frmBox.Value - CurrentTime.Minute;
                                temp = CurrentTime.Add(new TimeSpan(0, delta, 0));
                                CurrentTime = temp;                                                        
                            }
                            else//秒变更
                            {
                                DateTime temp = DateTime.MinValue;
                                int delta = (int)frmBox.Value - CurrentTime.Second;
                                temp = CurrentTime.Add(new TimeSpan(0, 0, delta));
                                CurrentTime = temp;                                                       
                            }
                            break;
                        #endregion
                        #region 时长
                        case DateType.TimeSpan:
                            if (type == 0)//小时值变更
                            {
                                TimeSpan temp = TimeSpan.Zero;
                                // The delta is taken against the truncated whole hours. For
                                // example, 26:30:00 set to 10 adds -16 hours, giving 10:30:00.
                                int delta = (int)frmBox.Value - (int)currentSpan.TotalHours;
                                temp = CurrentSpan.Add(new TimeSpan(delta, 0, 0));
                                CurrentSpan = temp;
                            }
                            else if (type == 1)//分钟变更
                            {
                                TimeSpan temp = TimeSpan.Zero;
                                // The component difference keeps hours and seconds. For example,
                                // 2:15:40 set to 50 minutes adds 35 minutes, giving 2:50:40.
                                int delta = (int)frmBox.Value - currentSpan.Minutes;
                                temp = CurrentSpan.Add(new TimeSpan(0, delta, 0));
                                CurrentSpan = temp;
                            }
                            else//秒变更
                            {
                                TimeSpan temp = TimeSpan.Zero;
                                int delta = (int)frmBox.Value - currentSpan.Seconds;
                                temp = CurrentSpan.Add(new TimeSpan(0, 0, delta));
                                CurrentSpan = temp;
                            }
                            break;
                            #endregion
                    }
                }
            }
        }
        /// <summary>
        /// 根据传入的 btnValues、type、delta 初始化时间
        /// </summary>
        /// <param name="btnValues"></param>
        /// <param name="type"></param>
        /// <param name="delta"></param>
        /// <returns></returns>
        private bool IncreaseDate(ucButton[] btnValues, int type, int delta)
        {
            // Steps one field by delta (+1 or -1) for the current DateType. The result goes
            // through the property setters, so the texts refresh. It returns true when a change
            // was applied and false when a bound blocked it.
            switch (DateType)
            {
                #region 年月日
                case DateType.YearMonthDay:
                    if (type == 0)
                    {
                        // Year steps are refused outside MinYear to MaxYear, so 2048 + 1 with the
                        // default range returns false.
                        if (CurrentDate.Year + delta >= minYear && CurrentDate.Year + delta <= maxYear)
                        {
                            CurrentDate = CurrentDate.AddYears(delta);
                            return true;
                        }
                        return false;
                    }
                    else if (type == 1)
                    {
                        // Months wrap inside the same year. January minus one adds 11 months and
                        // gives December. December plus one subtracts 11 and gives January. The
                        // year does not change.
                        if (delta + currentDate.Month == 0)
                        {
                            CurrentDate = currentDate.AddMonths(11);
                        }
                        else if (delta + currentDate.Month == 13)
                        {
                            CurrentDate = currentDate.AddMonths(-11);
                        }
                        else
                        {
                            CurrentDate = currentDate.AddMonths(delta);
                        }
                        return true;
                    }
                    else
                    {
                        // This uses the same leap-year adjustment as the entry dialog. For
                        // example, February 2024 has 29 days.
                        int monthDays = dayInMonth[currentDate.Month - 1];
                        //非闰年2月 == 28天
                        if (CurrentDate.Year % 4 == 0 && CurrentDate.Month == 2)
                        {
                            if (CurrentDate.Year % 100 != 0 || CurrentDate.Year % 400 == 0)
                                monthDays++;
                        }
                        // Days wrap inside the month. Day 1 minus one jumps to the last day. The
                        // last day plus one goes back to day 1; for example, 30 April + 1 adds -29
                        // and gives 1 April.
                        if (delta + currentDate.Day == 0)
                        {
                            CurrentDate = CurrentDate.AddDays(monthDays - 1);
                        }
                        else if (delta + currentDate.Day == monthDays + 1)
                        {
                            CurrentDate = CurrentDate.AddDays(1 - monthDays);
                        }
                        else
                        {
                            CurrentDate = CurrentDate.AddDays(delta);
                        }
                        return true;
                    }
                #endregion
                #region 时分秒
                // Time steps have no bounds or wrap. DateTime arithmetic carries, so 23:30 plus
                // one hour becomes 00:30 on the next day, and 10:59 plus one minute becomes 11:00.
                case DateType.HourMinuteSecond:
                    if (type == 0)
                    {
                        CurrentTime = CurrentTime.Add(new TimeSpan(delta, 0, 0));
                        return true;
                    }
                    else if (type == 1)
                    {
                        CurrentTime = CurrentTime.Add(new TimeSpan(0, delta, 0));
                        return true;
                    }
                    else
                    {
                        CurrentTime = CurrentTime.Add(new TimeSpan(0, 0, delta));
                        return true;
                    }
                #endregion
                #region 时长
                case DateType.TimeSpan:
                    if (type == 0)
                    {
                        // The hour step is bounded by the whole-hour limits. With minHours 0,
                        // stepping down from 0:45:00 is refused.
                        if ((int)CurrentSpan.TotalHours + delta >= minHours && (int)CurrentSpan.TotalHours + delta <= maxHours)
                        {
                            CurrentSpan = CurrentSpan.Add(new TimeSpan(delta, 0, 0));
                            return true;
                        }
                        return false;
                    }
                    else if (type == 1)
                    {
                        TimeSpan temp = CurrentSpan.Add(new TimeSpan(0, delta, 0));
                        // Minute steps may carry into hours, but they are refused if the total
                        // goes negative or the whole hours pass MaxHours. For example, 0:00:30
                        // minus one minute is -30 seconds and is rejected.
                        if ((int)temp.TotalHours > maxHours || temp.TotalSeconds < 0)
                        {
                            return false;
                        }
                        CurrentSpan = temp;
                        return true;
                    }
                    else
                    {
                        // Second steps use the same rule. For example, 0:00:00 minus one second is
                        // refused, and 0:01:00 minus one second gives 0:00:59.
                        TimeSpan temp = CurrentSpan.Add(new TimeSpan(0, 0, delta));
                        if ((int)temp.TotalHours > maxHours || temp.TotalSeconds < 0)
                            return false;
                        CurrentSpan = temp;
                        return true;
                    }
                    #endregion
            }
            // Reached only when DateType matches none of the three cases. Nothing is changed.
            return false;


        }
        #endregion

        #region 时间转换
        /// <summary>
        /// Days per month for a non-leap year, indexed by month minus one. Callers add the leap day
        /// for February themselves.
        /// </summary>
        private static int[] dayInMonth = new int[] { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
        #region 判断是上午还是下午
        /// <summary>
        /// The AM and PM captions are read once from the string resources, when the type is first
        /// used, and are shared by all instances.
        /// </summary>
        readonly static string AMText = StringsManager.GetString("AM");
        readonly static string PMText = StringsManager.GetString("PM");

        /// <summary>
        /// Hours 0 to 11 count as AM, and 12 to 23 as PM.
        /// </summary>
        private static bool GetIsAM(DateTime time)
        {
            if (time.Hour == 0 || (time.Hour >= 1 && time.Hour < 12))
            {
                return true;
            }
            else { return false; }
        }
        /// <summary>
        /// 12小时制
        /// </summary>
        /// <param name="time"></param>
        /// <param name="hourIn12"></param>
        /// <param name="ampmStr"></param>
        /// <param name="isAM"></param>
        public static void To12Hour(DateTime time, out int hourIn12, out string ampmStr, out bool isAM)
        {
            // These defaults are overwritten in every branch, because each possible Hour from 0 to
            // 23 falls into exactly one of the four cases.
            hourIn12 = 1;
            ampmStr = AMText;
            isAM = true;
            // Midnight is 12 AM, not 0.
            if (time.Hour == 0)
            {
                ampmStr = AMText;
                hourIn12 = 12;
                isAM = true;
            }
            else if (time.Hour >= 1 && time.Hour < 12)
            {
                ampmStr = AMText;
                hourIn12 = time.Hour;
                isAM = true;
            }
            else if (time.Hour == 12)
            {
                // Noon stays 12 and is PM.
                ampmStr = PMText;
                hourIn12 = time.Hour;
                isAM = false;
            }
            else
            {
                // For hours 13 to 23, twelve is subtracted. For example, 23 becomes 11 PM.
                ampmStr = PMText;
                hourIn12 = time.Hour - 12;
                isAM = false;
            }
        }

        /// <summary>
        /// 24小时制
        /// </summary>
        /// <param name="hourIn12"></param>
        /// <param name="isAm"></param>
        /// <param name="hourIn24"></param>
        /// <returns></returns>
        public static bool To24Hour(int hourIn12, bool isAm, out int hourIn24)
        {
            // Converts a 12-hour value and an AM or PM flag back to a 0–23 hour. It returns false,
            // with hourIn24 left at 0, for any value outside 1 to 12.
            bool result = false;
            hourIn24 = 0;
            // For 1 to 11, PM adds twelve. For example, 3 PM gives 15 and 3 AM gives 3.
            if (hourIn12 >= 1 && hourIn12 < 12)
            {
                if (isAm)
                {
                    hourIn24 = hourIn12;
                }
                else
                {
                    hourIn24 = 12 + hourIn12;
                }
                result = true;
            }
            else if (hourIn12 == 12)
            {
                // 12 is the special case: 12 AM maps to 0 (midnight) and 12 PM maps to 12 (noon).
                // This is the reverse of To12Hour.
                if (isAm)
                {
                    hourIn24 = 0;
                }
                else
                {
                    hourIn24 = 12;
                }
                result = true;
            }
            // The caller must check this flag. On false, hourIn24 is 0 and would otherwise read as
            // midnight.
            return result;
        }
        #endregion


        #endregion
    }
}
