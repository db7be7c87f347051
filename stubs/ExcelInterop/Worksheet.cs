// Replacement for Microsoft.Office.Interop.Excel.Worksheet (see Application.cs).
namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// A sheet of a workbook read from its saved file.
    /// </summary>
    public class Worksheet
    {
        private readonly Workbook workbook;
        private readonly ClosedXML.Excel.IXLWorksheet sheet;

        internal Worksheet(Workbook workbook, ClosedXML.Excel.IXLWorksheet sheet)
        {
            this.workbook = workbook;
            this.sheet = sheet;
        }

        /// <summary>
        /// The rectangle from the first to the last cell holding a value or a format; "$A$1" on
        /// an empty sheet, as Excel gives.
        /// </summary>
        public Range UsedRange
        {
            get
            {
                ClosedXML.Excel.IXLRange used = sheet.RangeUsed();
                if (used == null)
                    return new Range(workbook, sheet, 1, 1, 1, 1);
                return new Range(workbook, sheet, used.FirstRow().RowNumber(), used.FirstColumn().ColumnNumber(), used.LastRow().RowNumber(), used.LastColumn().ColumnNumber());
            }
        }
    }
}
