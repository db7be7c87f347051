/*
 * Holds one inclusive row span, StartRow to EndRow, and the workbook for one export thread.
 */
using Microsoft.Office.Interop.Excel;

namespace SheetBlocks
{
    internal class SheetBlock
    {
        public int StartRow,EndRow;
        public Workbook Workbook;
        public SheetBlock() { }
        public SheetBlock(int startRow, int endRow)
        {
            StartRow = startRow;
            EndRow = endRow;
        }
    }
}
