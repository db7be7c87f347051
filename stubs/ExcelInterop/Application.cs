// Replacement for Microsoft.Office.Interop.Excel (Excel's COM object model), which needs Excel on
// Windows. It opens the saved workbook file with ClosedXML and reads each cell's displayed text,
// so it sees what was last saved, not unsaved edits in a running Excel. Only the members the
// program calls are here.
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Stands in for Excel's Application: holds the workbooks opened through it; the last one
    /// opened is the active one.
    /// </summary>
    public class Application
    {
        public Application()
        {
            Workbooks = new Workbooks(this);
        }

        public Workbooks Workbooks { get; private set; }

        internal Workbook ActiveWorkbook;

        /// <summary>
        /// The range at an A1 address ("B2:D9", "$C$7") on the active sheet of the active
        /// workbook. An address that is not an A1 reference throws, as Excel does.
        /// </summary>
        public Range get_Range(object Cell1, object Cell2)
        {
            Match m = Regex.Match(Convert.ToString(Cell1), @"^\$?([A-Za-z]{1,3})\$?(\d+)(?::\$?([A-Za-z]{1,3})\$?(\d+))?$");
            if (!m.Success)
                throw new ArgumentException("Not an A1 reference: " + Cell1);
            int row1 = int.Parse(m.Groups[2].Value), col1 = ColumnNumber(m.Groups[1].Value);
            int row2 = m.Groups[3].Success ? int.Parse(m.Groups[4].Value) : row1;
            int col2 = m.Groups[3].Success ? ColumnNumber(m.Groups[3].Value) : col1;
            ClosedXML.Excel.IXLWorksheet sheet = ActiveWorkbook.Book.Worksheets.FirstOrDefault(s => s.TabActive) ?? ActiveWorkbook.Book.Worksheet(1);
            return new Range(ActiveWorkbook, sheet, Math.Min(row1, row2), Math.Min(col1, col2), Math.Max(row1, row2), Math.Max(col1, col2));
        }

        private static int ColumnNumber(string letters)
        {
            int n = 0;
            foreach (char c in letters.ToUpperInvariant())
                n = n * 26 + (c - 'A' + 1);
            return n;
        }
    }
}
