/*
 * Gathers the fixed strings the player matches against task files, variable references and
 * settings: step groups, task-control and parameter names, variable kinds and sources, system
 * variable names, and pieces of error messages. Every member is a compile-time constant, so code
 * that uses one carries the value itself, and a changed value reaches other assemblies only when
 * they are rebuilt.
 */
namespace TA.Player
{
    /// <summary>
    /// Names the player reads from task files and settings, and the variable syntax. Step groups
    /// (SE_*), task-control names (CN_*) and parameter names (P_*) are the lower-case rest of
    /// their own names, the variable names the lower-case name without its kind; they are
    /// lower-case because the callers compare them with lower-cased text.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Values of the ShowError setting that decides whether the error dialog is offered.
        /// </summary>
        public enum AcceptErrorAutomationFileDialogBoxSuggestedValue
        {
            /// <summary>
            /// Yes is the first member and so has the value 0, which is also the enum's default
            /// value; No is 1.
            /// </summary>
            Yes,
            No
        }

        #region Step groups, task-control and parameter names
        // The SMART step's group is the one SMARTRecorderCommand reads ("SMARTActions").
        public const string SE_AutomationStep = "smartactions";
        /// <summary>
        /// Group names must be compared whole, because some differ only by a suffix, such as
        /// imagerecognitionstep and imagerecognitionsteps or commandstep and commandstep2, and a
        /// prefix or substring test would mix them up.
        /// </summary>
        public const string SE_CaptureText = "capturetext";
        public const string SE_ClickOnObjectSteps = "clickonobjectsteps";
        public const string SE_CommandStep = "commandstep";
        /// <summary>
        /// Each numbered command group keeps its digit in the value, so commandstep2 through
        /// commandstep6 are five separate names next to commandstep.
        /// </summary>
        public const string SE_CommandStep2 = "commandstep2";
        public const string SE_CommandStep3 = "commandstep3";
        public const string SE_CommandStep4 = "commandstep4";
        public const string SE_CommandStep5 = "commandstep5";
        public const string SE_CommandStep6 = "commandstep6";
        public const string SE_ConditionCheckExcelStep = "conditioncheckexcelstep";
        public const string SE_ConditionCheckImageRecognitionStep = "conditioncheckimagerecognitionstep";
        public const string SE_ConditionCheckStep = "conditioncheckstep";
        public const string SE_ConditionCheckXMLStep = "conditioncheckxmlstep";
        public const string SE_CsvDataTable = "csvdatatable";
        public const string SE_DataBaseSteps = "databasesteps";
        public const string SE_DatabaseQuery = "databasequery";
        public const string SE_Drag = "drag";
        public const string SE_ElseCommand = "elsecommand";
        public const string SE_ElseIfCommand = "elseifcommand";
        /// <summary>
        /// The else-if groups are distinct values that match the five if groups below one for one:
        /// plain, condition, Excel, image recognition and XML.
        /// </summary>
        public const string SE_ElseIfConditionCommand = "elseifconditioncommand";
        public const string SE_ElseIfExcelCommand = "elseifexcelcommand";
        public const string SE_ElseIfImageRecognitionCommand = "elseifimagerecognitioncommand";
        public const string SE_ElseIfXMLCommand = "elseifxmlcommand";
        public const string SE_EndIfCommand = "endifcommand";
        public const string SE_ErrorHandlingEnd = "errorhandlingend";
        public const string SE_ErrorHandlingStart = "errorhandlingstart";
        public const string SE_ExcelCommand = "excelcommand";
        public const string SE_ExcelCsvStep = "excelcsvstep";
        public const string SE_ExcelStep = "excelstep";
        public const string SE_ExitTask = "exittask";
        public const string SE_FileOperation = "fileoperation";
        public const string SE_FileSystem = "filesystem";
        public const string SE_FlowControl = "flowcontrol";
        public const string SE_HttpRequest = "httprequest";
        public const string SE_IfCommand = "ifcommand";
        public const string SE_IfConditionCommand = "ifconditioncommand";
        public const string SE_IfExcelCommand = "ifexcelcommand";
        public const string SE_IfImageRecognitionCommand = "ifimagerecognitioncommand";
        public const string SE_IfXMLCommand = "ifxmlcommand";
        public const string SE_ImageRecognitionStep = "imagerecognitionstep";
        public const string SE_ImageRecognitionSteps = "imagerecognitionsteps";
        public const string SE_KeyStrokeEvent = "keystrokeevent";
        public const string SE_LogMessage = "logmessage";
        public const string SE_Mail = "mail";
        public const string SE_MessageDialog = "messagedialog";
        public const string SE_MouseEvent = "mouseevent";
        public const string SE_NoOp = "noop";
        public const string SE_Ocr = "ocr";
        public const string SE_PdfPage = "pdfpage";
        public const string SE_PoolItem = "poolitem";
        public const string SE_ProcessOrTaskStep = "processortaskstep";
        public const string SE_ProcessOutput = "processoutput";
        public const string SE_ResetState = "resetstate";
        public const string SE_Sap = "sap";
        public const string SE_Scroll = "scroll";
        public const string SE_SeleniumStep = "seleniumstep";
        public const string SE_SnmpCommand = "snmpcommand";
        public const string SE_SwitchCase = "switchcase";
        public const string SE_SystemInfo = "systeminfo";
        public const string SE_TaskControl = "taskcontrol";
        public const string SE_TaskResult = "taskresult";
        public const string SE_TerminalEmulatorSteps = "terminalemulatorsteps";
        public const string SE_Timer = "timer";
        public const string SE_Variable = "variable";
        public const string SE_WS = "ws";
        public const string SE_WebPlayerStep = "webplayerstep";
        public const string SE_Window = "window";
        public const string SE_WorkItem = "workitem";
        public const string SE_XMLConditionCheckStep = "xmlconditioncheckstep";
        public const string SE_XMLStep = "xmlstep";
        public const string SE_XmlCommand = "xmlcommand";
        /// <summary>
        /// The value string is the same text as StringVarTypeValue, so a lookup that mixes step
        /// groups and variable kinds cannot tell the two apart by value alone.
        /// </summary>
        public const string SE_string = "string";

        /// <summary>
        /// Task-control names are compared like the step groups, as whole lower-case words.
        /// </summary>
        public const string CN_Pause = "pause";
        public const string CN_PlayTask = "playtask";
        public const string CN_Resume = "resume";

        public const string P_DataBaseObjectName = "databaseobjectname";
        public const string P_ExcelObjectName = "excelobjectname";
        public const string P_TerminalObjectName = "terminalobjectname";
        public const string P_XmlObjectName = "xmlobjectname";
        #endregion

        #region Variables
        /// <summary>A variable reference is written $name$.</summary>
        public const string StartVariableChar = "$";
        /// <summary>A data table reference carries (row)(column) after its name: $name(1)(2)$.</summary>
        public const string OpenBraceChar = "(";
        /// <summary>
        /// Together with OpenBraceChar this brackets each index of a table reference, so
        /// $data(1)(2)$ holds two bracketed parts: the row and then the column.
        /// </summary>
        public const string CloseBraceChar = ")";
        public const string EndVariableChar = ")";
        /// <summary>
        /// These are the two characters that close a table reference: $data(1)(2)$ ends with )$,
        /// which is the last index bracket followed by the variable's end sign.
        /// </summary>
        public const string EndArrayVariableChar = ")$";

        /// <summary>
        /// The variable kinds are plain text, a list, a random value or a table, each written in
        /// lower case.
        /// </summary>
        public const string StringVarTypeValue = "string";
        public const string ListVarTypeValue = "list";
        public const string RandomVarTypeValue = "random";
        public const string DataTableVarTypeValue = "datatable";

        /// <summary>
        /// These are the sources a variable's values can come from, written in lower case like the
        /// kinds above.
        /// </summary>
        public const string TextValue = "text";
        public const string ExcelCSVValue = "excelcsv";
        public const string DatabaseValue = "database";
        public const string CSVValue = "csv";
        public const string DataSheetValue = "datasheet";
        public const string CustomValue = "custom";
        public const string NumericValue = "numeric";
        public const string ExcelDataTable = "exceldatatable";
        public const string DatabaseDataTable = "databasedatatable";

        public const string CountryProperty = "country";
        public const string ColumnProperty = "column";

        /// <summary>
        /// System and return variable names are the name part of a reference, so rowno is written
        /// $rowno$.
        /// </summary>
        public const string RowNoSysVar = "rowno";
        public const string ReturnValueVar = "returnvalue";
        public const string SysVarCurrentBrowserRow = "currentbrowserrow";
        public const string SysVarCurrentBrowserText = "currentbrowsertext";
        #endregion

        #region Settings and messages
        /// <summary>
        /// Unlike the names above, this section name keeps its mixed case.
        /// </summary>
        public const string PlayerSettingsSection = "PlayerSettings";

        /// <summary>A window error reads: Window "title" was not found.</summary>
        public const string ERR_WIN_NOT_FOUND = "Window \"";
        /// <summary>
        /// This ends the message that ERR_WIN_NOT_FOUND opens. The native-window variant below is a
        /// longer ending that keeps the same opening, so only the closing part changes.
        /// </summary>
        public const string ERR_WINDOW_NOT_FOUND = "\" was not found.";
        /// <summary>The same error for a native (non-browser) window.</summary>
        public const string ERR_WINDOW_NOT_FOUND_PBS = "\" was not found. Check that the application is open.";
        #endregion
    }
}
