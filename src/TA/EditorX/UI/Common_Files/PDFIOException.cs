/*
 * Defines an IOException subtype that only passes its message to the base exception.
 */
using System.IO;
using System.Windows.Forms;
using Automation;
using System.Web;

namespace TA.EditorX.UI.Common_Files
{
    public class PDFIOException : IOException
    {
        public PDFIOException(string errorMessage)
            : base(errorMessage)
        {
        }
    }
}
