using TA.Player;

namespace TaskReporting
{
    /// <summary>
    /// Puts the text a capture step read into the task's variables. The task result step itself
    /// is not available in this player.
    /// </summary>
    public class TaskResultReporter : NotAvailableCommand
    {
        private string capturedText;
        private string titleVariable;
        private string textVariable;
        private string titleColumn;
        private string textColumn;
        private bool trimResult;
        private string outputVariable;
        private string url;
        private string userName;
        private string password;
        private bool notation;
        private string domain;
        private string xSize;
        private string variableName;

        public void SetCapturedText(string text) { capturedText = text; }
        public void SetTitleVariable(string name) { titleVariable = name; }
        public void SetTextVariable(string name) { textVariable = name; }
        public void SetTitleColumn(string name) { titleColumn = name; }
        public void SetTextColumn(string name) { textColumn = name; }
        public void SetTrimResult(bool trim) { trimResult = trim; }
        public void SetOutputVariable(string name) { outputVariable = name; }
        public void SetUrl(string text) { url = text; }
        public void SetUserName(string name) { userName = name; }
        public void SetPassword(string text) { password = text; }
        public void SetNotation(bool append) { notation = append; }
        public void SetDomain(string text) { domain = text; }
        public void SetXSize(string text) { xSize = text; }
        public void SetVariableName(string name) { variableName = name; }

        /// <summary>
        /// Sets the text and output variables to the captured text, trimmed when asked.
        /// </summary>
        public void Report()
        {
            string value = trimResult ? capturedText.Trim() : capturedText;
            if (!string.IsNullOrEmpty(textVariable))
            {
                CmdTask.SetVariableValue(textVariable, value);
            }
            if (!string.IsNullOrEmpty(outputVariable))
            {
                CmdTask.SetVariableValue(outputVariable, value);
            }
        }

        /// <summary>
        /// Sets the variable to the recognized text, or adds the text to its value when asked.
        /// Gives an error text, or "".
        /// </summary>
        public string Execute()
        {
            string value = notation ? CmdTask.FindVariableValue(variableName) + url : url;
            CmdTask.SetVariableValue(variableName, value);
            return string.Empty;
        }
    }
}
