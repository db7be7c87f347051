/*
 * Plays tasks whose string, list and table variables read from a CSV file, a workbook and SQLite
 * over ODBC, then checks the text the log step wrote, the player's log, the loaded tables, and the
 * task's error and exit code. The constructor builds fresh source files in the per-test folder
 * that TaskFiles provides and points the static player log there; Dispose restores the earlier log
 * path. The Engine collection keeps these tests from running alongside others that change the same
 * static state.
 */
using System;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using Automation.Common;
using Automation.Core.TaskModel;
using ClosedXML.Excel;
using Xunit;

namespace TA.Player.Tests.DataSources
{
    /// <summary>
    /// Variables whose values come from a CSV file, an .xlsx workbook and a database query
    /// (SQLite through unixODBC), resolved while a task plays.
    /// </summary>
    [Collection("Engine")]
    public class DataSourceTests : TaskFiles
    {
        private readonly string logFile, csvFile, xlsxFile, connection;
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the log path in
        /// force before the constructor redirects it.
        /// </summary>
        private readonly string savedLogPath = Log.LogFilePath;

        public DataSourceTests()
        {
            Log.LogFilePath = Path.Combine(folder, "player.log");
            logFile = Path.Combine(folder, "run.log");
            csvFile = Path.Combine(folder, "people.csv");
            // Ann and Oslo make row 1, and Bob with "Rome, Lazio" makes row 2; the quotes keep the
            // comma inside a single cell.
            File.WriteAllText(csvFile, "Name,City\nAnn,Oslo\nBob,\"Rome, Lazio\"\n");
            File.WriteAllText(Path.Combine(folder, "empty.csv"), string.Empty);
            xlsxFile = Path.Combine(folder, "book.xlsx");
            using (XLWorkbook book = new XLWorkbook())
            {
                IXLWorksheet sheet = book.AddWorksheet("Data");
                sheet.Cell("B2").Value = "Name";
                // Only B2 and C4 are set, so the used range is B2:C4, which gives columns B and C
                // and rows 2 to 4.
                sheet.Cell("C4").Value = 12.5;
                book.SaveAs(xlsxFile);
            }
            // The SQLite driver creates people.db on first open; the inserts below give id 1 to
            // Ann and id 2 to Bob.
            connection = "Driver=SQLite3;Database=" + Path.Combine(folder, "people.db");
            using (OdbcConnection db = new OdbcConnection(connection))
            {
                db.Open();
                foreach (string sql in new[] { "CREATE TABLE people (id INTEGER, name TEXT)", "INSERT INTO people VALUES (1, 'Ann')", "INSERT INTO people VALUES (2, 'Bob')" })
                {
                    new OdbcCommand(sql, db).ExecuteNonQuery();
                }
            }
        }

        public override void Dispose()
        {
            Log.LogFilePath = savedLogPath;
            base.Dispose();
        }

        private static string Variable(string name, string type, string valueType, string value, string attributes = "")
        {
            // The value and attributes go into the XML unescaped, so callers pass text without
            // markup characters; the name is wrapped in dollar signs the same way references use
            // it.
            return "<Variable Name=\"$" + name + "$\" Type=\"" + type + "\" ValueType=\"" + valueType + "\" " + attributes + ">" + value + "</Variable>";
        }

        /// <summary>
        /// Plays a task of one log-to-file step writing text, as the task manager does.
        /// </summary>
        private ConcreteTaskExecutor PlayLog(string text, params string[] variables)
        {
            // Joins the variable elements into the task's variable section and gives the task a
            // single step that logs the text to logFile; the returned executor holds the task's
            // error text and variables.
            return Play(WriteTaskWithProperties("task", string.Join("", variables), "<RepeatBrowsers>0</RepeatBrowsers>", LogStep(logFile, text, false)));
        }

        [Fact]
        public void VariablesFromCsvExcelAndADatabaseResolveWhileTheTaskPlays()
        {
            string query = "SELECT name FROM people WHERE id = 2";
            // Trace: City is row 1's City (Oslo); People(2)(City) is row 2 (Rome, Lazio);
            // People(1)(1) is the first cell, with indices counting from 1 (Ann); Who runs the id
            // 2 query (Bob); Ids(2)(2) is row 2, column 2 (Bob); Names and Named give Ann while no
            // loop row is set.
            ConcreteTaskExecutor executor = PlayLog("$City$|$People(2)(City)$|$People(1)(1)$|$Names$|$Who$|$Ids(2)(2)$|$Named$|$Book(3)(B)$",
                Variable("City", "string", "excelcsv", csvFile, "ColumnName=\"City\""),
                Variable("People", "datatable", "csv", csvFile),
                Variable("Names", "list", "exceldatatable", csvFile),
                Variable("Who", "string", "database", query, "ConnectionString=\"" + connection + "\""),
                Variable("Ids", "datatable", "database", "SELECT id, name FROM people ORDER BY id", "ConnectionString=\"" + connection + "\""),
                Variable("Named", "list", "databasedatatable", "SELECT name FROM people ORDER BY id", "ConnectionString=\"" + connection + "\""),
                Variable("Book", "datatable", "datasheet", xlsxFile));

            Assert.Equal(string.Empty, executor.TaskErrorText);
            // The workbook's used range (B2:C4) gives the table's shape; its cells are read through
            // a range whose address format is a hidden string, so they stay empty.
            Assert.Equal("Oslo|Rome, Lazio|Ann|Ann|Bob|Bob|Ann|" + Environment.NewLine, File.ReadAllText(logFile));
            Assert.Contains("142860", File.ReadAllText(Log.LogFilePath));
            System.Data.DataTable book = executor.GlobalVars.Single(v => v.VariableName == "Book").VarDataTable.VariableValue;
            // The columns take the workbook's column letters, and rows 2 to 4 become three table
            // rows.
            Assert.Equal(new[] { "B", "C" }, book.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(3, book.Rows.Count);

            // A list gives the item at the row number of the loop it is read in.
            executor.GlobalSysVars.SetSystemVariable(Constants.RowNoSysVar, "3");
            Assert.Equal("Oslo Ann", executor.FindVariableValue("$Names$ $Named$"));
        }

        [Theory]
        [InlineData("missing", "string", "excelcsv", "missing.csv", "ColumnName=\"City\"", "Could not find file")]
        [InlineData("missing", "datatable", "csv", "missing.csv", "", "The CSV file")]
        [InlineData("empty", "datatable", "csv", "empty.csv", "", "Object reference not set")]
        [InlineData("column", "string", "excelcsv", "people.csv", "ColumnName=\"Town\"", "Column Town is not valid in variable Source.")]
        [InlineData("query", "string", "database", "SELECT town FROM people", "ConnectionString=\"{0}\"", "no such column: town")]
        [InlineData("query", "list", "databasedatatable", "SELECT * FROM nowhere", "ConnectionString=\"{0}\"", "no such table: nowhere")]
        public void ASourceThatCannotBeReadStopsTheTaskWithItsError(string fault, string type, string valueType, string value, string attributes, string error)
        {
            // A table variable is referenced by one cell so that the reference forces a read. Only
            // .csv names are made absolute in the folder, and string.Format puts the connection
            // into any {0} while leaving other attributes unchanged.
            ConcreteTaskExecutor executor = PlayLog(type == "datatable" ? "$Source(1)(1)$" : "$Source$",
                Variable("Source", type, valueType, value.EndsWith(".csv") ? Path.Combine(folder, value) : value, string.Format(attributes, connection)));

            Assert.Contains(error, executor.TaskErrorText);
            // The log step never runs, so its file is never created; fault only labels the
            // assertion when it fails.
            Assert.False(File.Exists(logFile), fault);
            Assert.Equal(1, Program.ExitCode);
        }

        [Fact]
        public void AReferenceToAColumnTheTableLacksIsNotResolved()
        {
            PlayLog("$People(1)(Town)$|$People(1)(City)$", Variable("People", "datatable", "csv", csvFile));

            // The missing column leaves its reference in place as literal text, while the other
            // reference resolves and the step still writes the line.
            Assert.Equal("$People(1)(Town)$|Oslo" + Environment.NewLine, File.ReadAllText(logFile));
        }
    }
}
