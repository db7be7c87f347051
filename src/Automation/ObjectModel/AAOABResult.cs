using System.Collections.Generic;
using System.Data;

namespace Automation.ObjectModel
{
    /// <summary>
    /// Outcome of an action: its status, the error code when it failed, and what it read.
    /// </summary>
    public class AAOABResult
    {
        private readonly bool status;
        private AAOABErrorCode errorCode;
        private string value;
        private List<string> values;

        /// <summary>
        /// A result that read nothing; a failed one has the Unknown error code.
        /// </summary>
        public AAOABResult(bool status)
        {
            this.status = status;
            this.errorCode = AAOABErrorCode.Unknown;
            this.value = string.Empty;
            this.values = new List<string>();
        }

        public bool GetStatus()
        {
            return status;
        }

        public AAOABErrorCode GetErrorCode()
        {
            return errorCode;
        }

        public string GetValue()
        {
            return value;
        }

        public List<string> GetValues()
        {
            return values;
        }

        /// <summary>
        /// The table read; no result is given one, so none.
        /// </summary>
        public DataTable GetTable()
        {
            return null;
        }

        /// <summary>
        /// The object found; no result is given one, so none.
        /// </summary>
        public AAObject GetAAObject()
        {
            return null;
        }
    }
}
