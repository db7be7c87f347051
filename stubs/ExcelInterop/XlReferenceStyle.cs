// Replacement for Microsoft.Office.Interop.Excel.XlReferenceStyle (see Application.cs).
namespace Microsoft.Office.Interop.Excel
{
    public enum XlReferenceStyle
    {
        xlA1 = 1
    }
}
