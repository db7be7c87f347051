/*
 * Checks the Excel export against an .xlsx written with ClosedXML and read back through the
 * Microsoft.Office.Interop.Excel API the program uses. The constructor writes the workbook to a
 * unique temp path and points Log.LogFilePath at a temp file; Dispose restores the earlier log
 * path and deletes both files, so each test gets its own fresh files and log.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Automation.Common;
using ClosedXML.Excel;
using ExcelRangeExport;
using Microsoft.Office.Interop.Excel;
using Xunit;

namespace TA.Player.Tests.Excel
{
    public class SheetExporterTests : IDisposable
    {
        private readonly string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
        private readonly string logPath = Path.GetTempFileName();
        private readonly string savedLogPath = Log.LogFilePath;

        public SheetExporterTests()
        {
            using (XLWorkbook book = new XLWorkbook())
            {
                IXLWorksheet sheet = book.AddWorksheet("Data");
                // B2 holds a formatted number, C2 a formatted date, B3 text and C3 a formula, so
                // displayed text can be compared with stored values.
                sheet.Cell("B2").Value = 1234.5;
                sheet.Cell("B2").Style.NumberFormat.Format = "#,##0.00";
                sheet.Cell("C2").Value = new DateTime(2024, 3, 5);
                sheet.Cell("C2").Style.NumberFormat.Format = "yyyy-mm-dd";
                sheet.Cell("B3").Value = "text";
                sheet.Cell("C3").FormulaA1 = "B2*2";
                book.SaveAs(path);
            }
            Log.LogFilePath = logPath;
        }

        public void Dispose()
        {
            Log.LogFilePath = savedLogPath;
            File.Delete(path);
            File.Delete(logPath);
        }

        [Fact]
        public void ExportGivesLetteredColumnsAndRowsAndLogsEachBlockWhoseAddressIsHidden()
        {
            // Columns 26 to 28 are Z, AA and AB, so the column names cross from one letter to two;
            // seven rows are read from row 2.
            SheetExporter exporter = new SheetExporter { RowCount = 7, ColumnCount = 3, StartRow = 2, StartColumn = 26, FirstColumn = "Z", LastColumn = "AB", TableName = "Data" };

            System.Data.DataTable table = exporter.ExportWorkbook(new Application().Workbooks.Open(path));

            Assert.Equal("Data", table.TableName);
            Assert.Equal(new[] { "Z", "AA", "AB" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(7, table.Rows.Count);
            // The range address format is a hidden string, so every block's range is refused:
            // each of the five blocks is logged and its cells stay empty.
            Assert.All(table.Rows.Cast<DataRow>().SelectMany(r => r.ItemArray), v => Assert.Equal(DBNull.Value, v));
            // Counting the log lines that carry this number confirms five refusals, one per block.
            Assert.Equal(5, File.ReadAllLines(logPath).Count(l => l.Contains("142860")));
        }

        [Fact]
        public void RangeCellsGiveColumnLettersRowsAndDisplayedText()
        {
            Workbook workbook = new Application().Workbooks.Open(path);
            List<string> cells = new List<string>();

            // Splitting the absolute A1 address, such as $B$2, on '$' leaves the column letter at
            // index 1; Text is the displayed form, so 1234.5 shows as 1,234.50, the formula B2*2
            // as 2469 and empty D cells as "".
            foreach (Range cell in workbook.Application.get_Range("B2:D3", Type.Missing))
                cells.Add(cell.get_Address(Type.Missing, Type.Missing, XlReferenceStyle.xlA1, Type.Missing, Type.Missing).Split('$')[1] + cell.Row + "=" + cell.Text);

            Assert.Equal(new[] { "B2=1,234.50", "C2=2024-03-05", "D2=", "B3=text", "C3=2469", "D3=" }, cells);
            // A reference that is not in A1 form makes get_Range throw.
            Assert.ThrowsAny<Exception>(() => workbook.Application.get_Range("142802", Type.Missing));
        }
    }
}
