// Replacement for Microsoft.Office.Interop.Excel.Workbooks (see Application.cs).
namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Opens saved .xlsx files; the workbook opened becomes the application's active workbook.
    /// </summary>
    public class Workbooks
    {
        private readonly Application application;

        internal Workbooks(Application application)
        {
            this.application = application;
        }

        public Workbook Open(string Filename)
        {
            Workbook workbook = new Workbook(application, new ClosedXML.Excel.XLWorkbook(Filename));
            application.ActiveWorkbook = workbook;
            return workbook;
        }
    }
}
