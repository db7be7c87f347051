using System.Drawing;

namespace TA.Player.Properties
{
    /// <summary>
    /// Texts of the variable engine and the dialogs, and the dialogs' images. No artwork ships,
    /// so each image is a blank placeholder.
    /// </summary>
    internal static class Resources
    {
        #region Strings
        internal static string Cancel
        {
            get { return "Cancel"; }
        }

        /// <summary>{0}: the file path.</summary>
        internal static string InvalidExcelPath
        {
            get { return "The Excel file {0} was not found."; }
        }

        /// <summary>{0}: the file path.</summary>
        internal static string InvalidCSVFilePath
        {
            get { return "The CSV file {0} was not found."; }
        }

        /// <summary>Title of the column that identifies a row of a CSV data table.</summary>
        internal static string RowsColTitle
        {
            get { return "Rows"; }
        }

        internal static string ErrorWhileGettingVariableValueFromTable
        {
            get { return "Error while getting a variable value from a table."; }
        }

        internal static string ErrorWhileSettingVariableValueInTable
        {
            get { return "Error while setting a variable value in a table."; }
        }
        #endregion

        #region Images
        internal static Bitmap critical1
        {
            get { return Blank(); }
        }

        internal static Bitmap info
        {
            get { return Blank(); }
        }

        internal static Bitmap questionmark
        {
            get { return Blank(); }
        }

        internal static Bitmap tips
        {
            get { return Blank(); }
        }

        /// <summary>A new transparent 32 x 32 image on each call, as a resource image would be.</summary>
        private static Bitmap Blank()
        {
            return new Bitmap(32, 32);
        }
        #endregion
    }
}
