using System;
using System.Data;
using System.Data.Odbc;

namespace TA.Player
{
    /// <summary>
    /// A database session through ODBC for the variables that take their values from a query.
    /// The database step itself is not available in this player.
    /// </summary>
    public class DataBase : NotAvailableCommand
    {
        private OdbcConnection connection;

        public string ConnectionString;
        public string CommandText;
        public string SessionName;
        public bool IsUseForValueOrDataTableVariable;
        public string ErrorText = string.Empty;
        public DataTable Dt;

        /// <summary>
        /// Opens the connection; ErrorText tells why when it does not open.
        /// </summary>
        public void PlayConnect()
        {
            try
            {
                connection = new OdbcConnection(ConnectionString);
                connection.Open();
                ErrorText = string.Empty;
            }
            catch (Exception ex)
            {
                ErrorText = ex.Message;
            }
        }

        /// <summary>
        /// Runs CommandText and keeps its rows in Dt.
        /// </summary>
        public void ExecuteDbQuery()
        {
            try
            {
                Dt = new DataTable(SessionName);
                using (OdbcDataAdapter adapter = new OdbcDataAdapter(CommandText, connection))
                {
                    adapter.Fill(Dt);
                }
                ErrorText = string.Empty;
            }
            catch (Exception ex)
            {
                ErrorText = ex.Message;
            }
        }

        public void ExecuteDisconnect()
        {
            if (connection != null)
            {
                connection.Close();
            }
        }
    }
}
