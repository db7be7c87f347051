// Replacement for Microsoft.Office.Interop.Excel.Range (see Application.cs).
using System.Collections;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// A rectangle of cells on one sheet. Enumerating it gives every cell, empty ones included,
    /// row by row, as one-cell ranges.
    /// </summary>
    public class Range : IEnumerable
    {
        private readonly Workbook workbook;
        private readonly ClosedXML.Excel.IXLWorksheet sheet;
        private readonly int lastRow, lastColumn;
        private readonly Counted counted;

        private enum Counted { Cells, Rows, Columns }

        internal Range(Workbook workbook, ClosedXML.Excel.IXLWorksheet sheet, int row, int column, int lastRow, int lastColumn)
            : this(workbook, sheet, row, column, lastRow, lastColumn, Counted.Cells)
        {
        }

        private Range(Workbook workbook, ClosedXML.Excel.IXLWorksheet sheet, int row, int column, int lastRow, int lastColumn, Counted counted)
        {
            this.counted = counted;
            this.workbook = workbook;
            this.sheet = sheet;
            Row = row;
            Column = column;
            this.lastRow = lastRow;
            this.lastColumn = lastColumn;
        }

        /// <summary>Sheet row of the first cell (1-based).</summary>
        public int Row { get; private set; }

        /// <summary>Sheet column of the first cell (1-based).</summary>
        public int Column { get; private set; }

        /// <summary>The same cells, counted by rows.</summary>
        public Range Rows
        {
            get { return new Range(workbook, sheet, Row, Column, lastRow, lastColumn, Counted.Rows); }
        }

        /// <summary>The same cells, counted by columns.</summary>
        public Range Columns
        {
            get { return new Range(workbook, sheet, Row, Column, lastRow, lastColumn, Counted.Columns); }
        }

        /// <summary>The number of cells, or of rows or columns when taken through Rows or Columns.</summary>
        public int Count
        {
            get
            {
                int rows = lastRow - Row + 1, columns = lastColumn - Column + 1;
                return counted == Counted.Rows ? rows : counted == Counted.Columns ? columns : rows * columns;
            }
        }

        /// <summary>
        /// The first cell's text as shown: its value under its number format. Calls are taken one
        /// at a time, as Excel takes calls from several threads.
        /// </summary>
        public object Text
        {
            get
            {
                lock (workbook)
                    return sheet.Cell(Row, Column).GetFormattedString();
            }
        }

        /// <summary>
        /// The A1 address with both parts absolute ("$C$7", "$B$2:$D$9"); the other arguments
        /// are taken as Excel's defaults.
        /// </summary>
        public string get_Address(object RowAbsolute, object ColumnAbsolute, XlReferenceStyle ReferenceStyle, object External, object RelativeTo)
        {
            string first = sheet.Cell(Row, Column).Address.ToStringFixed();
            return lastRow == Row && lastColumn == Column ? first : first + ":" + sheet.Cell(lastRow, lastColumn).Address.ToStringFixed();
        }

        public IEnumerator GetEnumerator()
        {
            for (int r = Row; r <= lastRow; r++)
                for (int c = Column; c <= lastColumn; c++)
                    yield return new Range(workbook, sheet, r, c, r, c);
        }
    }
}
