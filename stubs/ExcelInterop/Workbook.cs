// Replacement for Microsoft.Office.Interop.Excel.Workbook (see Application.cs).
using System.Linq;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// A workbook read from its saved file.
    /// </summary>
    public class Workbook
    {
        internal readonly ClosedXML.Excel.XLWorkbook Book;

        internal Workbook(Application application, ClosedXML.Excel.XLWorkbook book)
        {
            Application = application;
            Book = book;
        }

        public Application Application { get; private set; }

        /// <summary>
        /// The sheet shown when the file was saved (a Worksheet), the first sheet when none is
        /// marked.
        /// </summary>
        public object ActiveSheet
        {
            get { return new Worksheet(this, Book.Worksheets.FirstOrDefault(s => s.TabActive) ?? Book.Worksheet(1)); }
        }
    }
}
