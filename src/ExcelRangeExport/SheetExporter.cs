/*
 * Reads a rectangular cell range of an Excel workbook into a DataTable of cell texts, filling the
 * rows from five threads at once. The caller sets RowCount, ColumnCount, StartRow, StartColumn,
 * FirstColumn, LastColumn and TableName before calling ExportWorkbook. ExportWorkbook calls
 * CreateTable to build an empty table with every row already in place and columns named by sheet
 * letters. It then gives each thread one SheetBlock of rows to pass through FillBlock, and waits
 * for all of them. FillBlock writes each cell's displayed text into the shared table, logging
 * failures per cell, and ExportWorkbook returns null if its own setup fails.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Data;
using Automation.Common;
using System.Threading;
using System.Linq;
using System.Reflection;

namespace ExcelRangeExport
{
    internal class SheetExporter
    {
        /// <summary>
        /// Number of row blocks, and so of threads started by ExportWorkbook.
        /// </summary>
        const int BlockCount=5;
        public int RowCount,ColumnCount,StartRow = 1,StartColumn = 1;
        public string FirstColumn = "",LastColumn = "",TableName = "";
        private System.Data.DataTable table;
        void FillBlock(SheetBlocks.SheetBlock block)
        {
            try
            {
                Microsoft.Office.Interop.Excel.Range range = null;

                // The range address comes from a loaded format string, filled in order with
                // FirstColumn, the block's StartRow, LastColumn and EndRow.
                range = block.Workbook.Application.get_Range(string.Format(Payload.Core.PayloadLoader.LoadConfigString(142802), FirstColumn, block.StartRow, LastColumn, block.EndRow), Type.Missing);
                foreach (Microsoft.Office.Interop.Excel.Range cell in range)
                {
                    try
                    {
                        if (cell.Row > 0 && cell.Column > 0)
                        {
                            // The column letters are taken from the cell's absolute A1 address:
                            // "$C$7" splits on '$' into "", "C" and "7", so index 1 gives "C", the
                            // same name GetColumnName gave that column.
                            string sCol = cell.get_Address(Missing.Value, Missing.Value, XlReferenceStyle.xlA1, Missing.Value, Missing.Value).Split('$')[1];
                            // Table rows are zero-based, so sheet row StartRow lands in table row
                            // 0. A DataTable is not safe for writes from several threads, so the
                            // blocks set their values one at a time.
                            lock (table)
                                table.Rows[cell.Row - StartRow][sCol] = cell.Text;
                        }
                    }
                    catch (Exception exp)
                    {
                        Automation.Common.Log.Write(Log.Modules.ExecutionDesigner, Log.LogTypes.Exception, Payload.Core.PayloadLoader.LoadConfigString(142832), string.Empty, exp);
                    }
                }
            }
            catch (Exception exp)
            {
                Automation.Common.Log.Write(Log.Modules.ExecutionDesigner, Log.LogTypes.Exception, Payload.Core.PayloadLoader.LoadConfigString(142860), string.Empty, exp);
            }
        }

        void CreateTable()
        {
            table = new System.Data.DataTable(TableName);

            for (int i = 1; i <= ColumnCount; i++)
            {
                // Columns are named by sheet letter so FillBlock can find them by address;
                // StartColumn 3 with ColumnCount 2 gives columns C and D.
                table.Columns.Add(GetColumnName(StartColumn + i - 1));
            }
            for (int i = 1; i <= RowCount; i++)
            {
                // Every row exists before the threads start, so they only set values and never add
                // rows.
                table.Rows.Add(table.NewRow());
            }
        }
        /// <summary>
        /// Turns a 1-based column number into letters by repeated base-26 steps with no zero digit;
        /// 28 gives modulo 1 ('B'), then dividend 1 gives 'A', so "AB". Zero or a negative number
        /// gives an empty string.
        /// </summary>
        string GetColumnName(int columnNumber)
        {
            int dividend = columnNumber;
            string columnName = String.Empty;
            while (dividend > 0)
            {
                int modulo = (dividend - 1) % 26;
                columnName = Convert.ToChar(65 + modulo).ToString() + columnName;
                dividend = (int)((dividend - modulo) / 26);
            }
            return columnName;
        }
        public System.Data.DataTable ExportWorkbook(Workbook workbook)
        {
            try
            {
                CreateTable();
                // Integer division gives each block len rows and the remainder goes to the last
                // block; RowCount 23 gives len 4, lastblock 3, and with StartRow 1 the blocks
                // start at 1, 5, 9, 13 and 17, the last ending at 23.
                int len = (int)Math.Floor((double)(RowCount / BlockCount));
                Thread[] threads = new Thread[BlockCount];
                int lastblock = RowCount - (len * BlockCount);

                for (int i = 0; i < BlockCount; i++)
                {
                    SheetBlocks.SheetBlock processBlock = new SheetBlocks.SheetBlock();
                    processBlock.Workbook = workbook;
                    processBlock.StartRow = Convert.ToInt32(len * i) + StartRow;
                    processBlock.EndRow = processBlock.StartRow + len - 1;
                    if (i.Equals(BlockCount - 1) && lastblock > 0) processBlock.EndRow += lastblock;
                    // processBlock is declared inside the loop, so each lambda captures its own
                    // block rather than a shared one.
                    threads[i] = new Thread(() => FillBlock(processBlock));
                    threads[i].Start();
                }
                
                // All threads are joined before the table is returned, so the caller gets it only
                // after every block has been written.
                for (int i = 0; i < BlockCount; i++) threads[i].Join();
                return table;
            }
            catch (Exception exp)
            {
                Automation.Common.Log.Write(Log.Modules.ExecutionDesigner, Log.LogTypes.Exception, Payload.Core.PayloadLoader.LoadConfigString(142888), string.Empty, exp);
                return null;
            }
        }
    }
}
