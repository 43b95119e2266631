/*
 * Provides a themed UserControl base. After the normal paint it draws either a frame round the
 * client area or a filled band along the bottom, in BorderColor and BorderWidth.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BRILERO.Windows.Forms
{
    /// <summary>
    /// Base of the composite panels (channel panels, date editor): an optional frame or bottom
    /// line around the child controls.
    /// </summary>
    public class ucUserControl : UserControl
    {
        /// <summary>
        /// This is read once at type initialisation and shared by all instances.
        /// </summary>
        public static readonly bool IsDesignMode = SelreFen.OS.Utility.IsDesignTime;

        public bool Border { get; set; }
        public bool BottomBorder { get; set; }
        public Color BorderColor { get; set; } = global::Resources.ThemesManager.Theme.LineClr;
        public int BorderWidth { get; set; } = 1;

        public ucUserControl()
        {
            BackColor = global::Resources.ThemesManager.Theme.WorkspaceBackClr;
            ForeColor = global::Resources.ThemesManager.Theme.ForeColor;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Base painting and Paint handlers run first, so the frame or band is drawn over them.
            base.OnPaint(e);
            using (Pen pen = new Pen(BorderColor, BorderWidth))
            {
                // Border takes precedence over BottomBorder. The band fills BorderWidth rows with
                // the pen's brush.
                if (Border)
                    GraphicsHelper.DrawRectangle(e.Graphics, pen, ClientRectangle);
                else if (BottomBorder)
                    e.Graphics.FillRectangle(pen.Brush, 0, Height - BorderWidth, Width, BorderWidth);
            }
        }
    }
}
