/*
 * Shows an info tile whose header area holds a live battery-status indicator, built on the
 * running-info button. The constructor places an indicator child control, subscribes to
 * PowerManager's battery-status event and pushes the current BatteryInfo into it at once. Later
 * events reach the indicator through UIHelper.UIThreadSafe, and Dispose removes the subscription.
 * OnPaint replaces the base painting: it composes the face in an offscreen bitmap and repaints the
 * indicator's background to match. Header and unit layout use this class's own constants, while
 * the value area comes from the base DrawValueText(Graphics).
 */
using System;
using BRILERO.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using BRILERO.Core.Power;
using System.Windows.Forms;
using BRILERO.UI.Componets.Components;
using BRILERO.Windows;
using SelreFen.OS;

namespace BRILERO.UI.Components.Components
{
    public class ucBatteryButton:ucRuningInfoButton
    {
        #region 常量
        /// <summary>
        /// These constants are private to this class and separate from the base's private set.
        /// Changing them moves only the header and unit drawing done here; the value area drawn by
        /// the base DrawValueText still uses the base's rectangles and fonts.
        /// </summary>
        private static readonly Font Big_Header_Font = new Font("Lucida Sans Unicode", 18F, FontStyle.Bold);
        private static readonly Font Small_Header_Font = new Font("Lucida Sans Unicode", 16F, FontStyle.Bold);
        private static readonly Font Big_Unit_Font = new Font("Arial", 16F, FontStyle.Regular);
        private static readonly Font Small_Unit_Font = new Font("Arial", 20F, FontStyle.Regular);
        private static readonly Font Big_Value_Font = new Font("Arial", 50F, FontStyle.Regular);
        private static readonly Font Small_Value_Font = new Font("Arial", 20F, FontStyle.Regular);
        /// <summary>
        /// Theme colors are read once, when the type is initialized. A theme change made afterwards
        /// does not reach these fields.
        /// </summary>
        private static readonly Color Header_Color = Resources.ThemesManager.Theme.LabelBoxValueTextForeClr;
        private static readonly Color Big_Value_Color = Color.FromArgb(255, 255, 255);
        private static readonly Color Small_Value_Color = Color.FromArgb(155, 155, 155);
        private static readonly Color Bottom_Line_Color = Resources.ThemesManager.Theme.WorkspaceBackClr;
        private static readonly Color SelectedBorderColor = Resources.ThemesManager.Theme.LabelBoxSelectedBorderClr;
        private static readonly Size Big_Size = new Size(354, 137);
        private static readonly Size Small_Size = new Size(172, 135);
        private static readonly Rectangle Big_Value_Rect = new Rectangle(5, 35, 299, 80);
        private static readonly Rectangle Big_Image_Rect = new Rectangle(0, 35, 354, 80);
        private static readonly Rectangle Small_Value_WithHeaderText_Rect = new Rectangle(5, 65, 142, 45);
        /// <summary>
        /// Its Right edge (80 + 138 = 218) sets the width of the small unit box in OnPaint: 218 -
        /// 69 = 149.
        /// </summary>
        private static readonly Rectangle Small_Value_WithoutHeaderText_Rect = new Rectangle(80, 40, 138, 40);
        private static readonly Rectangle Small_Image_Rect = new Rectangle(0, 0, 80, 80);
        private const int _HeadPadding = 12;
        private const int _Image_Text_Gap = 3;
        /// <summary>
        /// Header text starts right of the battery indicator (14 + 52), past the image-text gap.
        /// </summary>
        private const int _HeadTextPadding = 14 + 52 + _Image_Text_Gap;
        #endregion

        /// <summary>
        /// The child control is drawn by itself on top of the composed bitmap. OnPaint updates its
        /// BackColor so it matches the current fill.
        /// </summary>
        ucBatteryStatusIndicator batteryIndicator = null;

        #region 构造函数
        public ucBatteryButton() : base()
        {
            this.batteryIndicator = new ucBatteryStatusIndicator();
            // Location and size place the indicator in the square that _HeadTextPadding (14 + 52 +
            // 3 = 69) reserves to the left of the header text.
            this.batteryIndicator.Location = new Point(14, 14);
            this.batteryIndicator.Size = new Size(52, 52);
            this.batteryIndicator.BackColor = Resources.ThemesManager.Theme.LabelBoxActivedBackColor;
            this.batteryIndicator.Parent = this;
            this.batteryIndicator.IsVertical = true;

            PowerManager.OnBatteryStatusInfoChanged += PowerManager_OnBatteryStatusInfoChanged;
            // The handler is called once directly with the current BatteryInfo, so the indicator
            // shows a status before the first event arrives; the null sender is never read.
            PowerManager_OnBatteryStatusInfoChanged(null, PowerManager.BatteryInfo);
        }

        /// <summary>
        /// The only work is copying the new status into the indicator, and that copy goes through
        /// UIHelper.UIThreadSafe on this control rather than being assigned directly.
        /// </summary>
        private void PowerManager_OnBatteryStatusInfoChanged(object sender, BatteryStatusInfo batteryStatus)
        {
            UIHelper.UIThreadSafe(this, () =>
            {
                this.batteryIndicator.BatteryStatus = batteryStatus;
            });
        }

        /// <summary>
        /// PowerManager's event is static, so its delegate keeps this instance reachable and keeps
        /// calling the handler until it is removed here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                PowerManager.OnBatteryStatusInfoChanged -= PowerManager_OnBatteryStatusInfoChanged;
            base.Dispose(disposing);
        }
        #endregion

        #region exMethod
        /// <summary>
        /// base.OnPaint is not called. Compared with the base painting, the rounded border uses the
        /// fill color, the header image always uses the default color key, and the header text
        /// starts at x = 69.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(Width, Height);
            Graphics g = Graphics.FromImage(bitmap);
            Region region = new Region(ClientRectangle);
            g.Clip = region;

            Boolean big = Style == RuningInfoButtonStyle.Big;

            g.Clear(BackColor);//画背景色（保证callout 的小尖尖能完全画出来）
            Color c;
            if (Enabled)
                c = Active ? Resources.ThemesManager.Theme.LabelBoxActivedBackColor : Resources.ThemesManager.Theme.ucRunningInfoBackClr;
            else
                c = BoxBackColor; //内容颜色

            // The indicator lies outside the bitmap, so its BackColor must follow c for pressed,
            // normal or disabled states, or it would show the wrong background.
            this.batteryIndicator.BackColor = c;

            // Passing c as both border and fill color makes the one-pixel-inset outline blend into
            // the body.
            Native.RoundRect(g, DashStyle.Solid, 2,
                c, c,
                new Rectangle(1, 1, Width - 2, Height - 2),
                Resources.ThemesManager.Theme.Button_Round_Diameter, Resources.ThemesManager.Theme.Button_Round_Diameter);

            System.Drawing.SolidBrush brush;

            //上圆角？
            if (!IsUpRound)
            {
                // When the top corners are not rounded, a strip one corner diameter high is filled
                // over them to square them off.
                brush = new System.Drawing.SolidBrush(c);
                g.FillRectangle(brush, new System.Drawing.Rectangle(0, 0, Width, Resources.ThemesManager.Theme.Button_Round_Diameter));
                brush.Dispose();
            }
            if (!IsDownRound)
            {
                brush = new System.Drawing.SolidBrush(c);
                g.FillRectangle(brush, new System.Drawing.Rectangle(0, Height - Resources.ThemesManager.Theme.Button_Round_Diameter, Width, Resources.ThemesManager.Theme.Button_Round_Diameter));
                brush.Dispose();
            }

            //画头
            Rectangle headerRect = new Rectangle(_HeadPadding, 2, Width - _HeadPadding, 30);

            //画图标
            if (HeaderImage != null)
            {
                // The header image is centered vertically: for a 137-pixel Big tile and a 48-pixel
                // image, y = (137 - 48) / 2 = 44.
                GraphicsHelper.DrawImageWithDefaultColorKey(g, HeaderImage, new Rectangle(_HeadPadding, (Height - HeaderImage.Height) / 2, HeaderImage.Width, HeaderImage.Height));
            }

            //画下边线
            if (BottomBorder)
            {
                Pen pen = new Pen(Bottom_Line_Color, 1);
                g.DrawLine(pen, 0, Height - 2, Width, Height - 2);
                pen.Dispose();
            }

            // header 字体颜色
            Color tf_color;
            if (Locked || !Enabled)
                tf_color = Resources.ThemesManager.Theme.InfoTextClr;
            else
                tf_color = Header_Color;

            //画标题
            headerRect = new Rectangle(_HeadTextPadding, 2, Width - _HeadTextPadding, 30);
            // When a header is present, the unit box drops below it to y = 35, with height 25. Its
            // width is 304 - 69 = 235 for Big and 218 - 69 = 149 for Small.
            if (!string.IsNullOrEmpty(HeaderText))
            {
                GraphicsHelper.DrawString(g, HeaderText, big ? Big_Header_Font : Small_Header_Font,
                    tf_color, headerRect, Alignment.Left, true, true);

                if (big)
                    headerRect = new Rectangle(_HeadTextPadding, 35, Big_Value_Rect.Right - _HeadTextPadding, 25);
                else
                    headerRect = new Rectangle(_HeadTextPadding, 35, Small_Value_WithoutHeaderText_Rect.Right - _HeadTextPadding, 25);
            }
            else
            {
                // Without a header, the unit box uses the top row for Big and y = 25 for Small.
                if (big)
                    headerRect = new Rectangle(_HeadTextPadding, 2, Big_Value_Rect.Right - _HeadTextPadding, 30);//在隐藏标题时为默认坐标
                else
                    headerRect = new Rectangle(_HeadTextPadding, 25, Small_Value_WithoutHeaderText_Rect.Right - _HeadTextPadding, 30);//在隐藏标题时为默认坐标
            }
            if (!string.IsNullOrEmpty(UnitText))
            {
                GraphicsHelper.DrawString(g, UnitText, big ? Big_Unit_Font : Small_Unit_Font,
                    tf_color, headerRect, Alignment.Right, true, true);

            }
            // The value is drawn into the same bitmap by the base overload, so its position
            // follows the base's rectangles.
            if (!string.IsNullOrEmpty(ValueText) || Image != null)
            {
                DrawValueText(g);
            }

            if (Locked)
            {
                // Greying happens after all content is drawn, so the whole face turns grey. The
                // Selected frame is drawn afterwards and keeps its color.
                Bitmap gray = BRILERO.Windows.Drawing.ImageConverter.ConvertToGrayWithoutDefaultKeyColor(bitmap);
                // The frame below is drawn on the grey copy, so the old bitmap and its graphics go.
                g.Dispose();
                bitmap.Dispose();
                bitmap = gray;
                g = Graphics.FromImage(bitmap);
            }

            if (Selected)
            {
                GraphicsHelper.DrawHollowRoundRectangle(g, DashStyle.Solid, 2, SelectedBorderColor,
                  new Rectangle(ClientRectangle.X + 1, ClientRectangle.Y + 1, ClientRectangle.Width - 2, ClientRectangle.Height - 2),
                  24, 24);
            }

            // The composed face reaches the screen in a single DrawImage onto the paint surface.
            e.Graphics.DrawImage(bitmap, 0, 0);

            //释放bitmap及资源
            bitmap.Dispose();
            bitmap = null;

            g.Dispose();
            g = null;
            region.Dispose();
        }
        #endregion
    }
}
