using System.Drawing;

namespace BRILERO.Windows.Forms
{
    /// <summary>
    /// Splits a control's rectangle between its image and its text.
    /// </summary>
    public static class TextImageRelation
    {
        public static Rectangle CalculateTextImageRelationRectangle(TextImageRelationStyle style, Rectangle rect, Image image, out Rectangle textRect)
        {
            return CalculateTextImageRelationRectangle(style, rect, image, out textRect, 0);
        }

        /// <summary>
        /// Returns the image's part of the rectangle (full height, image width) and gives the
        /// text the rest, spacing pixels away. Overlay, or no image, gives both the whole rectangle.
        /// </summary>
        public static Rectangle CalculateTextImageRelationRectangle(TextImageRelationStyle style, Rectangle rect, Image image, out Rectangle textRect, int spacing)
        {
            textRect = rect;
            if (image == null || style == TextImageRelationStyle.Overlay)
                return rect;
            int w = image.Width;
            if (style == TextImageRelationStyle.ImageBeforeText || style == TextImageRelationStyle.ImageLeftTextRight)
            {
                textRect = new Rectangle(rect.Left + w + spacing, rect.Top, rect.Width - w - spacing, rect.Height);
                return new Rectangle(rect.Left, rect.Top, w, rect.Height);
            }
            textRect = new Rectangle(rect.Left, rect.Top, rect.Width - w - spacing, rect.Height);
            return new Rectangle(rect.Right - w, rect.Top, w, rect.Height);
        }
    }
}
