using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace BRILERO.Windows.Forms
{
    /// <summary>
    /// Drawing shared by the controls: aligned text and images, colour-keyed images, rounded frames.
    /// </summary>
    public static class GraphicsHelper
    {
        #region Alignment
        /// <summary>
        /// The horizontal part of an Alignment.
        /// </summary>
        public static HorizontalAlignment HorizonAlign(this Alignment alignment)
        {
            if ((alignment & Alignment.Center) != 0)
                return HorizontalAlignment.Center;
            if ((alignment & Alignment.Right) != 0)
                return HorizontalAlignment.Right;
            return HorizontalAlignment.Left;
        }

        /// <summary>
        /// The vertical part of an Alignment.
        /// </summary>
        public static VerticalAlignment VerticalAlign(this Alignment alignment)
        {
            if ((alignment & Alignment.VCenter) != 0)
                return VerticalAlignment.Middle;
            if ((alignment & Alignment.Bottom) != 0)
                return VerticalAlignment.Bottom;
            return VerticalAlignment.Top;
        }

        /// <summary>
        /// Places a size in a rectangle by the alignment.
        /// </summary>
        private static Rectangle Place(Size size, Rectangle rect, Alignment alignment)
        {
            HorizontalAlignment h = alignment.HorizonAlign();
            VerticalAlignment v = alignment.VerticalAlign();
            int x = h == HorizontalAlignment.Left ? rect.Left : h == HorizontalAlignment.Center
                ? rect.Left + (rect.Width - size.Width) / 2 : rect.Right - size.Width;
            int y = v == VerticalAlignment.Top ? rect.Top : v == VerticalAlignment.Middle
                ? rect.Top + (rect.Height - size.Height) / 2 : rect.Bottom - size.Height;
            return new Rectangle(x, y, size.Width, size.Height);
        }
        #endregion

        #region Text
        public static void DrawString(Graphics g, string text, Font font, Color color, Rectangle rect, Alignment alignment, bool autoAdjust)
        {
            DrawString(g, text, font, color, rect, alignment, autoAdjust, false);
        }

        /// <summary>
        /// Draws one line of text aligned in the rectangle. With autoAdjust the font shrinks a
        /// point at a time (down to 8 pt) until the text fits; with ellipsis an overlong text ends
        /// in "...".
        /// </summary>
        public static void DrawString(Graphics g, string text, Font font, Color color, Rectangle rect, Alignment alignment, bool autoAdjust, bool ellipsis)
        {
            if (string.IsNullOrEmpty(text) || font == null)
                return;
            Font f = font;
            SizeF size = g.MeasureString(text, f);
            while (autoAdjust && size.Width > rect.Width && f.Size > 8)
            {
                Font smaller = new Font(f.FontFamily, f.Size - 1, f.Style);
                if (!object.ReferenceEquals(f, font))
                    f.Dispose();
                f = smaller;
                size = g.MeasureString(text, f);
            }
            using (StringFormat sf = new StringFormat(StringFormatFlags.NoWrap))
            using (SolidBrush brush = new SolidBrush(color))
            {
                HorizontalAlignment h = alignment.HorizonAlign();
                VerticalAlignment v = alignment.VerticalAlign();
                sf.Alignment = h == HorizontalAlignment.Left ? StringAlignment.Near : h == HorizontalAlignment.Center ? StringAlignment.Center : StringAlignment.Far;
                sf.LineAlignment = v == VerticalAlignment.Top ? StringAlignment.Near : v == VerticalAlignment.Middle ? StringAlignment.Center : StringAlignment.Far;
                sf.Trimming = ellipsis ? StringTrimming.EllipsisCharacter : StringTrimming.None;
                g.DrawString(text, f, brush, rect, sf);
            }
            if (!object.ReferenceEquals(f, font))
                f.Dispose();
        }
        #endregion

        #region Images
        /// <summary>
        /// The colour every image treats as transparent (magenta).
        /// </summary>
        public static readonly Color DefaultColorKey = Color.FromArgb(255, 0, 255);

        private static ImageAttributes ColorKeyAttributes()
        {
            ImageAttributes attr = new ImageAttributes();
            attr.SetColorKey(DefaultColorKey, DefaultColorKey);
            return attr;
        }

        /// <summary>
        /// Draws a part of the image into the destination, leaving key-coloured pixels out.
        /// </summary>
        public static void DrawImageWithDefaultColorKey(Graphics g, Image image, Rectangle dest, Rectangle src)
        {
            if (image == null)
                return;
            using (ImageAttributes attr = ColorKeyAttributes())
                g.DrawImage(image, dest, src.X, src.Y, src.Width, src.Height, GraphicsUnit.Pixel, attr);
        }

        /// <summary>
        /// Draws the whole image scaled into the destination, colour-keyed.
        /// </summary>
        public static void DrawImageWithDefaultColorKey(Graphics g, Image image, Rectangle dest)
        {
            if (image != null)
                DrawImageWithDefaultColorKey(g, image, dest, new Rectangle(0, 0, image.Width, image.Height));
        }

        /// <summary>
        /// Draws the image unscaled at a point, colour-keyed.
        /// </summary>
        public static void DrawImageWithDefaultColorKey(Graphics g, Image image, int x, int y)
        {
            if (image != null)
                DrawImageWithDefaultColorKey(g, image, new Rectangle(x, y, image.Width, image.Height));
        }

        /// <summary>
        /// Draws the image unscaled, aligned in the rectangle, colour-keyed.
        /// </summary>
        public static void DrawImageWithDefaultColorKey(Graphics g, Image image, Rectangle rect, Alignment alignment)
        {
            if (image != null)
                DrawImageWithDefaultColorKey(g, image, Place(image.Size, rect, alignment));
        }

        /// <summary>
        /// Draws the image unscaled, aligned in the rectangle, with no colour key.
        /// </summary>
        public static void DrawImage(Graphics g, Image image, Rectangle rect, Alignment alignment)
        {
            if (image != null)
                g.DrawImage(image, Place(image.Size, rect, alignment));
        }
        #endregion

        #region Shapes
        private static GraphicsPath RoundPath(Rectangle r, int rw, int rh)
        {
            GraphicsPath path = new GraphicsPath();
            int w = Math.Max(1, Math.Min(rw, r.Width)), h = Math.Max(1, Math.Min(rh, r.Height));
            path.AddArc(r.X, r.Y, w, h, 180, 90);
            path.AddArc(r.Right - w, r.Y, w, h, 270, 90);
            path.AddArc(r.Right - w, r.Bottom - h, w, h, 0, 90);
            path.AddArc(r.X, r.Bottom - h, w, h, 90, 90);
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// Draws the outline of a rounded rectangle (the selection frame).
        /// </summary>
        public static void DrawHollowRoundRectangle(Graphics g, DashStyle style, int width, Color color, Rectangle rect, int rw, int rh)
        {
            using (GraphicsPath path = RoundPath(new Rectangle(rect.X, rect.Y, rect.Width - 1, rect.Height - 1), rw, rh))
            using (Pen pen = new Pen(color, width))
            {
                pen.DashStyle = style;
                SmoothingMode old = g.SmoothingMode;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.DrawPath(pen, path);
                g.SmoothingMode = old;
            }
        }

        /// <summary>
        /// Draws the rounded outline of a pressed key in the theme's active-button colour.
        /// </summary>
        public static void DrawRoundRect(Graphics g, Rectangle rect)
        {
            DrawHollowRoundRectangle(g, DashStyle.Solid, 2, global::Resources.ThemesManager.Theme.ButtonActivedBorderClr, rect,
                global::Resources.ThemesManager.Theme.Button_Round_Diameter, global::Resources.ThemesManager.Theme.Button_Round_Diameter);
        }

        /// <summary>
        /// Draws the rectangle's outline inside it (a pen of width w stays within the rectangle).
        /// </summary>
        public static void DrawRectangle(Graphics g, Pen pen, Rectangle rect)
        {
            if (pen.Width <= 0)
                return;
            int inset = (int)(pen.Width / 2);
            g.DrawRectangle(pen, rect.X + inset, rect.Y + inset, rect.Width - 1 - 2 * inset, rect.Height - 1 - 2 * inset);
        }

        /// <summary>
        /// Paints what the parent shows behind the control (for transparent controls).
        /// </summary>
        public static void DrawBackground(Graphics g, Control control)
        {
            Control parent = control.Parent;
            ucForm form = parent as ucForm;
            if (form != null && form.Background != null)
                g.DrawImage(form.Background, new Rectangle(0, 0, control.Width, control.Height), control.Bounds, GraphicsUnit.Pixel);
            else
                g.Clear(parent != null ? parent.BackColor : control.BackColor);
        }
        #endregion

        #region Weakening
        /// <summary>
        /// Redraws every open form, so each shows itself darker or normal as its WeakenControls
        /// now says (a popup on top weakens the form below it).
        /// </summary>
        public static void NotifyActivedFormWeakened()
        {
            var forms = new System.Collections.Generic.List<ucForm>();
            foreach (Form form in Application.OpenForms)
            {
                ucForm f = form as ucForm;
                if (f != null && !f.IsDisposed)
                    forms.Add(f);
            }
            for (int i = 0; i < forms.Count; i++)
            {
                bool covered = false;
                for (int j = i + 1; j < forms.Count; j++)
                    covered |= forms[j].Visible && forms[j].WeakenControls;
                forms[i].SetWeakened(covered);
            }
        }
        #endregion
    }
}
