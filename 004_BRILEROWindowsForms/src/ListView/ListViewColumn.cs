using System.Drawing;
using SelreFen.Drawing;
using ME.Windows.Forms;
using Resources;

namespace BRILERO.Windows.Forms.ListView
{
    /// <summary>
    /// It is ListView column.
    /// </summary>
    public class ListViewColumn
    {
        /// <summary>
        /// Gets or sets the align of content. 
        /// </summary>
        public Alignment Alignment { get; set; }

        /// <summary>
        /// Gets column index.
        /// </summary>
        public int ColIndex { get; private set; }

        /// <summary>
        /// Gets the rectangle of column.
        /// </summary>
        public Rectangle Rect { get; private set; }

        /// <summary>
        /// Gets the left-up X coordinates of column.
        /// </summary>
        public int X
        {
            // Position and size all come from Rect, which is fixed when the column is created.
            get
            {
                return this.Rect.X;
            }
        }

        /// <summary>
        /// Gets the left-up Y coordinates of column.
        /// </summary>
        public int Y
        {
            get
            {
                return this.Rect.Y;
            }
        }

        /// <summary>
        /// Gets the width of column.
        /// </summary>
        public int Width
        {
            get
            {
                return this.Rect.Width;
            }
        }

        /// <summary>
        /// Gets the height of column.
        /// </summary>
        public int Height
        {
            get
            {
                return this.Rect.Height;
            }
        }

        string text;
        /// <summary>
        /// Gets or sets column text.
        /// </summary>
        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
            }
        }

        /// <summary>
        /// Initialization.
        /// </summary>
        /// <param name="colIdx"></param>
        /// <param name="text"></param>
        /// <param name="rect"></param>
        /// <param name="align"></param>
        public ListViewColumn(int colIdx, string text, Rectangle rect, Alignment align)
        {
            // ColIndex and Rect cannot change after construction, while Text and Alignment can.
            this.ColIndex = colIdx;
            this.Text = text;
            this.Rect = rect;
            this.Alignment = align;
        }
    }

    /// <summary>
    /// It is ListView's operation column.
    /// </summary>
    public class OperationListViewColumn : ListViewColumn
    {
        Image image;

        /// <summary>
        /// Gets or sets the image which is showing in column.
        /// </summary>
        public Image Image
        {
            get
            {
                return this.image;
            }
            set
            {
                this.image = value;
            }
        }

        /// <summary>
        /// Initialization.
        /// </summary>
        /// <param name="colIdx"></param>
        /// <param name="text"></param>
        /// <param name="rect"></param>
        /// <param name="align"></param>
        public OperationListViewColumn(int colIdx, string text, Rectangle rect, Alignment align)
            : base(colIdx, text, rect, align)
        {
        }

        /// <summary>
        /// Without an image nothing is drawn, not even the active highlight.
        /// </summary>
        internal void DrawOperations(Graphics g, bool isActive, Rectangle destRect)
        {
            if (this.Image != null)
            {
                // The active highlight fills the whole destination rectangle before the image, so
                // the icon is drawn on top of it.
                if (isActive)
                {
                    Brush activeBrush = new SolidBrush(ucListView.ListViewItemActivedColor);
                    g.FillRectangle(activeBrush, destRect);
                    activeBrush.Dispose();
                }
                // The image is placed inside destRect according to the column's Alignment.
                GraphicsHelper.DrawImageWithDefaultColorKey(g, this.Image, destRect, this.Alignment);
            }
        }
    }
}
