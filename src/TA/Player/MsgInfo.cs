/*
 * Bundles event data into an EventArgs object so it can be passed to event handlers. Four
 * constructors each fill a different group of readonly fields: a plain message, a variable name
 * and value, or an extracted data table with optional extraction details. Fields a constructor
 * does not set keep their default of null or false.
 */
using System;
using mshtml;
using System.Data;
using TA.EditorX.UI.WebAutomation;
using TA.EditorX.UI.WebAutomation.CommonFiles;

namespace TA.Player
{
    public class MsgInfo : EventArgs
    {
        /// <summary>MsgInfo constructor</summary>
        /// <param name="mEventType">Set EventType</param>
        /// <param name="mMsg"> Set Message</param>
        public MsgInfo(string mEventType, string mMsg)
        {
            // Only Message and EventType are set here, so the variable and table fields stay null.
            Message = mMsg;
            EventType = mEventType;
        }

        /// <summary>MsgInfo constructor</summary>
        /// <param name="mEventType">Set EventType</param>
        /// <param name="mVariableName">VariableName</param>
        /// <param name="mVariableValue">VariableValue</param>
        public MsgInfo(string mEventType, string mVariableName, string mVariableValue)
        {
            // Message stays null for a name/value event.
            EventType = mEventType;
            VariableName = mVariableName;
            VariableValue = mVariableValue;
        }

        /// <summary>MsgInfo constructor</summary>
        /// <param name="mEventType">Set EventType</param>
        /// <param name="sessionName">VariableName</param>
        /// <param name="extractedDataTable">Extracted Data of type Variable Value</param>
        public MsgInfo(string mEventType, string sessionName, DataTable extractedDataTable)
        {
            // The session name is stored in VariableName, not in the SessionName field.
            EventType = mEventType;
            VariableName = sessionName;
            ExtractedDataTable = extractedDataTable;
        }

        /// <summary>MsgInfo constructor</summary>
        /// <param name="mEventType">Set EventType</param>
        /// <param name="sessionName">VariableName</param>
        /// <param name="extractedDataTable">Extracted Data of type Variable Value</param>
        public MsgInfo(string mEventType, string sessionName, DataTable extractedDataTable, bool isFirstTimeExtractMultipleData, AAHtmlControl mHtmCnt)
        {
            // Only this constructor sets IsExtractingDataFirstTime and MhtmCnt, so they are false
            // and null after any other constructor.
            EventType = mEventType;
            VariableName = sessionName;
            ExtractedDataTable = extractedDataTable;
            IsExtractingDataFirstTime = isFirstTimeExtractMultipleData;
            MhtmCnt = mHtmCnt;
        }

        #region Public Variables
        /// <summary>
        /// Readonly fields can be assigned only in the constructors, but the objects they
        /// reference, such as the DataTable, can still be changed.
        /// </summary>
        public readonly string Message;
        public readonly string EventType;
        public readonly IHTMLElementCollection HTMLElementCollection;
        public readonly String VariableName;
        public readonly String VariableValue;
        public readonly string SessionName;
        public readonly DataTable ExtractedDataTable;
        public readonly bool IsExtractingDataFirstTime;
        public readonly AAHtmlControl MhtmCnt;
        #endregion
    }
}
