using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using Automation.ObjectAccessibility;
using Automation.ObjectModel;
using Automation.Core.CoreModel;
using Automation.Core.TaskModel.CommandModel;
using System.Linq;

namespace TA.SMARTRecording
{

    /// <summary>
    /// SMART Recorder Base Class
    /// </summary>
    public abstract class SMARTRecorderBase
    {
        private const string ObjectPropertiesName = "ObjectProperties";

        public const string SMARTRecCommandName = "SMARTWndCtrl";

        #region Extended Event

        /// <summary>
        /// C# delegate to be consumed to update UI
        /// </summary>
        public delegate void UpdateUIDelegate();

        /// <summary>
        /// Signal a event to View pane to update UI when a new object node is captured
        /// </summary>
        public event UpdateUIDelegate OnUpdateUI;

        /// <summary>
        /// In chkAttributes_CheckedChanged() event, change check box status - checked/uncheck 
        /// </summary>
        public enum CheckBoxStatus : int
        {
            Check = 1,
            UnCheck = 2,
            Toggle = 3
        }

        /// <summary>
        /// SMART Recorder Command Source Type
        /// </summary>
        public enum CommandSourceType : int
        {
            Window = 1,
            LocalAvatar = 2,
            GlobalAvatar = 3,
            None = 4
        }

        /// <summary>
        /// In tableLayoutPanel, columns in DataGridView control
        /// </summary>
        public enum TableColumn : int
        {
            CheckedStatus = 0,
            Property = 1,
            Value = 2,
            PropType = 3,
            CheckpointStatus = 4
        }

        /// <summary>
        /// possible command parameter name
        /// </summary>
        protected enum ParameterName : int
        {
            ClkType = 0,
            CmdOpt = 1,
            AvtId = 2,
            ObjId = 3,
            PlayMode = 4,
            WindowTitle = 5,
            WndInd = 6,
            Wait = 7,
            ObjInfo = 8,
            ObjInfoOrg = 9,
            ImgThumb = 10,
            ObjName = 11,
            ObjType = 12,
            ImgInd = 13,
            Opt = 14,
            Text = 15,
            SelectCheckBoxStatus = 16,
            SelChkBoxStat = 17,
            AssignVar = 18,
            Index = 19,
            CSVPath = 20,
            Row = 21,
            Column = 22,
            FindText = 23,
            Name = 24,
            Value = 25,
            AppendText = 26,
            PropName = 27,
            PropVal = 28,
            FromDate = 29,
            ToDate = 30,
            Delay = 31,
            WindowTitleID = 32,
            BrowserUsed = 33
        }

        /// <summary>
        /// possible Command Group in SMART Recorder Command tool
        /// </summary>
        public enum SMARTRecorderCommandGroup : int
        {
            If = 0,
            ElseIf = 1,
            Loop = 2,
            CheckPoint = 3,
            SMARTRecorder = 4,
            None = 5
        }

        /// <summary>
        /// In tableLayoutPanel, row names in DataGridView control
        /// </summary>
        public enum TableDefaultRow : int
        {
            Class = 0,
            Parent = 1,
            Window = 2,
            Type = 3,
            Value = 4,
            Name = 5,
            Action = 6,
            Left = 7,
            Top = 8,
            Width = 9,
            Height = 10,
            Index = 11,
            Description = 12
        }

        /// <summary>
        /// Which type of property. (attribute/property)
        /// </summary>
        private enum TypeOfProperty : int
        {
            Attribute = 0,
            Property = 1
        }

        /// <summary>
        /// possible Play Mode in player
        /// </summary>
        public enum PlayMode : int
        {
            Object = 1,
            Coordinate = 2,
            Image = 3,
            None = 4
        }

        #endregion 

        #region Variables Declaration

        // Delaration for every public properties

        /// <summary>
        ///  Property get/set the command to be configured in View panel
        /// </summary>
        private Automation.Core.TaskModel.CommandModel.ICommand mMyCommand;

        /// <summary>
        /// Property get/set the ObjectInfo object in View panel
        /// </summary>
        private Automation.ObjectAccessibility.AAObjectNode mAAObjNode;

        /// <summary>
        /// Property get/set DataGridView control columns in TableLayoutPanel
        /// </summary>
        private TableColumn mTableCol;

        /// <summary>
        /// Map Command Group to command type in xml configuration 
        /// </summary>
        private Dictionary<string, string> mGroupType;

        /// <summary>
        /// Read/Write current SMART Recorder Accessibiliy Group
        /// </summary>
        private SMARTRecorderCommandGroup mSMARTRecGroup;

        /// <summary>
        /// Indicate to which accessibility tool this command belong to
        /// </summary>
        private CommandSourceType mCommandSource;

        /// <summary>
        /// Read/Write Avatar ID
        /// </summary>
        private string mAvatarId;

        /// <summary>
        /// Read/Write Object ID
        /// </summary>
        private string mObjectId;

        /// <summary>
        /// Property get/set the Play Mode
        /// </summary>
        private PlayMode mPlayModeType;

        /// <summary>
        /// Property get/set Read/Write Browser
        /// </summary>
        private string mBrowserUsed;

        /// <summary>
        /// Property get/set the Read/Write String command parameter
        /// </summary>
        private string mWindowTitle;

        /// <summary>
        /// Property get/set the Read/Write String command parameter
        /// </summary>
        private string mWndInd;

        /// <summary>
        /// Property get/set the Read/Write String command parameter
        /// </summary>
        private string mWait;

        /// <summary>
        /// Property get/set the AAObject set in AAObjectNode class
        /// </summary>
        private AASMARTObjects mAASmartObject;

        /// <summary>
        /// Property get/set the AAObject set in AAObjectNode class
        /// </summary>
        private AASMARTObjects mAASmartObjectOrg;

        /// <summary>
        /// Bitmap of Object captured
        /// </summary>
        public Bitmap ImgObject;

        /// <summary>
        /// property to get/set the data table
        /// </summary>
        private DataTable mPropertyInfoTable; // DataTable to stores Properties and Attributes

        /// <summary>
        /// Property to get/set read/write Bitmap Image of the object captured
        /// </summary>
        private Bitmap mImageFile;

        /// <summary>
        /// Property to get/set read/write Bitmap indicator Image of a highlighted control
        /// </summary>
        private Bitmap mImageIndicator;

        /// <summary>
        /// Property to get/set read/write any misceleneous wait option parameter
        /// </summary>
        private object mOption;

        /// <summary>
        /// Property get/ set read/write Object name
        /// </summary>
        private string mObjectName;

        /// <summary>
        /// Property get/set read/write Object type
        /// </summary>
        private string mObjectType;

        /// <summary>
        /// Property get/set read/write Text value
        /// </summary>
        private string mTextValue;

        /// <summary>
        /// Property get/set read/write Delay parameter
        /// </summary>
        private string mDelay;

        /// <summary>
        /// Property get/set read/write Checkbox Status
        /// </summary>
        private CheckBoxStatus mStatusToSet;        

        /// <summary>
        /// Property get/set read/write Assign to variable Parameter
        /// </summary>
        private string mAssignToVariable;

        /// <summary>
        /// Property get/set read/write Index Parameter
        /// </summary>
        private string mIndex;

        /// <summary>
        /// Property get/set read/write CSV path parameter
        /// </summary>
        private string mCsvPath;

        /// <summary>
        /// Property get/set read/write Row number parameter
        /// </summary>
        private string mRow;

        /// <summary>
        /// Property get/set read/write Column number parameter
        /// </summary>
        private string mColumn;

        /// <summary>
        /// Property get/set read/write Text to find parameter
        /// </summary>
        private string mFindText;

        /// <summary>
        /// Property get/set read/write Text in Name column to be matched with the cell value
        /// </summary>
        private string mNameText;

        /// <summary>
        /// Property get/set read/write Text in Value column to be matched with the cell value
        /// </summary>
        private string mValue;

        /// <summary>
        /// Property get/set read/write Property Name to get property value/ Set the property value
        /// to the property name
        /// </summary>
        private string mPropertyName;

        /// <summary>
        /// Property get/set read/write Property value to the property name
        /// </summary>
        private string mPropertyValue;

        /// <summary>
        /// Property get/set read/write the from date
        /// </summary>
        private string mFromDate;

        /// <summary>
        /// Property get/set read/write the to date
        /// </summary>
        private string mToDate;

        /// <summary>
        /// Property get/set read/write the Window Title Unique Identifier
        /// </summary>
		private string mWindowTitleID;

        #endregion 

        #region Properties
        
        /// <summary>
        /// Property get/set the command to be configured in View panel
        /// </summary>
        public Automation.Core.TaskModel.CommandModel.ICommand MyCommand
        {
            get { return mMyCommand; }
            set { mMyCommand = value; }
        }

        /// <summary>
        /// Property get/set the ObjectInfo object in View panel
        /// </summary>
        public Automation.ObjectAccessibility.AAObjectNode AAObjNode
        {
            get
            {
                return mAAObjNode;
            }
            set
            {
                // The new AAObjectNode created on the next line is overwritten at once by value.
                // What matters is that UpdateRecorderProperties runs before OnUpdateUI, so the
                // view redraws from already-filled properties. OnUpdateUI is invoked without a
                // null check, so it throws if no handler is attached.
                if (value != null)
                {
                    mAAObjNode = new Automation.ObjectAccessibility.AAObjectNode();
                    mAAObjNode = value;
                    UpdateRecorderProperties();
                    OnUpdateUI();
                    return;
                }

                // Clearing the node also resets both smart objects to empty ones, so the
                // pass-through properties such as SelectedAction and MouseX stay usable instead of
                // dereferencing null.
                mAAObjNode = value;
                mAASmartObject = new AASMARTObjects();
                mAASmartObjectOrg = new AASMARTObjects();
            }
        }

        /// <summary>
        /// Property get/set DataGridView control columns in TableLayoutPanel
        /// </summary>
        public TableColumn TableColumns
        {
            get { return mTableCol; }
            set { mTableCol = value; }
        }

        /// <summary>
        /// Read/Write current SMART Recorder Accessibiliy Group
        /// </summary>
        public SMARTRecorderCommandGroup SMARTRecGroup
        {
            get { return mSMARTRecGroup; }
            set { mSMARTRecGroup = value; }
        }

        /// <summary>
        /// Read/Write current SMART Recorder Command Source
        /// </summary>
        public CommandSourceType CommandSource
        {
            get { return mCommandSource; }
            set { mCommandSource = value; }
        }

        /// <summary>
        /// Read/Write Avatar ID
        /// </summary>
        public string AvatarId
        {
            get { return mAvatarId; }
            set { mAvatarId = value; }
        }

        /// <summary>
        /// Read/Write Object ID
        /// </summary>
        public string ObjectId
        {
            get { return mObjectId; }
            set { mObjectId = value; }
        }

        /// <summary>
        /// Property get/set the Play Mode
        /// </summary>
        public PlayMode PlayModeType
        {
            get { return mPlayModeType; }
            set { mPlayModeType = value; }
        }

        /// <summary>
        /// Read/Write Browser Used
        /// </summary>
        public string BrowserUsed
        {
            get { return mBrowserUsed; }
            set { mBrowserUsed = value; }
        }

        /// <summary>
        /// Read/Write Window Title string
        /// </summary>
        public string WindowTitle
        {
            get { return mWindowTitle; }
            set { mWindowTitle = value; }
        }

        /// <summary>
        /// Read/Write Window Index number
        /// </summary>
        public string WndInd
        {
            get { return mWndInd; }
            set { mWndInd = value; }
        }

        /// <summary>
        /// Read/Write Wait number
        /// </summary>
        public string Wait
        {
            get { return mWait; }
            set { mWait = value; }
        }

        /// <summary>
        /// Property get/set the AAObject set in AAObjectNode class
        /// </summary>
        public AASMARTObjects AASmartObject
        {
            get { return mAASmartObject; }
            set { mAASmartObject = value; }
        }

        /// <summary>
        /// Property get/set the AAObject set in AAObjectNode class
        /// </summary>
        public AASMARTObjects AASmartObjectOrg
        {
            get { return mAASmartObjectOrg; }
            set { mAASmartObjectOrg = value; }
        }

        /// <summary>
        /// Operation Name
        /// </summary>
        public Automation.ObjectModel.AAOABObjectAction SelectedAction
        {
            // These pass-through properties read and write mAASmartObject directly, so they throw
            // while it is null. The AAObjNode setter and UpdateRecorderProperties always leave it
            // non-null.
            get { return mAASmartObject.SelectedAction; }
            set { mAASmartObject.SelectedAction = value; }
        }

        /// <summary>
        /// Coordinate X
        /// </summary>
        public string MouseX
        {
            get { return mAASmartObject.MouseX; }
            set { mAASmartObject.MouseX = value; }
        }

        /// <summary>
        /// Coordinate Y
        /// </summary>
        public string MouseY
        {
            get { return mAASmartObject.MouseY; }
            set { mAASmartObject.MouseY = value; }
        }

        /// <summary>
        /// Read/Write Update ID
        /// </summary>
        public string UpdateId
        {
            get { return mAASmartObject.AvatarUID; }
            set { mAASmartObject.AvatarUID = value; }
        }

        /// <summary>
        /// Image Folder compare percentage
        /// </summary>
        public string Percentage
        {
            get { return mAASmartObject.Percentage; }
            set 
            {
                // Null or empty falls back to BehaviorScriptTemplate.DefaultPercentageMatching, so
                // a stored percentage is never blank.
                if (string.IsNullOrEmpty(value))
                {
                    mAASmartObject.Percentage = BehaviorScriptTemplate.DefaultPercentageMatching;
                }
                else
                {
                    mAASmartObject.Percentage = value;
                }
            }
        }

        /// <summary>
        /// Read/Write DataTable for properties and attributes. Used to display in GUI grid
        /// </summary>
        public System.Data.DataTable PropertyInfoTable
        {
            get { return mPropertyInfoTable; }
            set { mPropertyInfoTable = value; }
        }

        /// <summary>
        /// Accessibility Technology
        /// </summary>
        public Automation.ObjectModel.AAOABTechnologyType Technology
        {
            get { return mAASmartObject.Technology; }
            set { mAASmartObject.Technology = value; }
        }

        /// <summary>
        /// Read/Write Rectangle.Left
        /// </summary>
        public int RectLeft
        {
            get { return mAASmartObject.RectLeft; }
            set { mAASmartObject.RectLeft = value; }
        }

        /// <summary>
        /// Read/Write Rectangle.Top
        /// </summary>
        public int RectTop
        {
            get { return mAASmartObject.RectTop; }
            set { mAASmartObject.RectTop = value; }
        }

        /// <summary>
        /// Read/Write Rectangle.Height
        /// </summary>
        public int RectHeight
        {
            get { return mAASmartObject.RectHeight; }
            set { mAASmartObject.RectHeight = value; }
        }

        /// <summary>
        /// Read/Write Rectangle.Width
        /// </summary>
        public int RectWidth
        {
            get { return mAASmartObject.RectWidth; }
            set { mAASmartObject.RectWidth = value; }
        }

        /// <summary>
        /// Read/Write Bitmap Image
        /// </summary>
        public Bitmap ImageFile
        {
            get { return mImageFile; }
            set { mImageFile = value; }
        }

        /// <summary>
        /// Read/Write Bitmap Indicator Image of an object
        /// </summary>
        public Bitmap ImageIndicator
        {
            get { return mImageIndicator; }
            set { mImageIndicator = value; }
        }

        /// <summary>
        /// Read/Write Miscellaneous wait option
        /// </summary>
        public object Option
        {
            get { return mOption; }
            set { mOption = value; }
        }

        /// <summary>
        /// Read/Write Object name
        /// </summary>
        public string ObjectName
        {
            get { return mObjectName; }
            set { mObjectName = value; }
        }

        /// <summary>
        /// Read/Write Object type
        /// </summary>
        public string ObjectType
        {
            get { return mObjectType; }
            set { mObjectType = value; }
        }

        /// <summary>
        /// Read/Write Text value
        /// </summary>
        public string TextValue
        {
            get { return mTextValue; }
            set { mTextValue = value; }
        }

        /// <summary>
        /// Read/Write Delay parameter
        /// </summary>
        public string Delay
        {
            get { return mDelay; }
            set { mDelay = value; }
        }

        /// <summary>
        /// Read/Write Checkbox status
        /// </summary>
        public CheckBoxStatus StatusToSet
        {
            get { return mStatusToSet; }
            set { mStatusToSet = value; }
        }

        /// <summary>
        /// Read/Write Assign to variable parameter
        /// </summary>
        public string AssignToVariable
        {
            get { return mAssignToVariable; }
            set { mAssignToVariable = value; }
        }

        /// <summary>
        /// Read/Write Index Parameter
        /// </summary>
		public string Index
        {
            get { return mIndex; }
            set { mIndex = value; }
        }

        /// <summary>
        /// Read/Write CSV file path
        /// </summary>
        public string CsvPath
        {
            get { return mCsvPath; }
            set { mCsvPath = value; }
        }

        /// <summary>
        /// Read/Write Row number
        /// </summary>
        public string Row
        {
            get { return mRow; }
            set { mRow = value; }
        }

        /// <summary>
        /// Read/Write Column number
        /// </summary>
        public string Column
        {
            get { return mColumn; }
            set { mColumn = value; }
        }

        /// <summary>
        /// Read/Write Find text
        /// </summary>
        public string FindText
        {
            get { return mFindText; }
            set { mFindText = value; }
        }

        /// <summary>
        /// Read/Write Name in - Text in Name column to be matched with the cell value
        /// </summary>
        public string NameText
        {
            get { return mNameText; }
            set { mNameText = value; }
        }

        /// <summary>
        /// Read/Write Value in - Text in Value column to be matched with the cell value
        /// </summary>
        public string Value
        {
            get { return mValue; }
            set { mValue = value; }
        }

        /// <summary>
        /// Read/Write Property Name to get property value/ Set the property value
        /// to the property name
        /// </summary>
        public string PropertyName
        {
            get { return mPropertyName; }
            set { mPropertyName = value; }
        }

        /// <summary>
        /// Read/Write Given Property Value to the Property Name
        /// </summary>
        public string PropertyValue
        {
            get { return mPropertyValue; }
            set { mPropertyValue = value; }
        }
       
        /// <summary>
        /// Read/Write From date
        /// </summary>
        public string FromDate
        {
            get { return mFromDate; }
            set { mFromDate = value; }
        }

        /// <summary>
        /// Read/Write To date
        /// </summary>
        public string ToDate
        {
            get { return mToDate; }
            set { mToDate = value; }
        }

        /// <summary>
        /// Read/Write Window Title Unique Identifier
        /// </summary>
        public string WindowTitleID
        {
            get { return mWindowTitleID; }
            set { mWindowTitleID = value; }
        }


        #endregion 

        #region Public Methods        

        /// <summary>
        /// Fetching corresponding actions in lowercase for an object type. ex: push button has {click, doubleclick, 
        /// rightclick, capturevalue, assertvalue}
        /// </summary>
        /// <param name="TypeOfControl">String value of control type. Ex: Window, push button, unknown, table etc</param>
        /// <param name="objectTechnology">Enumeration for SAP tools like JAVA, COM or none of them</param>
        /// <returns>A list of string for an object type</returns>
        public List<string> GetActionList(string TypeOfControl = "", AAOABTechnologyType objectTechnology = AAOABTechnologyType.NotApplicable)
        {
            try
            {
                List<string> lstTypeOfActions = new List<string>();

                if (!string.IsNullOrEmpty(TypeOfControl))
                {
                    lstTypeOfActions.Clear();
                    AAObjectActions objList = new AAObjectActions();
                    // TypeOfControl must be an exact AAOABObjectType name, since Enum.Parse is
                    // case-sensitive here. An unknown name makes the method return null, while an
                    // empty name returns an empty list, so callers must handle both.
                    AAOABObjectAction[] ActionsArray = objList.GetActions(((AAOABObjectType)System.Enum.Parse(typeof(AAOABObjectType), TypeOfControl)), objectTechnology);

                    foreach (AAOABObjectAction action in ActionsArray)
                    {
                        lstTypeOfActions.Add(StringEnum.GetStringValue(action));
                    }
                }
                return lstTypeOfActions;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// gets the property details and display in a datatable
        /// </summary>
        /// <returns>A Datatable with fields checkstatus, property type and value</returns>
        public System.Data.DataTable GetPropertyDetails()
        {
            try
            {
                mPropertyInfoTable = new System.Data.DataTable();
                DefinePropertyInfoTable(ref mPropertyInfoTable);
                DisplayPropetyInfoDetails(ref mPropertyInfoTable);
                return mPropertyInfoTable;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// gets the property details and display in a datatable
        /// </summary>
        /// <returns>A Datatable with fields checkstatus, property type and value</returns>
        public System.Data.DataTable GetPropertyDetails(Automation.ObjectAccessibility.AAObjectNode objNode)
        {
            try
            {
                System.Data.DataTable dataTable = new System.Data.DataTable();
                DefinePropertyInfoTable(ref dataTable);
                SMARTInfo objSmartInfo = new SMARTInfo();
                // The SMARTInfo created on the previous line is replaced by GetSmartInfo's result.
                // If that result is null, UpdateItemProperty swallows the error, and
                // PopulatePropertyValue then throws, making this return null.
                objSmartInfo = GetSmartInfo(objNode.objNode);
                UpdateItemProperty(objNode, objSmartInfo);
                dataTable.Rows.Clear();
                PopulatePropertyValue(ref dataTable, objSmartInfo);
                return dataTable;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Update Property Details
        /// </summary>
        /// <param name="objNode">Accessibility Object</param>
        public bool UpdatePropertyDetails(Automation.ObjectAccessibility.AAObjectNode objNode)
        {
            try
            {
                DataTable newdataTable = GetPropertyDetails(objNode);

                for (int i = 0; i < newdataTable.Rows.Count; i++)
                {
                    // Values are copied only where rows line up by position and have the same
                    // property name in column 1. Reordered or extra rows are skipped, and a new
                    // table longer than mPropertyInfoTable throws, which returns false.
                    if (mPropertyInfoTable.Rows[i][1].Equals(newdataTable.Rows[i][1]))
                    {
                        mPropertyInfoTable.Rows[i][2] = newdataTable.Rows[i][2];
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        
        /// <summary>
        /// Save command parameter
        /// </summary>
        /// <returns>Save command status</returns>
        public string SaveCommand()
        {
            string strReturn = string.Empty;

            try
            {
                if (MyCommand != null)
                {
                    InitializeParameters();
                    SetSMARTRecorderCommandParameter();
                    // Action-specific parameters are added only when the command's group matches
                    // the recorder's current group name. Otherwise only the shared parameters are
                    // set before validation.
                    if (MyCommand.Group == SMARTRecGroup.ToString())
                    {
                        SetSMARTRecorderCommandParameterActions();
                    }
                    // Any exception before this point yields an empty string, which is the same as
                    // what a command with no MyCommand returns.
                    strReturn = MyCommand.Validate();
                }
            }
            catch
            {
            }
            return strReturn;
        }

        /// <summary>
        /// Convert SMART Info to AA object for backward compatibilty
        /// </summary>
        /// <param name="objSmartInfo">SMART Information</param>
        /// <returns>Old AA Object</returns>
        public Automation.ObjectModel.AAObject ConvertSMARTInfoToAAobject(SMARTInfo objSmartInfo)
        {
            try
            {
                AAObject objAAObject;

                List<AAOABObjectProperty> lstAttributeInfo;
                List<AAOABObjectProperty> lstPropertyInformation;

                if (objSmartInfo != null)
                {
                    lstAttributeInfo = new List<AAOABObjectProperty>();
                    lstPropertyInformation = new List<AAOABObjectProperty>();

                    foreach (AAPropertyInfo attributeInfo in objSmartInfo.AttributeInformation)
                    {
                        AAOABObjectProperty objAAOABObjectProperty = new AAOABObjectProperty(
                            StringEnum.GetEnumByStringvalue(
                            attributeInfo.PropertyName,
                            typeof(Automation.ObjectModel.AAOABObjectPropertyName)).ToString(),
                            attributeInfo.PropertyValue);
                        lstAttributeInfo.Add(objAAOABObjectProperty);
                    }

                    foreach (AAPropertyInfo propertyInfo in objSmartInfo.PropertyInformation)
                    {
                        // Properties whose names don't map to an AAOABObjectPropertyName keep
                        // their display name as-is. Attributes have no such fallback, so one
                        // unmapped attribute name makes the whole conversion return null.
                        try
                        {
                            AAOABObjectProperty objAAOABObjectProperty = new AAOABObjectProperty(
                            StringEnum.GetEnumByStringvalue(
                            (propertyInfo.PropertyName.Replace(" ", string.Empty)),
                            typeof(Automation.ObjectModel.AAOABObjectPropertyName)).ToString(),
                            propertyInfo.PropertyValue);
                            lstPropertyInformation.Add(objAAOABObjectProperty);
                        }
                        catch
                        {
                            AAOABObjectProperty objAAOABObjectProperty = new AAOABObjectProperty(propertyInfo.PropertyName, propertyInfo.PropertyValue);
                            lstPropertyInformation.Add(objAAOABObjectProperty);
                        }
                    }
                    objAAObject = new AAObject(lstAttributeInfo, lstPropertyInformation);
                    return objAAObject;
                }

                return null;

            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Get property value for a given property name
        /// </summary>
        /// <param name="Property">Property name</param>
        /// <returns>Property value</returns>
        public object GetPropertyValue(string Property)
        {
            // Single quotes are doubled so a property name containing an apostrophe stays a valid
            // DataTable filter literal; null is treated as empty. If no row matches, indexing
            // returnedRows[0] throws IndexOutOfRangeException.
            DataRow[] returnedRows = PropertyInfoTable.Select(TableColumn.Property.ToString() + @"= '" + (Property ?? string.Empty).Replace("'", "''") + @"'");
            return returnedRows[0][(int)TableColumn.Value];
        }

        /// <summary>
        /// Converting object to xml string
        /// </summary>
        /// <param name="objectInstance">Object to serialize</param>
        /// <param name="targetType">Type of the object</param>
        /// <returns>Serialized xml string</returns>
        private string XmlSerializeToString(object objectInstance, Type targetType)
        {
            // The serializer is built from the runtime type of objectInstance, so targetType is
            // never used. A null instance throws.
            XmlSerializer xs = new XmlSerializer(objectInstance.GetType());
            StringWriter stringWritter = new StringWriter(new StringBuilder());
            xs.Serialize(stringWritter, objectInstance);
            return stringWritter.ToString();
        }

        /// <summary>
        /// DeConverting xml string to object
        /// </summary>
        /// <param name="xmlString">Serialized xml string</param>
        /// <param name="targetType">Type of the object</param>
        /// <returns>Deserialized object</returns>
        object XmlDeserializeFromString(string xmlString, Type targetType)
        {
            StringReader stringReader = new StringReader(xmlString);
            XmlSerializer xs = new XmlSerializer(targetType);
            XmlTextReader xmlTextReader = new XmlTextReader(stringReader);
            // DTD processing is prohibited while reading the stored XML, so documents with a
            // DOCTYPE fail to deserialize instead of being expanded.
            xmlTextReader.DtdProcessing = DtdProcessing.Prohibit;

            try
            {
                object dataTable = xs.Deserialize(xmlTextReader);
                return dataTable;
            }
            finally
            {
                xmlTextReader.Close();
                stringReader.Close();
            }
        }

        /// <summary>
        /// Move checked status of an old property table to checkpoint status and
        /// check the properties of the object's search criteria
        /// </summary>
        /// <param name="dtProperties">Property table</param>
        /// <returns>Upgraded property table</returns>
        public DataTable UpgradeBackwardObjectPropertiesTable(DataTable dtProperties)
        {
            // An upgrade runs only when no row is yet marked as a checkpoint. A table that already
            // has checkpoint rows is returned unchanged, so calling this twice is harmless.
            DataRow[] checkpointRows = dtProperties.Select(TableColumn.CheckpointStatus.ToString() + " = true");

            if (checkpointRows.Length <= 0)
            {
                AAObject objAAObject = new AAObject();
                objAAObject = ConvertSMARTInfoToAAobject(AASmartObject.SmartObject);

                if (objAAObject != null)
                {
                    AAObjectNode objAAObjectNode = new AAObjectNode();
                    objAAObjectNode.objNode = objAAObject;
                    // An empty stored platform maps to None. A platform string that isn't an
                    // AAOABPlatformType name throws here, and the exception is not caught by this
                    // method.
                    objAAObjectNode.objNode.Technology = new AAOABTechnology(AASmartObject.Technology, string.IsNullOrEmpty(AASmartObject.Platform) ? AAOABPlatformType.None : (AAOABPlatformType)Enum.Parse(typeof(AAOABPlatformType), AASmartObject.Platform));
                    AAObjectAccessibility objAccessiblity = new AAObjectAccessibility();
                    objAccessiblity.UpdateSearchCriteria(objAAObjectNode);

                    foreach (DataRow propertyRow in dtProperties.Rows)
                    {
                        // In old tables the checked flag meant checkpoint. It is moved to
                        // CheckpointStatus first, and then only properties in the computed search
                        // criteria are re-checked as identifiers. A property can end up in both
                        // roles only through this order, which resolves it in favour of search.
                        if (Convert.ToBoolean(propertyRow[TableColumn.CheckedStatus.ToString()]))
                        {
                            propertyRow[TableColumn.CheckedStatus.ToString()] = false;
                            propertyRow[TableColumn.CheckpointStatus.ToString()] = true;
                        }
                        try
                        {
                            if (objAAObjectNode.SearchCriteria.Contains((AAOABObjectPropertyName)StringEnum.GetEnumByStringvalue(propertyRow[TableColumn.Property.ToString()].ToString(), typeof(AAOABObjectPropertyName))))
                            {
                                propertyRow[TableColumn.CheckedStatus.ToString()] = true;
                                propertyRow[TableColumn.CheckpointStatus.ToString()] = false;
                            }
                        }
                        catch
                        {
                            if (objAAObjectNode.SearchCriteria.Contains(propertyRow[TableColumn.Property.ToString()].ToString()))
                            {
                                propertyRow[TableColumn.CheckedStatus.ToString()] = true;
                                propertyRow[TableColumn.CheckpointStatus.ToString()] = false;
                            }
                        }
                    }
                }
            }

            return dtProperties;
        }

        /// <summary>
        /// Same upgrade as UpgradeBackwardObjectPropertiesTable, but applied to the stored
        /// attribute list instead of the grid. The conversion result is not null-checked, so a null
        /// SmartObject makes the objNode access throw. Only attributes are processed, not
        /// properties or item properties.
        /// </summary>
        public void UpgradeBackwardObjectProperties()
        {
            AAObject objAAObject = new AAObject();
            objAAObject = ConvertSMARTInfoToAAobject(mAASmartObject.SmartObject);
            AAObjectNode objAAObjectNode = new AAObjectNode();
            objAAObjectNode.objNode = objAAObject;
            objAAObjectNode.objNode.Technology = new AAOABTechnology(mAASmartObject.Technology, string.IsNullOrEmpty(mAASmartObject.Platform) ? AAOABPlatformType.None : (AAOABPlatformType)Enum.Parse(typeof(AAOABPlatformType), mAASmartObject.Platform));
            AAObjectAccessibility objAccessiblity = new AAObjectAccessibility();
            objAccessiblity.UpdateSearchCriteria(objAAObjectNode);

            List<AAPropertyInfo> newAttributesList = this.mAASmartObject.SmartObject.AttributeInformation;
            // oldCriteria is the same list object as newAttributesList, not a copy. The count
            // reflects the state before this loop changes IsSearched.
            List<AAPropertyInfo> oldCriteria = newAttributesList;
            int oldPropertyCount = oldCriteria.Where((a) => a.IsSearched == true).Count();

            // Runs only when no attribute is yet marked as searched, which keeps the upgrade from
            // being applied twice.
            if (oldPropertyCount <= 0)
            {
                foreach (AAPropertyInfo item in newAttributesList)
                {
                    if (item.IsChecked == true)
                    {
                        item.IsChecked = false;
                        item.IsSearched = true;
                    }
                    try
                    {
                        if (objAAObjectNode.SearchCriteria.Contains((AAOABObjectPropertyName)StringEnum.GetEnumByStringvalue(item.PropertyName, typeof(AAOABObjectPropertyName))))
                        {
                            item.IsChecked = true;
                            item.IsSearched = false;
                        }
                    }
                    catch
                    {
                        if (objAAObjectNode.SearchCriteria.Contains(item.PropertyName))
                        {
                            item.IsChecked = true;
                            item.IsSearched = false;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// To be used by SR record to assign
        /// the datatable object to the serialized string
        /// </summary>
        /// <param name="smartInfoString">Serialized object information</param>
        /// <param name="isOriginalObj">Whether the string holds the original object</param>
        protected void SMARTInfoDeserialize(string smartInfoString, bool isOriginalObj = false)
        {

            try
            {
                if (!isOriginalObj)
                {
                    // Replacing the current object also rebuilds the grid from it. The original
                    // object is only stored. A null mPropertyInfoTable or bad XML ends silently,
                    // leaving earlier state in place.
                    mAASmartObject = ((AASMARTObjects)XmlDeserializeFromString(smartInfoString, typeof(AASMARTObjects)));
                    mPropertyInfoTable.Clear();
                    DefinePropertyInfoTable(ref mPropertyInfoTable);
                    DisplayPropetyInfoDetails(ref mPropertyInfoTable);
                }
                else
                {
                    mAASmartObjectOrg = ((AASMARTObjects)XmlDeserializeFromString(smartInfoString, typeof(AASMARTObjects)));
                }
            }
            catch
            {
            }
        }

        #endregion 

        #region Private Methods

        /// <summary>
        /// Map Command Group to command type in xml configuration 
        /// </summary>
        private string GetCommandType(AAOABObjectAction a)
        {
            try
            {
                string _GetType = string.Empty;
                // A missing key leaves _GetType null, not empty. The catch covers only a null
                // mGroupType.
                mGroupType.TryGetValue(a.ToString(), out _GetType);
                return _GetType;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// set the MyPropertyInfoTable with column names
        /// </summary>
        /// <param name="dtProerty">Property table</param>
        private void DefinePropertyInfoTable(ref DataTable dtProerty)
        {
            try
            {
                dtProerty.Columns.Clear();
                dtProerty.Columns.Add(TableColumn.CheckedStatus.ToString(), typeof(bool));
                dtProerty.Columns.Add(TableColumn.Property.ToString(), typeof(string));
                dtProerty.Columns.Add(TableColumn.Value.ToString(), typeof(string));
                dtProerty.Columns.Add(TableColumn.PropType.ToString(), typeof(string));
                dtProerty.Columns.Add(TableColumn.CheckpointStatus.ToString(), typeof(bool));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Adds rows to the passed datatable object
        /// </summary>
        /// <param name="dtProerty">Property table</param>
        private void PopulatePropertyValue(ref DataTable dtProerty, SMARTInfo objSmartInfo)
        {
            //Add properties to rows
            if (objSmartInfo.AttributeInformation.Count > 0)
            {
                foreach (AAPropertyInfo attributeInfo in objSmartInfo.AttributeInformation)
                {
                    dtProerty.Rows.Add(attributeInfo.IsChecked, attributeInfo.PropertyName, attributeInfo.PropertyValue, TypeOfProperty.Attribute.ToString(), attributeInfo.IsSearched);
                }
            }

            if (objSmartInfo.PropertyInformation.Count > 0)
            {
                foreach (AAPropertyInfo propertyInfo in objSmartInfo.PropertyInformation)
                {
                    // Spaces are removed from property names here and nowhere else. Attribute and
                    // item names keep theirs, and ConvertSMARTInfoToAAobject relies on the
                    // stripped form.
                    dtProerty.Rows.Add(propertyInfo.IsChecked, propertyInfo.PropertyName.Replace(" ", string.Empty), propertyInfo.PropertyValue, TypeOfProperty.Property.ToString(), propertyInfo.IsSearched);
                }
            }

            if (objSmartInfo.ExtraItemProperty.Count > 0)
            {
                foreach (AAPropertyInfo extraItemProp in objSmartInfo.ExtraItemProperty)
                {
                    // Item rows get an empty PropType. SMARTInfoSerialize uses that to route them
                    // back into ExtraItemProperty.
                    dtProerty.Rows.Add(extraItemProp.IsChecked, extraItemProp.PropertyName, extraItemProp.PropertyValue, string.Empty, extraItemProp.IsSearched);
                }
            }
        }

        /// <summary>
        /// Update property details with object's current info
        /// </summary>
        private void DisplayPropetyInfoDetails(ref DataTable dtProperty)
        {
            try
            {
                dtProperty.Rows.Clear();

                if (mAASmartObject != null && mAASmartObject.SmartObject != null)
                {
                    PopulatePropertyValue(ref dtProperty, mAASmartObject.SmartObject);
                }
                else
                {
                    // With no captured object, the rows come from an empty AAObject, and every
                    // value is blanked so the grid shows the default layout with no data.
                    AAObject AAObject = new AAObject();
                    PopulatePropertyValue(ref dtProperty, GetSmartInfo(AAObject));
                    for (int i = 0; i < dtProperty.Rows.Count; i++)
                    {
                        dtProperty.Rows[i][(int)TableColumn.Value] = string.Empty;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Update dialog box property page based on user selected tool
        /// </summary>
        private void UpdateRecorderProperties()
        {
            if (mAAObjNode != null)
            {
                mAASmartObject = new AASMARTObjects();
                // Field order matters. WindowTitle, ObjectType, Technology and BrowserUsed are
                // assigned while mAASmartObject is a fresh empty object. Technology is written
                // into that temporary object, which FillObjectProperty then replaces with its own
                // technology value.
                WindowTitle = mAAObjNode.objNode.WindowTitle;

                ObjectType = mAAObjNode.objNode.Role.ToString();
                Technology = mAAObjNode.objNode.Technology.techType;
                BrowserUsed = Convert.ToString(mAAObjNode.objNode.Technology.applicationType);
                mAASmartObject = FillObjectProperty(mAAObjNode);
                mAASmartObjectOrg = new AASMARTObjects();

                // Global-avatar commands keep an empty original object with no search flags. Every
                // other command snapshots the capture and marks its search-criteria properties as
                // checked. MyCommand must be set before a node is assigned.
                if (MyCommand.Group != CommandSourceType.GlobalAvatar.ToString())
                {
                    mAASmartObjectOrg = FillObjectProperty(mAAObjNode);
                    UpdateOriginalSearchCriteria(mAAObjNode);
                }

                //If ObjectName is Empty check if the objNode is sap object and get name from property list
                string oName = mAAObjNode.objNode.Name;

                try
                {
                    // SAP Java and SAP COM controls without a name take their name from the first
                    // non-empty DescMatch property. An Id property is used only if it comes before
                    // any non-empty DescMatch. If neither is found, the name stays empty.
                    if (string.IsNullOrEmpty(oName))
                    {
                        if (mAAObjNode.objNode.Technology.techType == AAOABTechnologyType.SAPJava || mAAObjNode.objNode.Technology.techType == AAOABTechnologyType.SAPCom)
                        {
                            if (mAASmartObject.SmartObject.PropertyInformation.Count > 0)
                            {
                                oName = string.Empty;
                                foreach (AAOABObjectProperty property in mAAObjNode.objNode.Properties)
                                {
                                    if (property.Name.Equals(AAOABObjectPropertyName.DescMatch.ToString()))
                                    {
                                        if (string.IsNullOrEmpty(property.Value))
                                        {
                                            continue;
                                        }
                                        oName = property.Value;
                                        break;
                                    }
                                    else if (property.Name.Equals(AAOABObjectPropertyName.Id.ToString()) && !string.IsNullOrEmpty(property.Value))
                                    {
                                        oName = property.Value;
                                        break;
                                    }

                                }
                            }
                        }
                    }
                }
                catch
                {
                }

                ObjectName = oName;
            }
        }

        /// <summary>
        /// Set search criteria for original object
        /// </summary>
        /// <param name="objNode">Accessibility object</param>
        /// <returns>Returns false if error, else true</returns>
        private bool UpdateOriginalSearchCriteria(Automation.ObjectAccessibility.AAObjectNode objNode)
        {
            try
            {
                // Search criteria are computed only when the node has none, so criteria already on
                // the node are reused unchanged.
                if (objNode.SearchCriteria.Count == 0)
                {
                    AAObjectAccessibility objAccessiblity = new AAObjectAccessibility();
                    objAccessiblity.AccessibilityTechnology = objNode.objNode.Technology;
                    objAccessiblity.UpdateSearchCriteria(objNode);
                }

                if (mAASmartObjectOrg.SmartObject.AttributeInformation.Count > 0)
                {
                    foreach (AAPropertyInfo attributeInfo in mAASmartObjectOrg.SmartObject.AttributeInformation)
                    {

                        SetSearchCriteraForOriginalSearchObjectProperty(attributeInfo, objNode.SearchCriteria);
                    }
                }

                if (mAASmartObjectOrg.SmartObject.PropertyInformation.Count > 0)
                {
                    foreach (AAPropertyInfo propertyInfo in mAASmartObjectOrg.SmartObject.PropertyInformation)
                    {
                        SetSearchCriteraForOriginalSearchObjectProperty(propertyInfo, objNode.SearchCriteria);
                    }
                }

                if (mAASmartObjectOrg.SmartObject.ExtraItemProperty.Count > 0)
                {
                    foreach (AAPropertyInfo extraItemProp in mAASmartObjectOrg.SmartObject.ExtraItemProperty)
                    {
                        SetSearchCriteraForOriginalSearchObjectProperty(extraItemProp, objNode.SearchCriteria);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Marks an original property as checked when it is in the node's search criteria. Enum
        /// names are matched first, and raw names through the catch when the name is not an enum
        /// value. Properties that don't match are left as they were, never unchecked.
        /// </summary>
        private void SetSearchCriteraForOriginalSearchObjectProperty(AAPropertyInfo originalProperty, List<object> searchCriteria)
        {
            try
            {
                if (searchCriteria.Contains(((AAOABObjectPropertyName)StringEnum.GetEnumByStringvalue(originalProperty.PropertyName, typeof(AAOABObjectPropertyName)))))
                {
                    originalProperty.IsChecked = true;
                }
            }
            catch
            {
                if (searchCriteria.Contains((originalProperty.PropertyName)))
                {
                    originalProperty.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// update AAObjectNode property
        /// </summary>
        /// <returns>Returns null if error, else the filled object</returns>
        private AASMARTObjects FillObjectProperty(Automation.ObjectAccessibility.AAObjectNode objAAObjNode)
        {
            try
            {
                if (objAAObjNode != null)
                {
                    AASMARTObjects objAASmartObj = new AASMARTObjects();
                    // The click point is stored in absolute coordinates. For example, a node at
                    // Left 100 and Top 50 clicked at 10,5 stores MouseX "110" and MouseY "55".
                    objAASmartObj.MouseX = (objAAObjNode.objNode.ClickX + objAAObjNode.objNode.Left).ToString();
                    objAASmartObj.MouseY = (objAAObjNode.objNode.ClickY + objAAObjNode.objNode.Top).ToString();
                    objAASmartObj.RectHeight = objAAObjNode.objNode.Height;
                    objAASmartObj.RectLeft = objAAObjNode.objNode.Left;
                    objAASmartObj.RectTop = objAAObjNode.objNode.Top;
                    objAASmartObj.RectWidth = objAAObjNode.objNode.Width;
                    // The technology round-trips through its numeric value, so only values defined
                    // in AAOABTechnologyType are accepted. Anything else throws, and the method
                    // returns null.
                    objAASmartObj.Technology = (AAOABTechnologyType)Enum.Parse(typeof(AAOABTechnologyType), Convert.ToInt16(objAAObjNode.objNode.Technology.techType).ToString());
                    objAASmartObj.Platform = objAAObjNode.objNode.Technology.platformType.ToString();
                    objAASmartObj.SmartObject = GetSmartInfo(objAAObjNode.objNode);
                    UpdateItemProperty(objAAObjNode, objAASmartObj.SmartObject);

                    objAASmartObj.SmartObjectParent = GetSmartInfo(objAAObjNode.objParent);
                    // The item properties of the node are appended to the parent's info as well as
                    // the object's.
                    UpdateItemProperty(objAAObjNode, objAASmartObj.SmartObjectParent);

                    return objAASmartObj;
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Get object's collection attribute and properties
        /// </summary>
        /// <returns>Return smart info</returns>        
        private SMARTInfo GetSmartInfo(Automation.ObjectModel.AAObject objAAObject)
        {
            try
            {
                SMARTInfo objSmartInfo = new SMARTInfo();

                if (objAAObject != null)
                {
                    foreach (AAOABObjectProperty atrributeObject in objAAObject.GetAttributeList())
                    {
                        // Attribute names must be AAOABObjectPropertyName names. One unknown
                        // attribute makes the whole method return null. Unknown property names are
                        // kept raw instead.
                        AAPropertyInfo propertyInfo = new AAPropertyInfo(false, StringEnum.GetStringValue((AAOABObjectPropertyName)Enum.Parse(typeof(AAOABObjectPropertyName), atrributeObject.Name)), atrributeObject.Value);
                        objSmartInfo.AttributeInformation.Add(propertyInfo);
                    }

                    foreach (AAOABObjectProperty property in objAAObject.Properties)
                    {
                        try
                        {
                            AAPropertyInfo propertyInfo = new AAPropertyInfo(false, StringEnum.GetStringValue((AAOABObjectPropertyName)Enum.Parse(typeof(AAOABObjectPropertyName), property.Name)), property.Value);
                            objSmartInfo.PropertyInformation.Add(propertyInfo);
                        }
                        catch
                        {
                            AAPropertyInfo propertyInfo = new AAPropertyInfo(false, property.Name, property.Value);
                            objSmartInfo.PropertyInformation.Add(propertyInfo);
                        }
                    }
                    return objSmartInfo;
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Update object's item based on its type
        /// </summary>
        /// <param name="accObjNode">Accessibilty object</param>
        /// <returns>Return true for success and false for failure</returns>
        private bool UpdateItemProperty(Automation.ObjectAccessibility.AAObjectNode accObjNode, SMARTInfo objSmartInfo)
        {
            try
            {
                //Update Item Property
                if (accObjNode.objItem != null)
                {
                    AAPropertyInfo extraProperty = new AAPropertyInfo(false, StringEnum.GetStringValue(AAOABObjectPropertyName.ItemName), accObjNode.objItem.Name);
                    objSmartInfo.ExtraItemProperty.Add(extraProperty);
                    if (accObjNode.objNode.Technology.techType == AAOABTechnologyType.SAPJava)
                    {
                        if (accObjNode.objItem.Value != string.Empty)
                        {
                            extraProperty = new AAPropertyInfo(false, StringEnum.GetStringValue(AAOABObjectPropertyName.ItemValue), accObjNode.objItem.Value);
                            objSmartInfo.ExtraItemProperty.Add(extraProperty);
                        }
                        else
                        {
                            int searchIndex = accObjNode.objItem.Properties.IndexOf(new AAOABObjectProperty("HINT_TEXT", string.Empty));
                            // IndexOf depends on how AAOABObjectProperty compares equality.
                            if (searchIndex >= 0)
                            {
                                objSmartInfo.ExtraItemProperty.Add(new AAPropertyInfo(false, "Hint Text", accObjNode.objItem.Properties[searchIndex].Value));
                            }
                            else
                            {
                                searchIndex = accObjNode.objItem.Properties.IndexOf(new AAOABObjectProperty("HINT_TOOLTIP_TEXT", string.Empty));
                                if (searchIndex >= 0)
                                {
                                    objSmartInfo.ExtraItemProperty.Add(new AAPropertyInfo(false, "Hint ToolTip Text", accObjNode.objItem.Properties[searchIndex].Value));
                                }
                            }
                        }
                    }
                    else
                    {
                        extraProperty = new AAPropertyInfo(false, StringEnum.GetStringValue(AAOABObjectPropertyName.ItemValue), accObjNode.objItem.Value);
                        objSmartInfo.ExtraItemProperty.Add(extraProperty);
                    }
                }
            }
            catch
            {
            }
            // Always returns true, even after a failure that is swallowed.
            return true;
        }

        /// <summary>
        /// Online help
        /// </summary>
        private string OnlineHelp()
        {
            return string.Empty;
        }

        /// <summary>
        /// Initialize parameter to their default value
        /// </summary>
        /// <returns>Wether default parameter value set properly or not</returns>
        private bool InitializeParameters()
        {
            try
            {
                MyCommand.InitializeParameters();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Maps mouse-style actions to ClkType: Click 1, DblClick 2, RightClick 3, AssertValue 4,
        /// CapturedValue 5. Any other action defaults to 1.
        /// </summary>
        private void IndiviudalAction(AAOABObjectAction action)
        {
            //Mapping action to XML action type value to be added as parameters later                
            switch (action)
            {
                case AAOABObjectAction.Click:
                    MyCommand.SetParameter(ParameterName.ClkType.ToString(), 1);  //1
                    break;
                case AAOABObjectAction.DblClick:
                    MyCommand.SetParameter(ParameterName.ClkType.ToString(), 2);  //2
                    break;
                case AAOABObjectAction.RightClick:
                    MyCommand.SetParameter(ParameterName.ClkType.ToString(), 3);  //3
                    break;
                case AAOABObjectAction.AssertValue:
                    MyCommand.SetParameter(ParameterName.ClkType.ToString(), 4);  //4
                    break;
                case AAOABObjectAction.CapturedValue:
                    MyCommand.SetParameter(ParameterName.ClkType.ToString(), 5);  //5
                    break;
                default:
                    MyCommand.SetParameter(ParameterName.ClkType.ToString(), 1);  //1
                    break;
            }
        }

        /// <summary>
        /// Set command parameter for SMART Recorder command
        /// </summary>
        /// <returns>Wether corresponding command parameter was set properly or not</returns>
        private bool SetSMARTRecorderCommandParameterActions()
        {
            // Actions not listed in the switch keep the default Opt of 1, the same value used for
            // AssignDataGridCell.
            int intGroupOption = 1;
            AAOABObjectAction strGetAction;
            try
            {
                strGetAction = SelectedAction;

                switch (strGetAction)
                {
                    case AAOABObjectAction.Click:
                    case AAOABObjectAction.DblClick:
                    case AAOABObjectAction.RightClick:
                    case AAOABObjectAction.CapturedValue:
                    case AAOABObjectAction.AssertValue:
                        // All direct mouse and value actions share Opt 0 and differ only by
                        // ClkType.
                        intGroupOption = 0;

                        IndiviudalAction(strGetAction);
                        break;
                    case AAOABObjectAction.AssignDataGridCell:
                        intGroupOption = 1;
                        MyCommand.SetParameter(ParameterName.AssignVar.ToString(), AssignToVariable);
                        break;
                    case AAOABObjectAction.AssignComboBox:
                        intGroupOption = 2;
                        MyCommand.SetParameter(ParameterName.AssignVar.ToString(), AssignToVariable);
                        break;
                    case AAOABObjectAction.AssignListSelected:
                        intGroupOption = 3;
                        MyCommand.SetParameter(ParameterName.AssignVar.ToString(), AssignToVariable);
                        break;
                    case AAOABObjectAction.AssignListSelectedMultiple:
                        intGroupOption = 4;
                        MyCommand.SetParameter(ParameterName.AssignVar.ToString(), AssignToVariable);
                        break;
                    case AAOABObjectAction.AssignListSelectedMultipleByValue:
                        intGroupOption = 5;
                        MyCommand.SetParameter(ParameterName.AssignVar.ToString(), AssignToVariable);
                        break;
                    case AAOABObjectAction.AssignListSelectedMultipleByIndex:
                        intGroupOption = 6;
                        MyCommand.SetParameter(ParameterName.AssignVar.ToString(), AssignToVariable);
                        break;
                    case AAOABObjectAction.AssignTreeSelectedMultipleByPath:
                        intGroupOption = 7;
                        MyCommand.SetParameter(ParameterName.AssignVar.ToString(), AssignToVariable);
                        MyCommand.SetParameter(ParameterName.Row.ToString(), Row);
                        MyCommand.SetParameter(ParameterName.Column.ToString(), Column);
                        break;
                    case AAOABObjectAction.AssignTreeSelectedMultipleByPathDelimiter:
                        intGroupOption = 8;
                        MyCommand.SetParameter(ParameterName.AssignVar.ToString(), AssignToVariable);
                        MyCommand.SetParameter(ParameterName.Text.ToString(), TextValue);
                        break;
                    case AAOABObjectAction.AssignTreeExpandedText:
                        intGroupOption = 9;
                        MyCommand.SetParameter(ParameterName.AssignVar.ToString(), AssignToVariable);
                        break;
                    case AAOABObjectAction.AssignTreeExpanded:
                        intGroupOption = 10;
                        MyCommand.SetParameter(ParameterName.AssignVar.ToString(), AssignToVariable);
                        break;
                    case AAOABObjectAction.AssignInnerText:
                        intGroupOption = 11;
                        MyCommand.SetParameter(ParameterName.AssignVar.ToString(), AssignToVariable);
                        // Loop commands that do not play back by object read "Inner Text"; every
                        // other case reads "Text".
                        if (MyCommand.Group == SMARTRecorderCommandGroup.Loop.ToString() && PlayModeType != PlayMode.Object)
                        {
                            MyCommand.SetParameter(ParameterName.PropName.ToString(), "Inner Text");
                        }
                        else
                        {
                            MyCommand.SetParameter(ParameterName.PropName.ToString(), "Text");
                        }
                        break;
                    case AAOABObjectAction.AssignInnerHTML:
                        intGroupOption = 11;
                        MyCommand.SetParameter(ParameterName.AssignVar.ToString(), AssignToVariable);
                        MyCommand.SetParameter(ParameterName.PropName.ToString(), "HTML");
                        break;
                    case AAOABObjectAction.AssignPropertyValue:
                        intGroupOption = 11;
                        MyCommand.SetParameter(ParameterName.AssignVar.ToString(), AssignToVariable);
                        MyCommand.SetParameter(ParameterName.PropName.ToString(), PropertyName);
                        break;
                    case AAOABObjectAction.SetText:
                    case AAOABObjectAction.Appendtext:
                        intGroupOption = 12;
                        // Opt is first set to 13 and then overwritten by
                        // SetOptionToCommandParameter with 12, because intGroupOption is 12 here.
                        MyCommand.SetParameter(ParameterName.Opt.ToString(), 13);
                        bool appendtext = false;
                        if (strGetAction == AAOABObjectAction.Appendtext)
                        {
                            appendtext = true;
                        }
                        MyCommand.SetParameter(ParameterName.AppendText.ToString(), appendtext);
                        MyCommand.SetParameter(ParameterName.Text.ToString(), TextValue);
                        MyCommand.SetParameter(ParameterName.Delay.ToString(), Delay);
                        break;
                    case AAOABObjectAction.SelectCheckBox:
                    case AAOABObjectAction.SelectRadioButton:
                    case AAOABObjectAction.SelectCheckBoxToRadioButton:
                        intGroupOption = 13;
                        // 13 for select
                        MyCommand.SetParameter(ParameterName.SelChkBoxStat.ToString(), Convert.ToInt16(StatusToSet));
                        break;
                    case AAOABObjectAction.RadioButtonsCount:
                        intGroupOption = 14;
                        break;
                    case AAOABObjectAction.SelectComboBoxItem:
                        intGroupOption = 15;
                        MyCommand.SetParameter(ParameterName.Index.ToString(), Index);
                        break;
                    case AAOABObjectAction.SelectListItemsNumber:
                        intGroupOption = 16;
                        MyCommand.SetParameter(ParameterName.Text.ToString(), TextValue);
                        break;
                    case AAOABObjectAction.SelectTreeItemsByIndex:
                        intGroupOption = 17;
                        MyCommand.SetParameter(ParameterName.Text.ToString(), TextValue);
                        MyCommand.SetParameter(ParameterName.Row.ToString(), Row);
                        MyCommand.SetParameter(ParameterName.Column.ToString(), Column);
                        break;
                    case AAOABObjectAction.SelectTreeItemsByPathDelimiter:
                        intGroupOption = 18;
                        MyCommand.SetParameter(ParameterName.Text.ToString(), TextValue);
                        MyCommand.SetParameter(ParameterName.FindText.ToString(), FindText);
                        break;
                    case AAOABObjectAction.SelectByGrid:
                        intGroupOption = 19;
                        MyCommand.SetParameter(ParameterName.CSVPath.ToString(), CsvPath);
                        break;
                    case AAOABObjectAction.SelectTreeItemsExpand:
                        intGroupOption = 20;
                        break;
                    case AAOABObjectAction.AssertPropertyValue:
                    case AAOABObjectAction.CapturePropertyValue:
                    case AAOABObjectAction.SetPropertyValue:
                    case AAOABObjectAction.SetSecurePropertyValue:
                        intGroupOption = 21;
                        MyCommand.SetParameter(ParameterName.PropName.ToString(), PropertyName);
                        MyCommand.SetParameter(ParameterName.PropVal.ToString(), PropertyValue);
                        break;
                    case AAOABObjectAction.AssertDateByRange:
                        intGroupOption = 22;
                        MyCommand.SetParameter(ParameterName.FromDate.ToString(), FromDate);
                        MyCommand.SetParameter(ParameterName.ToDate.ToString(), ToDate);
                        break;
                }

                // Runs after the switch, so it decides the final Opt value for every action.
                SetOptionToCommandParameter(intGroupOption);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Set command parameter for option. Eg: Wait options
        /// </summary>
        /// <param name="intGroupOption">=Option value</param>
        /// <returns>Returns corresponding parameter set message</returns>
        private string SetOptionToCommandParameter(int intGroupOption)
        {
            try
            {
                return MyCommand.SetParameter(ParameterName.Opt.ToString(), intGroupOption);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Set command parameter with shared inforamtion
        /// </summary>
        /// <returns>Returns corresponding parameter set message</returns>
        private bool SetSMARTRecorderCommandParameter()
        {
            try
            {
                MyCommand.SetParameter(ParameterName.CmdOpt.ToString(), Convert.ToInt16(CommandSource));
                //assign for other sources
                MyCommand.SetParameter(ParameterName.AvtId.ToString(), CommandSource == CommandSourceType.Window ? string.Empty : AvatarId);
                MyCommand.SetParameter(ParameterName.ObjId.ToString(), CommandSource == CommandSourceType.Window ? string.Empty : ObjectId);
                // PlayMode is written only when the command group equals the GlobalAvatar name.
                // The comparison is against CommandSourceType's name, not
                // SMARTRecorderCommandGroup's.
                if (MyCommand.Group == CommandSourceType.GlobalAvatar.ToString())
                {
                    MyCommand.SetParameter(ParameterName.PlayMode.ToString(), Convert.ToInt16(PlayModeType));
                }
                MyCommand.SetParameter(ParameterName.WindowTitle.ToString(), WindowTitle);
                MyCommand.SetParameter(ParameterName.WndInd.ToString(), WndInd);
                // A blank or all-space Wait falls back to ConstantParameter.DefaultWaitTime. A
                // null Wait throws on Trim and ends the whole method with false, after the earlier
                // parameters are already set.
                MyCommand.SetParameter(ParameterName.Wait.ToString(), string.IsNullOrEmpty(Wait.Trim()) ? ConstantParameter.DefaultWaitTime : Wait);
                MyCommand.SetParameter(ParameterName.ObjInfo.ToString(), SMARTInfoSerialize(false));

                // Global-avatar commands get no ObjInfoOrg parameter. This matches
                // UpdateRecorderProperties, which leaves the original object empty for that group.
                if (MyCommand.Group != CommandSourceType.GlobalAvatar.ToString())
                {
                    MyCommand.SetParameter(ParameterName.ObjInfoOrg.ToString(), SMARTInfoSerialize(true));
                }

                if (CommandSource != CommandSourceType.Window)
                {
                    mImageFile = null;
                }

                // Only window-sourced commands keep a thumbnail, because mImageFile was just
                // cleared for every other source. When it is null, ImgThumb is still set, to null.
                if (mImageFile != null)
                {
                    //below code is to free up the bitmap resource used in file stream
                    MemoryStream ms = new MemoryStream();
                    mImageFile.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                    // The 1x1 bitmap is discarded at once; img is replaced by the image decoded
                    // from the stream. Saving to a memory stream and decoding a new image yields a
                    // bitmap that no longer depends on the stream mImageFile was loaded from.
                    Image img = new Bitmap(1, 1);
                    img = Image.FromStream(ms);
                    MyCommand.SetParameter(ParameterName.ImgThumb.ToString(), img);
                }
                else
                {
                    MyCommand.SetParameter(ParameterName.ImgThumb.ToString(), mImageFile);
                }

                AAPropertyInfo objAAPropertyInfo = null;
                try
                {
                    // When the captured attributes contain a Path entry, its value is used as
                    // ObjName instead of ObjectName. Any exception here, such as a null
                    // SmartObject, leaves objAAPropertyInfo null, so ObjectName is used.
                    objAAPropertyInfo = this.AASmartObject.SmartObject.AttributeInformation.FirstOrDefault(a => a.PropertyName == StringEnum.GetStringValue(AAOABObjectPropertyName.Path));
                }
                catch
                {
                }
                

                MyCommand.SetParameter(ParameterName.ObjName.ToString(), objAAPropertyInfo == null ? ObjectName : objAAPropertyInfo.PropertyValue);
                MyCommand.SetParameter(ParameterName.ObjType.ToString(), ObjectType);
                // The indicator image is always converted to JPEG. If ImageIndicator is null,
                // GetJPEGIndicatorImage catches the error and returns null.
                MyCommand.SetParameter(ParameterName.ImgInd.ToString(), GetJPEGIndicatorImage(ImageIndicator));
                MyCommand.SetParameter(ParameterName.WindowTitleID.ToString(), WindowTitleID); //Updating Window ID to command parameter
                MyCommand.SetParameter(ParameterName.BrowserUsed.ToString(), BrowserUsed);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Convert normal image to JPEG format
        /// </summary>
        /// <returns>Returns corresponding parameter set message</returns>
        private Image GetJPEGIndicatorImage(Bitmap imageFile)
        {
            try
            {
                // A null image throws here and is returned unchanged as null by the catch.
                // Non-JPEG images are re-encoded through a memory stream.
                if (!imageFile.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Jpeg))
                {
                    Image ret = (Image)imageFile;
                    MemoryStream ms = new MemoryStream();
                    ret.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                    return Image.FromStream(ms);
                }
                else
                {
                    return imageFile;
                }
            }
            catch
            {
                return imageFile;
            }
        }

        /// <summary>
        /// Set command parameter for AA object Info parameter
        /// </summary>
        /// <returns>Returns AA object info</returns>
        private string SMARTInfoSerialize(bool isOriginal = false)
        {
            string smartInfoString = string.Empty;

            try
            {
                if (!isOriginal)
                {
                    // The grid table is the source of truth when saving. The node's three lists
                    // are rebuilt from its rows, so edits to checked status and values in the grid
                    // replace what was captured.
                    DataTableReader dtReader = new DataTableReader(mPropertyInfoTable);
                    mAASmartObject.SmartObject.PropertyInformation.Clear();
                    mAASmartObject.SmartObject.AttributeInformation.Clear();
                    mAASmartObject.SmartObject.ExtraItemProperty.Clear();

                    while (dtReader.Read())
                    {
                        // Columns are read by ordinal (0 CheckedStatus, 1 Property, 2 Value, 4
                        // CheckpointStatus), so the column order set by DefinePropertyInfoTable
                        // must not change. CheckpointStatus is passed to the fourth constructor
                        // argument, which PopulatePropertyValue fills from IsSearched.
                        AAPropertyInfo propertyInfoData = new AAPropertyInfo(Convert.ToBoolean(dtReader[0]), Convert.ToString(dtReader[1]), Convert.ToString(dtReader[2]), Convert.ToBoolean(dtReader[4]));                        

                        // The PropType column sorts each row back into its list. "Attribute" rows
                        // become attributes and "Property" rows become properties. Any other
                        // value, including the empty string used for item rows, becomes an extra
                        // item property.
                        if (Convert.ToString(dtReader[3]) == TypeOfProperty.Attribute.ToString())
                        {
                            mAASmartObject.SmartObject.AttributeInformation.Add(propertyInfoData);
                        }
                        else if (Convert.ToString(dtReader[3]) == TypeOfProperty.Property.ToString())
                        {
                            mAASmartObject.SmartObject.PropertyInformation.Add(propertyInfoData);
                        }
                        else
                        {
                            mAASmartObject.SmartObject.ExtraItemProperty.Add(propertyInfoData);
                        }
                    }
                    // Any failure returns an empty string, so ObjInfo may be set to empty rather
                    // than an error being raised.
                    smartInfoString = XmlSerializeToString(mAASmartObject, typeof(AASMARTObjects));
                }
                else
                {
                    // The original object is serialized as stored and is not rebuilt from the
                    // grid.
                    smartInfoString = XmlSerializeToString(mAASmartObjectOrg, typeof(AASMARTObjects));
                }
            }
            catch
            {
            }

            return smartInfoString;
        }

        #endregion
    }
}
