/*
 * Models a table's column head: each added column becomes a head cell placed right after the
 * earlier ones. Rows added below are kept in a private list, and the first AddRow starts that list
 * with a copy of the head texts. Merging and splitting index that list, so they need at least one
 * AddRow first. New rows stack under the current Height, which grows by each row height. Drawing
 * shows the bare head cells until rows exist, then every listed row.
 */
using System;

using System.Collections.Generic;

using System.Linq;


using System.Drawing;



namespace BRILERO.Windows.Forms
{
    /// <summary>

    /// 테이블 형식의 차트 View를 정의한다.

    /// </summary>

    public class TableColumnHead : BaseTableRow
    {

        #region 컬럼 헤더셀 ...

        /// <summary>
        /// Read once from the current theme when the type is first used; new rows use it as their
        /// border color when no column exists yet to copy one from.
        /// </summary>
        private static readonly Color borderColor = Resources.ThemesManager.Theme.TableColumnHeadBorderClr;



        internal TableCell[] HeadCells
        {

            get

            {

                // Returns a snapshot array of the current cells; columns added later do not appear
                // in it.
                return this.Cells.ToArray();

            }

        }

        #endregion



        #region 컬럼헤더 열 관련 멤버 ...

        /// <summary>
        /// Rows listed under the head; empty until the first AddRow, which inserts a copy of the
        /// head texts as row 0 before the new row.
        /// </summary>
        private List<TableRow> _InnerHeadRows = new List<TableRow>();

        #endregion



        #region 생성자 ...

        public TableColumnHead(int height) : base(height) {; }

        public TableColumnHead(int x, int y, int height) : base(-1, x, y, height, true) {; }

        #endregion



        #region IDisposable ...



        protected override void Dispose(bool disposing)
        {

            if (disposing)
            {


            }

            base.Dispose(disposing);

        }

        #endregion



        #region 멤버 ...



        /// <summary>

        /// 열에 대한 오프셋 좌표를 리턴한다.

        /// </summary>

        public int GetOffsetX(int colNumber)
        {

            int x = this.X;

            // Starts at the head's X and adds the widths of the columns before colNumber; indexes
            // past the last column stop at the full width. With widths 50 and 80, column 1 starts
            // at X + 50 and any column from 2 up starts at X + 130.
            for (int i = 0; i < colNumber && i < this.Count; i++)
                x += this[i].Width;

            return x;

        }

        /// <summary>

        /// 헤더의 정보에 대한 데이터를 등록한다.

        /// </summary>

        /// <param name="text">Header 문자열</param>

        /// <param name="colWidth">컬럼의 가로 크기</param>

        public TableCell AddColumn(string text, int colWidth, Font font, Alignment aligment, Color borderClr, int borderWidth)
        {

            return AddColumn(text, colWidth, font, aligment, borderClr, borderWidth, Color.Empty, Color.Empty);

        }



        /// <summary>

        /// 헤더의 정보에 대한 데이터를 등록한다.

        /// </summary>

        /// <param name="text">Header 문자열</param>

        /// <param name="colWidth">컬럼의 가로 크기</param>

        public TableCell AddColumn(string text, int colWidth, Font font, Alignment aligment, Color borderClr, int borderWidth, Color textColor, Color backColor)
        {

            // The new cell takes the next column number and starts where the existing columns end,
            // at the head's Y and current Height.
            TableCell cell = new TableCell(this, this.Count, GetOffsetX(this.Cells.Count), this.Y, colWidth, this.Height, text, font, aligment, borderClr, borderWidth, textColor, backColor);

            this.Add(cell);

            return cell;

        }



        public TableCell this[int row, int col]
        {

            get

            {

                // Without listed rows only row 0 is valid and maps to the head cells themselves;
                // once rows exist, row 0 is the copied head row and the added rows follow.
                // Out-of-range indexes give null.
                if (this._InnerHeadRows.Count == 0)

                {

                    if (row == 0 && col >= 0 && col < this.Count)

                        return this[col];

                    else

                        return null;

                }

                else

                {

                    if (row >= 0 && row < this._InnerHeadRows.Count && col >= 0 && col < this.Count)

                        return this._InnerHeadRows[row][col];

                    else

                        return null;

                }

            }

        }

        /// <summary>

        /// 테이블에 줄 정보를 등록한다.

        /// </summary>

        /// <param name="rowHeight">줄높이</param>

        /// <param name="cellTexts">셀의 텍스트 기록 배열</param>

        public TableRow AddRow(int rowHeight, string[] cellTexts)
        {

            return this.AddRow(rowHeight, Color.Empty, Color.Empty, cellTexts);

        }



        /// <summary>

        /// 테이블에 줄 정보를 등록한다.

        /// </summary>

        /// <param name="rowHeight">줄높이</param>

        /// <param name="cellTexts">셀의 텍스트 기록 배열</param>

        public TableRow AddRow(int rowHeight, Color textClr, Color backColor, string[] cellTexts)
        {

            // 아무런 표시줄이 없고 컬럼 헤드 만 있을 경우 첫줄 복사

            if (this._InnerHeadRows.Count == 0)
            {

                string[] texts = this.Cells.Select(cell => cell.Text).ToArray();



                // The copy takes row number 0, the head's own position and height, and the colors
                // given to this first call; it is not added to Height, since the head already
                // covers it.
                TableRow headTextRow = new TableRow(this._InnerHeadRows.Count, this.X, this.Y, this.Height, true,

                    this, new Font("Lucida Sans Unicode", 12), Alignment.MiddleCenter,

                    this.Cells.Count > 0 ? this.Cells[0].BorderColor : borderColor, 1, textClr, backColor, texts);



                this._InnerHeadRows.Add(headTextRow);

            }



            {

                // Each row is placed at Y + Height, and Height then grows by rowHeight, so rows
                // stack. With Y 0 and Height 30, the first AddRow(20) puts its row at 30 and makes
                // Height 50; the next row starts at 50. The row's number is its index in the list,
                // so the first added row is 1.
                TableRow newRow = new TableRow(this._InnerHeadRows.Count, this.X, this.Y + this.Height, rowHeight, false,

                    this, new Font("Lucida Sans Unicode", 12), Alignment.MiddleCenter,

                    this.Cells.Count > 0 ? this.Cells[0].BorderColor : borderColor, 1, textClr, backColor, cellTexts);



                this._InnerHeadRows.Add(newRow);

                this.Height += rowHeight;

                return newRow;

            }

        }

        #endregion

        /// <summary>

        /// 셀을 합친다.

        /// </summary>

        /// <returns>null이면 병합 실패</returns>

        public MergedTableCell MergeCells(TableCell cell, int rowCount, int colCount, Font font, Alignment aligment, Color borderClr, int borderWidth)
        {

            // Returns null for no cell and for a span whose rowCount * colCount is 1 or less, so a
            // single cell is never merged.
            if (cell == null)

                return null;



            else if (rowCount * colCount > 1)
            {

                int rn = cell.RowNumber;

                int cn = cell.ColumnNumber;



                // Clamps the span to what remains from the start cell: with 3 listed rows and a
                // start in row 1, a rowCount of 5 becomes 2.
                if (rowCount >= _InnerHeadRows.Count - rn)

                    rowCount = _InnerHeadRows.Count - rn;



                if (colCount >= Cells.Count - cn)

                    colCount = Cells.Count - cn;



                // Collects the covered cells row by row from the listed rows; the merged cell
                // takes the start cell's text.
                TableCell[,] selectionOfCells = new TableCell[rowCount, colCount];



                for (int r = 0; r < rowCount; r++)

                {

                    for (int c = 0; c < colCount; c++)

                        selectionOfCells[r, c] = _InnerHeadRows[rn + r][cn + c];



                }



                return new MergedTableCell(cell.Text, selectionOfCells, true, font, aligment, borderClr, borderWidth);



            }

            else

                return null;

        }



        public MergedTableCell MergeCells(int startRowNumber, int startColNumber, int endRowNumber, int endColNumber, Font font, Alignment aligment, Color borderClr, int borderWidth)
        {

            int tmp;



            // Swaps reversed bounds so the range runs from top-left to bottom-right, then turns
            // the inclusive bounds into counts. Rows 2 to 0 and columns 3 to 1 give a 3 by 3 span
            // starting at row 0, column 1.
            if (startRowNumber > endRowNumber)
            {

                tmp = startRowNumber;

                startRowNumber = endRowNumber;

                endRowNumber = tmp;

            }



            if (startColNumber > endColNumber)
            {

                tmp = startColNumber;

                startColNumber = endColNumber;

                endColNumber = tmp;

            }



            TableCell topLeftCell = _InnerHeadRows[startRowNumber][startColNumber];



            return this.MergeCells(topLeftCell, endRowNumber - startRowNumber + 1, endColNumber - startColNumber + 1, font, aligment, borderClr, borderWidth);

        }

        /// <summary>

        /// 셀을 합친다.

        /// </summary>

        /// <param name="startRowNumber">row start</param>

        /// <param name="startColNumber">col start</param>

        /// <param name="endRowNumber">row end</param>

        /// <param name="endColNumber">col end</param>

        public MergedTableCell MergeCells(int startRowNumber, int startColNumber, int endRowNumber, int endColNumber)
        {

            int tmp;



            if (startRowNumber > endRowNumber)
            {

                tmp = startRowNumber;

                startRowNumber = endRowNumber;

                endRowNumber = tmp;

            }



            if (startColNumber > endColNumber)
            {

                tmp = startColNumber;

                startColNumber = endColNumber;

                endColNumber = tmp;

            }



            TableCell topLeftCell = _InnerHeadRows[startRowNumber][startColNumber];



            // Reuses the top-left cell's font, alignment and border for the merged cell.
            return this.MergeCells(startRowNumber, startColNumber, endRowNumber, endColNumber, topLeftCell.Font, topLeftCell.Alignment, topLeftCell.BorderColor, topLeftCell.BorderWidth);

        }

        public void SplitMergedCell(int rowNumber, int colNumber)
        {

            TableCell cell = _InnerHeadRows[rowNumber][colNumber];



            // Only a cell that belongs to a merged cell is split, and the split is called without
            // a Graphics or window handle.
            if (cell != null && cell.MergedCell != null)
            {

                Rectangle rect = cell.MergedCell.Rect;

                cell.MergedCell.Split(null, IntPtr.Zero);

            }

        }

        #region 그리기 ...



        /// <summary>

        /// (CoordinatePanel) 테이블을 지정된 그래픽에 그린다.

        /// </summary>

        internal override void OnDraw(Graphics g, IntPtr handle)
        {

            int col = 0;



            // 컬럼 헤더셀이 없으면

            if (this._InnerHeadRows.Count == 0)
            {

                // 컬럼 헤더셀 그림

                foreach (TableCell cell in this.Cells)
                {

                    cell.OnDraw(g, handle);

                    col++;

                }

            }

            // 컬럼 헤더셀이 있으면

            else
            {

                // 테이블 줄기들 그림

                foreach (TableRow row1 in this._InnerHeadRows)
                {

                    // The listed rows include the copied head row, so the head is drawn through
                    // them rather than from its own cells.
                    row1.OnDraw(g, handle);

                }

            }



        }

        #endregion



    }

}
