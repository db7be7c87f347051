// Replacement for Microsoft.Office.Interop.Excel.Workbook (see Application.cs).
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
    }
}
