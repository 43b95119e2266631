/*
 * Draws a battery icon whose look follows the last BatteryStatusInfo assigned: a static gauge, a
 * charging animation or a blinking low-power alarm. The BatteryStatus setter picks the mode by
 * enabling at most one of two timers. Each tick draws straight onto the control, while OnPaint
 * reads the same timer flags and the shared chargingTemp and bTicked so a full repaint shows the
 * same frame. Every frame is built in a control-sized bitmap, darkened when Weakened is true, then
 * copied to the screen in one DrawImage call.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using BRILERO.UI.Resources;
using BRILERO.Core.Power;
using BRILERO.Windows.Forms;
using BRILERO.Windows.Drawing;


namespace BRILERO.UI.Componets.Components
{
    public class ucBatteryStatusIndicator : ucBaseControl
    {
        #region Battery background
        /// <summary>
        /// The red variant is drawn for the alarm blink and whenever the battery is not OK or not
        /// online; the initial values are the horizontal set.
        /// </summary>
        private Image _background = ImagesManager.Battery.Background;
        private Image _background_Red = ImagesManager.Battery.Background_Red;

        /// <summary>
        /// Drawn at (adapter_x, adapter_y) when AC power is shown; it is null in vertical layout,
        /// and every place that draws it checks for null first.
        /// </summary>
        private Image _adapter = ImagesManager.Battery.Adapter;
        private int adapter_x = 0;
        private int adapter_y = 0;


        /// <summary>
        /// Part of the background image that the level fill covers; it stays an empty rectangle
        /// until IsVertical is first set, so fills would draw nothing before that.
        /// </summary>
        private Rectangle _fillRec;
        private bool isVertical;


        /// <summary>
        /// Setting it only swaps fields and does not repaint, so the new layout appears on the next
        /// paint or timer tick.
        /// </summary>
        public bool IsVertical
        {
            get { return isVertical; }
            set
            {
                isVertical = value;
                if (isVertical)
                {
                    _fillRec = new Rectangle(17, 8, 17, 37); ;
                    _background = ImagesManager.ControlCenter.Battery;
                    _background_Red = ImagesManager.ControlCenter.BatteryAbnormal;
                    _adapter = null;
                }
                else
                {
                    _fillRec = new Rectangle(4, 8, 34, 17);
                    _background = ImagesManager.Battery.Background;
                    _background_Red = ImagesManager.Battery.Background_Red;
                    adapter_x=47;
                    adapter_y = 0;
                }
            }
        }
        #endregion
        /// <summary>
        /// Created from the theme colours on first use and kept afterwards, so a later theme change
        /// does not alter them.
        /// </summary>
        private Brush brush = null;
        private Brush alarmBursh = null;
        private Brush chargeBrush = null;

        /// <summary>
        /// Windows Forms timers, so their Tick handlers run on the UI thread and may draw on the
        /// control directly.
        /// </summary>
        private Timer lowPowerTimer = null;
        private Timer chargingTimer = null;
        #region constructor
        public ucBatteryStatusIndicator()
        {
            this.Size = new Size(60, 32);

            this.BackColor = Resources.ThemesManager.Theme.BackColor;

            //Low power timer
            lowPowerTimer = new Timer();
            lowPowerTimer.Interval = 800;
            lowPowerTimer.Tick += new EventHandler(lowPowerTimer_Tick);

            // Must run before any paint, because it sets _fillRec and the adapter position for the
            // horizontal layout.
            IsVertical = false;

            //Charging timer
            chargingTimer = new Timer();
            chargingTimer.Interval = 400;
            chargingTimer.Tick += new EventHandler(chargingTimer_Tick);
        }


        /// <summary>
        /// Advances the charging animation one step and draws that frame at once through
        /// CreateGraphics instead of waiting for OnPaint.
        /// </summary>
        private void chargingTimer_Tick(object sender, EventArgs e)
        {
            using (Graphics g = this.CreateGraphics())
            {
                if (chargeBrush == null)
                    chargeBrush = new SolidBrush(Resources.ThemesManager.Theme.BatteryChargingClr);

                Bitmap tmppic = new Bitmap(this.Width, this.Height);
                using (Graphics g2 = Graphics.FromImage(tmppic))
                {

                    g2.Clear(this.BackColor);

                    // The fill grows by 10 percent per tick up to the real level, then restarts
                    // from empty: with LifePercent 25, ticks draw 10, 20, 25 (30 clamped), then 0
                    // because 25 is not below 25, then 10 again.
                    if (chargingTemp < batteryStatus.LifePercent)
                        chargingTemp = (chargingTemp + 10 > batteryStatus.LifePercent) ? batteryStatus.LifePercent : (byte)(chargingTemp + 10);
                    else
                        chargingTemp = 0;

                    GraphicsHelper.DrawImageWithDefaultColorKey(g2, _background, 0, 0);
                    if (_adapter != null)
                        GraphicsHelper.DrawImageWithDefaultColorKey(g2, _adapter, adapter_x, adapter_y);
                    FillBatteryLifePercent(chargingTemp, g2, chargeBrush);

                    // The using block disposes the undarkened bitmap; tmppic then holds
                    // MakeDarker's result, which is what gets drawn and disposed below.
                    if (Weakened == true)
                    {
                        using (Image img = tmppic)
                        {
                            tmppic = Windows.Drawing.ImageConverter.MakeDarker(img);
                        }
                    }

                    g.DrawImage(tmppic, 0, 0);
                }
                tmppic.Dispose();
            }
        }
        /// <summary>
        /// Each 800 ms tick flips bTicked: when it becomes true the red image with a small alarm
        /// fill is drawn, otherwise only the back colour, which makes the icon blink.
        /// </summary>
        private void lowPowerTimer_Tick(object sender, EventArgs e)
        {
            bTicked = !bTicked;

            using (Graphics g = this.CreateGraphics())
            {
                Bitmap tmppic = new Bitmap(this.Width, this.Height);
                using (Graphics g2 = Graphics.FromImage(tmppic))
                {
                    g2.Clear(this.BackColor);

                    if (bTicked == true)
                    {
                        if (alarmBursh == null)
                            alarmBursh = new SolidBrush(Resources.ThemesManager.Theme.BatteryAlarmClr);

                        // The alarm fill is 10 percent, which is 3 pixels in either layout
                        // (10*34/100 or 10*37/100), or nothing when the voltage is reported low.
                        byte temp = 10;
                        if (BatteryStatus.IsLowVoltage == true)
                            temp = 0;

                        GraphicsHelper.DrawImageWithDefaultColorKey(g2, _background_Red, 1, 2);
                        FillBatteryLifePercent(temp, g2, alarmBursh);
                    }

                    if (Weakened == true)
                    {
                        using (Image img = tmppic)
                        {
                            tmppic = Windows.Drawing.ImageConverter.MakeDarker(img);
                        }
                    }

                    g.DrawImage(tmppic, 0, 0);
                }
                tmppic.Dispose();
            }
             
        }

        /// <summary>
        /// Scales lifePercent, expected in 0-100, to the fill rectangle with integer division, so
        /// fractional pixels are dropped.
        /// </summary>
        private void FillBatteryLifePercent(byte lifePercent, Graphics g, Brush brush)
        {
            if (isVertical)
            {
                // Vertical fill rises from the bottom: at 50 percent the height is 50*37/100 = 18
                // and its top is 8+37-18 = 27.
                int nHeight = (int)lifePercent * _fillRec.Height / 100;
                g.FillRectangle(brush, new Rectangle(_fillRec.Left, _fillRec.Top + _fillRec.Height - (nHeight), _fillRec.Width, nHeight));
            }
            else
            {
                // Horizontal fill grows from the left: at 50 percent the width is 50*34/100 = 17
                // pixels.
                int nWidth = (int)lifePercent * _fillRec.Width / 100;
                g.FillRectangle(brush, new Rectangle(_fillRec.Left, _fillRec.Top, nWidth, _fillRec.Height));
            }
        }
        #endregion


        #region BatteryStatus

        private BatteryStatusInfo batteryStatus = null;
        /// <summary>
        /// Level currently shown by the charging animation, shared by chargingTimer_Tick and
        /// OnPaint.
        /// </summary>
        private byte chargingTemp = 0;
        /// <summary>
        /// Blink phase set by lowPowerTimer_Tick; OnPaint draws the alarm only while it is true.
        /// </summary>
        private bool bTicked = false;
        /// <summary>
        /// The value must not be null, since its flags are read at once. Charging takes priority
        /// over low power, and both animations need IsBatteryOk; otherwise both timers stop and
        /// Refresh draws the static state. When a timer starts, nothing repaints until its first
        /// tick.
        /// </summary>
        public BatteryStatusInfo BatteryStatus
        {
            get { return batteryStatus; }
            set
            {
                batteryStatus = value;
                if (batteryStatus.IsCharging == true && batteryStatus.IsBatteryOk == true)
                {
                    //低电源报警
                    lowPowerTimer.Enabled = false;

                    //正充滿電動畫
                    chargingTimer.Enabled = true;

                }
                else if ((batteryStatus.IsLifeTooLow == true || PowerManager.IsBatteryLowPower(batteryStatus) == true)
                    && batteryStatus.IsBatteryOk == true)
                {
                    // 启动低电源报警
                    lowPowerTimer.Enabled = true;

                    // 关闭充电动画
                    chargingTimer.Enabled = false;
                }
                else
                {
                    lowPowerTimer.Enabled = false;
                    chargingTimer.Enabled = false;
                    this.Refresh();
                }
            }
        }
        /// <summary>
        /// Returning false keeps the Windows Forms designer from writing this property into
        /// generated code.
        /// </summary>
        private bool ShouldSerializeBatteryStatus()
        {
            return false;
        }
        #endregion


        #region OnPaint

        /// <summary>
        /// Rebuilds the current frame from state alone so it matches what the timers last drew;
        /// with no status assigned only the back colour is drawn.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Bitmap tmppic = new Bitmap(this.Width, this.Height);
            using (Graphics g = Graphics.FromImage(tmppic))
            {
                g.Clear(this.BackColor);
                if (BatteryStatus != null)
                {
                    if (lowPowerTimer.Enabled == true)
                    {
                        if (bTicked == true)
                        {
                            if (alarmBursh == null)
                                alarmBursh = new SolidBrush(Resources.ThemesManager.Theme.BatteryAlarmClr);

                            byte temp = 10;
                            if (BatteryStatus.IsLowVoltage == true)
                                temp = 0;

                            GraphicsHelper.DrawImageWithDefaultColorKey(g, _background_Red, 0, 0);
                            FillBatteryLifePercent(temp, g, alarmBursh);
                        }
                    }
                    else if (chargingTimer.Enabled == true)
                    {
                        if (chargeBrush == null)
                            chargeBrush = new SolidBrush(Resources.ThemesManager.Theme.BatteryChargingClr);

                        GraphicsHelper.DrawImageWithDefaultColorKey(g, _background, 0, 0);
                        if ( _adapter != null)
                            GraphicsHelper.DrawImageWithDefaultColorKey(g, _adapter, adapter_x, adapter_y);
 
                        FillBatteryLifePercent(chargingTemp, g, chargeBrush);
                    }
                    else
                    {
                        // Static state: a present, OK battery shows its percentage plus the
                        // adapter when AC is online; a faulty or absent battery shows the red
                        // image, with the adapter added when AC is online without a battery.
                        if (BatteryStatus.IsBatteryOnline == true)
                        {
                            if (BatteryStatus.IsBatteryOk == true)
                            {
                                GraphicsHelper.DrawImageWithDefaultColorKey(g, _background, 0, 0);
                                if (brush == null)
                                    brush = new SolidBrush(Resources.ThemesManager.Theme.BatteryPercentClr);
                                FillBatteryLifePercent(BatteryStatus.LifePercent, g, brush);

                                if (BatteryStatus.IsACOnline == true && _adapter != null)
                                {
                                    GraphicsHelper.DrawImageWithDefaultColorKey(g, _adapter, adapter_x, adapter_y);
                                }

                            }
                            else
                            {
                                GraphicsHelper.DrawImageWithDefaultColorKey(g, _background_Red, 0, 0);
                            }
                        }
                        else if(BatteryStatus.IsACOnline == true&& _adapter!=null)
                        {
                            GraphicsHelper.DrawImageWithDefaultColorKey(g, _background_Red, 0, 0);
                            GraphicsHelper.DrawImageWithDefaultColorKey(g, _adapter, adapter_x, adapter_y);
                        }
                        else
                        {
                            GraphicsHelper.DrawImageWithDefaultColorKey(g, _background_Red, 0, 0);
                        }

                    }
                }
                if (Weakened == true)
                {
                    using (Image img = tmppic)
                    {
                        tmppic = Windows.Drawing.ImageConverter.MakeDarker(img);
                    }
                }
                e.Graphics.DrawImage(tmppic, 0, 0);
            }
            tmppic.Dispose();
        }

        /// <summary>
        /// Left empty because OnPaint covers the whole control with BackColor itself, so the
        /// default erase would only be a second background fill that can flicker.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }
        #endregion


        /// <summary>
        /// Releases the normal and alarm brushes and both timers and clears the fields; the
        /// charging timer is stopped before it is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing == true)
            {
                if (brush != null)
                {
                    brush.Dispose();
                    brush = null;
                }
                if (alarmBursh != null)
                {
                    alarmBursh.Dispose();
                    alarmBursh = null;
                }
                if (lowPowerTimer != null)
                {
                    lowPowerTimer.Dispose();
                    lowPowerTimer = null;
                }

                if (chargingTimer != null)
                {
                    chargingTimer.Enabled = false;
                    chargingTimer.Dispose();
                    chargingTimer = null;
                }
            }
            base.Dispose(disposing);
        }
    }
}
