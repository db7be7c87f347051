/*
 * Shows a message in an OK-only box with an asterisk icon, titled with the product title.
 */
using System.Windows.Forms;

namespace TA.Player
{
    public class ThrowError
    {
        ErrorHandlingStart mainForm;
       
        #region "CREATE ERROR INTERFACE"

        public void ShowMessage(string message)
        {
           
            // DefaultDesktopOnly puts the box on the active desktop.
            MessageBox.Show(message, CommonMethods.ProductTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            
        }
        #endregion

    }
}
