/*
 * Base for one horizontal line of table cells, used by the column head and by table rows. It
 * stores the line's position, height and number, works out its width and bounding rectangle from
 * the cells it holds, and disposes those cells along with itself. Subclasses do their drawing by
 * overriding OnDraw.
 */
using System;




using System.Drawing;



namespace BRILERO.Windows.Forms
{
    /// <summary>

    /// Represents a simple line in table such as TableColumnHead and TableRow

    /// </summary>

    public abstract class BaseTableRow : TableCellCollection<TableCell>

    {

        /// <summary>
        /// Hides the inherited Width with the sum of the cell widths, so it grows as cells are
        /// added; with no cells it is 0.
        /// </summary>
        public new int Width

        {

            get

            {

                int width = 0;

                foreach (BaseTableCell cell in this.Cells)

                {

                    width += cell.Width;

                }

                return width;

            }

        }

        public int Height { get { return _Height; } set { if (this._Height != value) this._Height = value; } }

        public int Number { get { return _Number; } set { if (this._Number != value) this._Number = value; } }

        public int X { get { return _X; } set { _X = value; } }

        public int Y { get { return _Y; } set { _Y = value; } }

        /// <summary>
        /// Rebuilt on each read from the summed Width, so the bounds follow the cells currently
        /// held.
        /// </summary>
        public virtual Rectangle Rect { get { return new Rectangle(this.X, this.Y, this.Width, this.Height); } }

        public bool IsFristRow { get; private set; }

        

        public object BindingObject { get; set; }
        #region 생성자 ...

        /// <summary>
        /// Creates an unnumbered line (Number -1) at the origin that is not marked as the first
        /// row.
        /// </summary>
        protected BaseTableRow(int height) : this(-1, 0, 0, height, false) { }

        private int _Height = 0;
        private int _Number = -1;
        private int _X = 0;
        private int _Y = 0;

        protected BaseTableRow(int rowNumber, int x, int y, int height, bool isFirstRow)
        {
            Number = rowNumber;
            Height = height;
            X = x;
            Y = y;
            IsFristRow = isFirstRow;
        }

        #endregion

        #region IDisposable ...

        protected override void Dispose(bool disposing)
        {

            if (disposing)
            {

                foreach (BaseTableCell cell in this.Cells)
                {

                    if (cell != null)
                        cell.Dispose();

                }

            }

            base.Dispose(disposing);

        }

        #endregion



        internal virtual void OnDraw(Graphics g, IntPtr handle) { }

    }

}
