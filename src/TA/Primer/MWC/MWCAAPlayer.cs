/*
 * Abstract base for players that drive one control found through accessibility automation. A
 * caller assigns MwcObject, locates the target through one of the lookup methods, and fills in
 * Action and the value fields. It then calls a subclass's PlayAction; TabActionPlayer checks
 * IsValidPerformAction first. Every lookup and SetObjectDetail delegate to the shared AAAutomation
 * instance, so it must be set before any of them. The lookups wrapped in try log a failure and
 * return false, while GetObjectFromPoint, SetObjectDetail and GetControlByHwnd let exceptions
 * through. CreateControlTypeObject picks the subclass for a control type name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Automation.CBTExecution.AccessibilityObject;

namespace TA.Primer.MWC
{
    public abstract class MWCAAPlayer
    {
        #region Variables
        /// <summary>
        /// Protected: subclasses such as TabActionPlayer call their Perform methods on it directly.
        /// </summary>
        protected AAAutomation mwcObject;
        private string strGetReturnValue;
        private List<string> strGetReturnListValue;
        private string strSetTextValue;
        private string strCheckBoxStatus;
        private string strAction;
        private string strRow;
        private string strCol;
        private string strFindValue;
        /// <summary>
        /// Reaches mwcObject only when SetObjectDetail is called; assigning ObjectDetail alone does
        /// not forward it.
        /// </summary>
        private SortedList objDetail;
        /// <summary>
        /// Both flags are only stored here; nothing in this class reads them.
        /// </summary>
        private bool blnIsMigrated;
        private bool blnIsHandleFound;
        #endregion
                
        #region Abstract Methods

        //Play the Action based on Play , Create, Migrate or Compile
        public abstract string PlayAction(bool IsPerformAction);
        #endregion
      
        #region Properties

        public AAAutomation MwcObject
        {
            get
            {
                return mwcObject;
            }
            set
            {
                mwcObject = value;
            }
        }

        /// <summary>
        /// Filled by subclasses with the result of a read action such as GetTotalItems; select and
        /// click actions leave it unchanged.
        /// </summary>
        public string GetReturnValue
        {
            get
            {
                return strGetReturnValue;
            }
            set
            {
                strGetReturnValue = value;
            }
        }

        /// <summary>
        /// Holds list results for several values; nothing in this class fills it.
        /// </summary>
        public List<string> GetReturnListValue
        {
            get
            {
                return strGetReturnListValue;
            }
            set
            {
                strGetReturnListValue = value;
            }
        }

        /// <summary>
        /// Input for set and select actions. TabActionPlayer uses it as text for SelectByText and
        /// converts it to an integer for SelectByIndex.
        /// </summary>
        public string SetTextValue
        {
            get
            {
                return strSetTextValue;
            }
            set
            {
                strSetTextValue = value;
            }
        }

        public string CheckBoxStatus
        {
            get
            {
                return strCheckBoxStatus;
            }
            set
            {
                strCheckBoxStatus = value;
            }
        }

        /// <summary>
        /// Matched by exact, case-sensitive string comparison in IsValidPerformAction,
        /// GetActionValueForCheckBox and subclass switches.
        /// </summary>
        public string Action
        {
            get
            {
                return strAction;
            }
            set
            {
                strAction = value;
            }
        }

        public string Row
        {
            get
            {
                return strRow;
            }
            set
            {
                strRow = value;
            }
        }

        public string Col
        {
            get
            {
                return strCol;
            }
            set
            {
                strCol = value;
            }
        }

        public string FindValue
        {
            get
            {
                return strFindValue;
            }
            set
            {
                strFindValue = value;
            }
        }

        public SortedList ObjectDetail
        {
            get
            {
                return objDetail;
            }
            set
            {
                objDetail = value;
            }
        }

        public bool IsMigrated
        {
            get 
            {
                return blnIsMigrated;
            }
            set
            {
                blnIsMigrated = value;
            }
        }

        public bool IsHandleFound
        {
            get
            {
                return blnIsHandleFound;
            }
            set
            {
                blnIsHandleFound = value;
            }
        }
        #endregion

        /// <summary>
        /// Forwards the current ObjectDetail without a try block, so a null mwcObject throws
        /// NullReferenceException here.
        /// </summary>
        public void SetObjectDetail()
        {
            mwcObject.SetObjectDetail(objDetail);
        }

        /// <summary>
        /// This method creates a control object based on the control type and return back the object
        /// </summary>
        /// <param name="_controlType"></param>
        /// <returns></returns>
        public MWCAAPlayer CreateControlTypeObject(string _controlType)
        {
            MWCAAPlayer objReturn=null;
            try
            {
                // Names match case-sensitively. ComboBox and Browser share one player, ListBox is
                // served by TabActions.TabActionPlayer, and CheckBox by
                // CheckBoxAutomation.CheckBoxActionPlayer. Any other name, null included, leaves
                // objReturn null, so callers must check the result.
                switch (_controlType)
                {
                    case "Button":
                        objReturn = new CommandButton();
                        break;
                    case "RadioButton" :
                        objReturn= new RadioButton();
                        break;
                    case "EditBox":
                        objReturn= new TextBox();
                        break;
                    case "LinkLabel":
                        objReturn = new LinkLable();
                        break;
                    case "CheckBox":
                        objReturn = new CheckBoxAutomation.CheckBoxActionPlayer();
                        break;
                    case "ComboBox":
                    case "Browser":
                        objReturn = new ComboBox();
                        break;
                    case "ListBox":
                        objReturn = new TabActions.TabActionPlayer();
                        break;
                    case "ListView":
                        objReturn = new ListView();
                        break;
                    case "TreeView":
                        objReturn = new TreeView();
                        break;
                    case "TabView":
                        objReturn = new TabView();
                        break;                                    
                }
            }
            catch(Exception ex)
            {
                // A constructor that throws is logged, and the method still returns null.
                Automation.Common.Log.Write(Automation.Common.Log.Modules.Player, Automation.Common.Log.LogTypes.Error, "Error while creating Control Type Object. --> ", string.Empty,ex);
            }
            return objReturn;
        }

        /// <summary>
        /// Method to get the Control at specific Co-ordinates
        /// </summary>
        /// <param name="_xPosition"></param>
        /// <param name="_yPosition"></param>
        /// <returns></returns>
        public bool GetObjectFromPoint(int _xPosition, int _yPosition)
        {
            // No try block here, so exceptions from the automation layer reach the caller.
            return mwcObject.GetObjectFromPoint(_xPosition, _yPosition);
        }

        public bool GetObjectByPath(List<PathStruct> listPath,IntPtr hWnd)
        {
            try
            {
                // Any exception from the path walk is logged and reported as false.
                return mwcObject.GetObjectByPath(listPath,hWnd);
            }
            catch (Exception ex)
            {
                Automation.Common.Log.Write(Automation.Common.Log.Modules.Player, Automation.Common.Log.LogTypes.Error, "Error while creating get Object by Path. --> ", string.Empty, ex);
                return false;
            }
        }
        /// <summary>
        /// This method Get the Object by using Automation Id
        /// </summary>
        /// <param name="Hwnd"></param>
        /// <param name="automationId"></param>
        /// <returns></returns>
        public bool GetObjectByAutomationId(IntPtr Hwnd, string controlType, string automationId)
        {
            try
            {
                // controlType and automationId are passed together to GetElementToPlay; an
                // exception is logged and reported as false.
                return this.mwcObject.GetElementToPlay(Hwnd, controlType,automationId);
            }
            catch (Exception ex)
            {
                Automation.Common.Log.Write(Automation.Common.Log.Modules.Player, Automation.Common.Log.LogTypes.Error, "Error while creating get Object by Serach All. --> ", string.Empty, ex);
                return false;
            }
        }

        public bool GetObjectBySearchAll(IntPtr Hwnd)
        {
            try
            {
                return this.mwcObject.GetObjectBySearchAll(Hwnd);
            }
            catch (Exception ex)
            {
                Automation.Common.Log.Write(Automation.Common.Log.Modules.Player, Automation.Common.Log.LogTypes.Error, "Error while creating get Object by Serach All. --> ", string.Empty, ex);
                return false;
            }
        }


        /// <summary>
        /// This method checks wheather the Action is valid or not.
        /// </summary> 
        /// <param name="IsPerformAction"></param>
        /// <returns></returns>
        public bool IsValidPerformAction(bool IsPerformAction)
        {
            bool isValid=false;
            try
            {
                // With IsPerformAction false the check is bypassed, and true is returned whatever
                // strAction holds.
                if (!IsPerformAction)
                    return true;

                // Only names in this list pass. A null or unlisted strAction reaches default and
                // yields false. Example: Click returns true, but click in lower case returns
                // false.
                switch (strAction)
                {
                    case "State":
                    case "Exist":
                    case "NotExist":
                    case "GetText":
                    case "GetValue":
                    case "GetStatus":
                    case "Refresh":
                    case "LabelText":
                    case "LabelClass":
                    case "Count":
                    case "GetNextItem":
                    case "GetPreviousItem":
                    case "GetRowValue":
                    case "GetCellValue":
                    case "GetTotalItems":
                    case "GetTotalItemsAtLevel":
                    case "GetIndex":
                    case "GetChildCount":
                    case "GetParentText":
                    case "ToolTip":
                    case "GetTotalLines":
                    case "GetProperty":
                    case "ActiveLabel":
                    case "Left-Click":
                    case "Middle-Click":
                    case "Right-Click":
                    case "Drag":
                    case "Click":
                    case "SetValue":
                    case "SetText":
                    case "SetFocus":
                    case "Highlight":
                    case "Expand":
                    case "Check":
                    case "SelectByText":
                    case "SelectByIndex":
                    case "SelectByValue":
                    case "ClickByValue":
                    case "ClickByText":
                    case "ClickByIndex":
                    case "Double-Click":
                    case "SelectNode":
                    case "GetParent":
                    case "Collapse":
                    case "UnCheck":
                    case "SelectBegin":
                    case "SelectEnd":
                    case "SetCaret":
                    case "ExpandAll":
                    case "GetTotalItemTab":
                    case "GetSelectedIndexTab":
                    case "GetSelectedTextTab":
                    case "SetValueAt":
                        isValid= true;
                        break;
                    default:
                        // do nothing
                        break;
                   
                }
            }
            catch (Exception)
            {               
                isValid=false;
            }
            return isValid;
        }


        /// <summary>
        /// This method returns the action for different type of checkbox
        /// </summary>
        /// <param name="CheckBoxStatus">Check Box status</param>
        /// <returns></returns>
        public string GetActionValueForCheckBox(string CheckBoxStatus)
        {
            string msg=string.Empty;
            try
            {
                // Only the State action normalises the status; for other actions CheckBoxStatus
                // keeps its value.
                if (strAction == "State")
                {
                    // The parameter shadows the property, so the switch reads the argument while
                    // the assignments go through this.CheckBoxStatus. Input must be lower case:
                    // checked becomes Checked, while Checked or any other text leaves the property
                    // unchanged.
                    switch (CheckBoxStatus)
                    {
                        case "checked":
                                this.CheckBoxStatus = "Checked";
                                break;
                        case "unchecked":
                                this.CheckBoxStatus = "Unchecked";
                                break;
                        case "indeterminate":
                                this.CheckBoxStatus = "Indeterminate";
                                break;
                    }
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;               
            }

            // Empty means no error; only a caught exception's message makes it non-empty.
            return msg;
        }

        public bool GetControlByHwnd(string windowName, int Index)
        {
            // Delegates without a try block, so a null mwcObject or a failed lookup throws to the
            // caller.
            return mwcObject.GetControlByHwnd(windowName, Index);
        }
    }
}
