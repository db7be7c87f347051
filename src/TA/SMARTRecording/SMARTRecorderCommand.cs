/*
 * Reads a recorded SMART step's stored parameters into the recorder's properties, and works out
 * which browser or technology a step targets. LoadCommand drives LoadCommandParameters, which
 * fills the shared object state and, for steps in the "SMARTActions" group, calls
 * LoadActionRelatedParameters to read the fields of the selected action. SetBrowserType fills the
 * BrowserUsed parameter only when it is empty, taking it from the avatar repository or from the
 * window's executable path. IsNonCBSCommand and CheckSmartAvatarAccess are helper checks built on
 * the same parameters.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

using Automation.Common;
using Automation.ObjectModel;
using System.Data;
using System.Drawing;
using System.Linq;

using System.Threading;

namespace TA.SMARTRecording
{
	public class SMARTRecorderCommand : SMARTRecorderBase
	{
		/// <summary>
		/// Name of the named system mutex; CheckSmartAvatarAccess opens a mutex with this same name
		/// literal.
		/// </summary>
		public const string MutexName = "ARMForm.Mutex";


		public List<string> hideRowName;
		public List<string> defaultCheckedRow;

		/// <summary>
		/// Html excluded rows
		/// </summary>
		List<string> htmlExcludedRows;
		/// <summary>
		/// Returns the list instance itself, so callers share and can change it.
		/// </summary>
		public List<string> HtmlExcludedRows
		{
			get { return htmlExcludedRows; }
		}

		/// <summary>
		/// Excluded get properties row names.
		/// </summary>
		List<string> htmlExcludedGetProperties;
		public List<string> HtmlExcludedGetProperties
		{
			get { return htmlExcludedGetProperties; }
		}

	    /// <summary>
	    /// Technologies listed here are matched against AAOABTechnologyType values.
	    /// </summary>
	    public List<AAOABTechnologyType> ObejctIdExcludeTech;

		/// <summary>
		/// Returns an empty string on success, otherwise a message; callers can treat a non-empty
		/// result as failure.
		/// </summary>
		public string LoadCommand()
		{
			try
			{
				// A parameter that fails to load (such as a source or play mode of no known name)
				// stops the step.
				if (!LoadCommandParameters())
				{
					return "The step's parameters could not be read.";
				}
				return string.Empty;
			}
			catch (Exception ex)
			{
				return ex.Message;
			}
		}

		/// <summary>
		/// An empty CmdOpt or PlayMode falls back to the "None" member. A name that Enum.Parse does
		/// not know throws, and the outer catch turns that into false.
		/// </summary>
		private bool LoadCommandParameters()
		{
			try
			{
				string optimizationMode = Convert.ToString(MyCommand.GetParameter(ParameterName.CmdOpt.ToString()));
				CommandSource = (CommandSourceType)Enum.Parse(typeof(CommandSourceType), String.IsNullOrEmpty(optimizationMode) ? "None" : optimizationMode);

				AvatarId = Convert.ToString(MyCommand.GetParameter(ParameterName.AvtId.ToString()));
				ObjectId = Convert.ToString(MyCommand.GetParameter(ParameterName.ObjId.ToString()));
				WindowTitle = Convert.ToString(MyCommand.GetParameter(ParameterName.WindowTitle.ToString()));
				WndInd = Convert.ToString(MyCommand.GetParameter(ParameterName.WndInd.ToString()));
				Wait = Convert.ToString(MyCommand.GetParameter(ParameterName.Wait.ToString()));

				// The second argument picks which object-info set is filled: false for ObjInfo
				// here, true for ObjInfoOrg below.
				SMARTInfoDeserialize(Convert.ToString(MyCommand.GetParameter(ParameterName.ObjInfo.ToString())), false);

				object thumb = MyCommand.GetParameter(ParameterName.ImgThumb.ToString(), true);
				if (thumb != null)
					ImageFile = (Bitmap)thumb;

				ObjectName = Convert.ToString(MyCommand.GetParameter(ParameterName.ObjName.ToString()));
				ObjectType = Convert.ToString(MyCommand.GetParameter(ParameterName.ObjType.ToString()));
				WindowTitleID = Convert.ToString(MyCommand.GetParameter(ParameterName.WindowTitleID.ToString()));
				
				// Gets its own try so that a failed read leaves BrowserUsed empty instead of
				// stopping the whole load.
				try
				{
					BrowserUsed = Convert.ToString(MyCommand.GetParameter(ParameterName.BrowserUsed.ToString()));
				}
				catch
				{ BrowserUsed = string.Empty; }
				
				
				// Action steps read the play mode and the fields of their action. Every other
				// group instead loads the original object info.
				if (MyCommand.Group == "SMARTActions")
				{
					optimizationMode = string.Empty;
					optimizationMode = Convert.ToString(MyCommand.GetParameter(ParameterName.PlayMode.ToString()));
					PlayModeType = (PlayMode)Enum.Parse(typeof(PlayMode), String.IsNullOrEmpty(optimizationMode) ? "None" : optimizationMode);
					LoadActionRelatedParameters(SelectedAction);
				}
				else
				{
					SMARTInfoDeserialize(Convert.ToString(MyCommand.GetParameter(ParameterName.ObjInfoOrg.ToString())), true);
				}
				thumb = null;
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Each case reads only the parameters that its action uses; actions with no case read
		/// nothing extra and still return true. An exception from any read returns false.
		/// </summary>
		private bool LoadActionRelatedParameters(AAOABObjectAction objectAction)
		{
			try
			{
				switch (objectAction)
				{
					case AAOABObjectAction.GetListItemIndex:
					case AAOABObjectAction.GetDateFormattedValue:
					case AAOABObjectAction.GetRange:
					case AAOABObjectAction.GetValue:
					case AAOABObjectAction.GetSelectedItem:
					case AAOABObjectAction.GetObjectExists:
					case AAOABObjectAction.GetObjectCount:
					case AAOABObjectAction.GetObjectBounds:
					case AAOABObjectAction.GetGridCellStringValue:
					case AAOABObjectAction.GetGridCellNumericValue:
						AssignToVariable = Convert.ToString(MyCommand.GetParameter(ParameterName.AssignVar.ToString()));
						break;

					case AAOABObjectAction.SearchGridStringValue:
						AssignToVariable = Convert.ToString(MyCommand.GetParameter(ParameterName.AssignVar.ToString()));
						Row = Convert.ToString(MyCommand.GetParameter(ParameterName.Row.ToString()));
						Column = Convert.ToString(MyCommand.GetParameter(ParameterName.Column.ToString()));
						break;

					case AAOABObjectAction.FindIndex:
						AssignToVariable = Convert.ToString(MyCommand.GetParameter(ParameterName.AssignVar.ToString()));
						TextValue = Convert.ToString(MyCommand.GetParameter(ParameterName.Text.ToString()));
						break;

					case AAOABObjectAction.SendKeys:
					case AAOABObjectAction.SendKeysToObject:
						TextValue = Convert.ToString(MyCommand.GetParameter(ParameterName.Text.ToString()));
						Delay = Convert.ToString(MyCommand.GetParameter(ParameterName.Delay.ToString()));
						break;

					case AAOABObjectAction.SelectCheckbox:
					case AAOABObjectAction.SetCheckboxStatus:
					case AAOABObjectAction.SetToggleButtonStatus:
						// An empty or unknown status name makes Enum.Parse throw, so the method
						// returns false.
						StatusToSet = (CheckBoxStatus)Enum.Parse(typeof(CheckBoxStatus), Convert.ToString(MyCommand.GetParameter(ParameterName.SelChkBoxStat.ToString())));
						break;

					case AAOABObjectAction.SelectListItemByIndex:
						Index = Convert.ToString(MyCommand.GetParameter(ParameterName.Index.ToString()));
						break;

					case AAOABObjectAction.SelectTabPage:
						TextValue = Convert.ToString(MyCommand.GetParameter(ParameterName.Text.ToString()));
						break;

					case AAOABObjectAction.SetDateFormattedValue:
						TextValue = Convert.ToString(MyCommand.GetParameter(ParameterName.Text.ToString()));
						Row = Convert.ToString(MyCommand.GetParameter(ParameterName.Row.ToString()));
						Column = Convert.ToString(MyCommand.GetParameter(ParameterName.Column.ToString()));
						break;

					case AAOABObjectAction.SetupBTMConnection:
						TextValue = Convert.ToString(MyCommand.GetParameter(ParameterName.Text.ToString()));
						FindText = Convert.ToString(MyCommand.GetParameter(ParameterName.FindText.ToString()));
						break;

					case AAOABObjectAction.ExportData:
						CsvPath = Convert.ToString(MyCommand.GetParameter(ParameterName.CSVPath.ToString()));
						break;

					case AAOABObjectAction.GetProperty:
						PropertyName = Convert.ToString(MyCommand.GetParameter(ParameterName.PropName.ToString()));
						AssignToVariable = Convert.ToString(MyCommand.GetParameter(ParameterName.AssignVar.ToString()));
						break;

					case AAOABObjectAction.IsListItemSelected:
					case AAOABObjectAction.SelectListItem:
					case AAOABObjectAction.SetProperty:
					case AAOABObjectAction.SetCampaignDialogFilterRule:
						PropertyName = Convert.ToString(MyCommand.GetParameter(ParameterName.PropName.ToString()));
						PropertyValue = Convert.ToString(MyCommand.GetParameter(ParameterName.PropVal.ToString()));
						break;

					case AAOABObjectAction.SetCampaignDialogDateRange:
						FromDate = Convert.ToString(MyCommand.GetParameter(ParameterName.FromDate.ToString()));
						ToDate = Convert.ToString(MyCommand.GetParameter(ParameterName.ToDate.ToString()));
						break;
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Gives the display strings of the six actions offered for image or mouse steps, in this
		/// order. It returns null if any lookup throws.
		/// </summary>
		public List<string> GetActionForImageOrMouse()
		{
			List<string> acts = new List<string>();
			try
			{
				acts.Add(StringEnum.GetStringValue(AAOABObjectAction.MouseClick));
				acts.Add(StringEnum.GetStringValue(AAOABObjectAction.MouseMove));
				acts.Add(StringEnum.GetStringValue(AAOABObjectAction.MouseMoveBy));
				acts.Add(StringEnum.GetStringValue(AAOABObjectAction.MouseWheel));
				acts.Add(StringEnum.GetStringValue(AAOABObjectAction.MouseAction));
				acts.Add(StringEnum.GetStringValue(AAOABObjectAction.SendKeys));
				return acts;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Keeps a non-empty stored BrowserUsed as it is. Otherwise a Window source is resolved
		/// from the window definition and every other source from the avatar. Any exception is
		/// swallowed, so the parameter may stay unset.
		/// </summary>
		public void SetBrowserType()
		{
			try
			{
				try
				{ BrowserUsed = Convert.ToString(MyCommand.GetParameter(ParameterName.BrowserUsed.ToString())); }
				catch { BrowserUsed = string.Empty; }
				if (!string.IsNullOrEmpty(BrowserUsed))
					return;

				string optimizationMode = Convert.ToString(MyCommand.GetParameter(ParameterName.CmdOpt.ToString()));
				CommandSource = (CommandSourceType)Enum.Parse(typeof(CommandSourceType), String.IsNullOrEmpty(optimizationMode) ? "None" : optimizationMode);
				if (CommandSource != CommandSourceType.Window)
					SetBrowserFromAvatar();
				else
					SetBrowserFromWindowDef();
			}
			catch
			{ }
		}

		/// <summary>
		/// True only when BrowserUsed equals "java" in any letter case and the deserialized object
		/// info also reports Java technology. Every other case, including a thrown exception, gives
		/// false.
		/// </summary>
		public bool IsNonCBSCommand()
		{
			try
			{
				try
				{ BrowserUsed = Convert.ToString(MyCommand.GetParameter(ParameterName.BrowserUsed.ToString())); }
				catch { BrowserUsed = string.Empty; }
				if (BrowserUsed.ToLower().Equals("java"))
				{
					SMARTInfoDeserialize(Convert.ToString(MyCommand.GetParameter(ParameterName.ObjInfo.ToString())), false);
					if (this.Technology == AAOABTechnologyType.Java)
						return true;
				}
			}
			catch
			{ return false; }
			return false;
		}

		/// <summary>
		/// Returns true only when the global avatar file is not open and at least one of isChk1,
		/// createdNew or isChk2 is true. Every later branch returns false, so checkAccess does not
		/// change the result. For example, (false, true) with the file closed gives true.
		/// </summary>
		private bool CheckSmartAvatarAccess(bool checkAccess, bool isChk1, bool isChk2 = false)
		{
			bool createdNew;
			Mutex chkAvatar = new Mutex(false, "ARMForm.Mutex", out createdNew);
			try
			{
				if (!Routines.IsGlobalAvatarFileOpened())
				{
					if (isChk1 || createdNew || isChk2)
						return true;
				}
				if (!checkAccess)
					return false;
				if (!createdNew)
					return false;
				return false;
			}
			finally
			{
				// Releases this process's handle to the named mutex on every exit path. The mutex
				// is never waited on.
				chkAvatar.SafeWaitHandle.Dispose();
			}
		}

		/// <summary>
		/// Sets BrowserUsed to the application type of the avatar entry's first child node. Nothing
		/// is written when no bridge is opened, the ID is not found, or the node chain holds a
		/// null.
		/// </summary>
		private void SetBrowserFromAvatar()
		{
			try
			{
				AAAvatarAccessBridge.AvatarAccessBridge avtBridge = null;
				AvatarId = Convert.ToString(MyCommand.GetParameter(ParameterName.AvtId.ToString()));
				if (CommandSource == CommandSourceType.LocalAvatar)
				{
					avtBridge = new AAAvatarAccessBridge.AvatarAccessBridge(MyCommand.ParentTask.LocalAvatar);
				}
				else if (CommandSource == CommandSourceType.GlobalAvatar && System.IO.File.Exists(Routines.GetGlobalAvatarFilePath()))
				{
					// A global avatar is opened only when its file exists and the access check
					// passes. Because isChk1 is true, the check passes whenever the global avatar
					// file is not already open.
					if (CheckSmartAvatarAccess(false, true))
						avtBridge = new AAAvatarAccessBridge.AvatarAccessBridge(new Automation.Core.CommonFiles.Avatar.AvatarFile(Routines.GetGlobalAvatarFilePath()));
				}
				if (avtBridge != null)
				{
					AAAvatarAccessBridge.AvatarInfo avtInfo = avtBridge.GetAvatarInfoFromID(AvatarId);
					if (avtInfo != null && avtInfo.FirstChild != null && avtInfo.FirstChild.objNode != null)
					{
						MyCommand.SetParameter(ParameterName.BrowserUsed.ToString(), avtInfo.FirstChild.objNode.Technology.applicationType);
					}
				}
			}
			catch
			{ }
		}

		/// <summary>
		/// Exceptions here, such as a window indicator that does not resolve, are not caught in
		/// this method; SetBrowserType's catch absorbs them.
		/// </summary>
		private bool SetBrowserFromWindowDef()
		{
			string windowInd = Convert.ToString(MyCommand.GetParameter(ParameterName.WndInd.ToString()));
			Automation.Core.TaskModel.WindowModel.WindowStructure windowStructure = MyCommand.ParentTask.Windows.GetWindow(Automation.Core.TaskModel.WindowModel.Indicator.Parse(windowInd));
			AAOABApplicationType appType = AAOABApplicationType.none;
			// Matches the executable name at the end of the path, ignoring case. For example,
			// "...\Application\CHROME.EXE" gives Chrome, while "chrome.exe" with no backslash
			// before it matches nothing.
			if (windowStructure.ApplicationPath.ToLower().EndsWith(@"\iexplore.exe"))
			{
				appType = AAOABApplicationType.IE;
			}
			else if (windowStructure.ApplicationPath.ToLower().EndsWith(@"\firefox.exe"))
			{
				appType = AAOABApplicationType.Firefox;
			}
			else if (windowStructure.ApplicationPath.ToLower().EndsWith(@"\chrome.exe"))
			{
				appType = AAOABApplicationType.Chrome;
			}

			// When the path names no known browser, an object whose properties include any HTML
			// tag row is treated as IE. A failed count leaves rowCount at 0.
			if (appType == AAOABApplicationType.none)
			{
				SMARTInfoDeserialize(Convert.ToString(MyCommand.GetParameter(ParameterName.ObjInfo.ToString())), false);
				int rowCount = 0;
				try
				{
					rowCount = PropertyInfoTable.AsEnumerable()
							.Where(a => a.Field<String>("Property").StartsWith(PropertiesName.HtmlTag.ToString()))
							.Count();
				}
				catch
				{ }
				if (rowCount > 0)
				{
					appType = AAOABApplicationType.IE;
				}
			}
			// Written even when the type is still none, so a later SetBrowserType call finds a
			// non-empty value and returns early.
			MyCommand.SetParameter(ParameterName.BrowserUsed.ToString(), appType);
			return true;
		}

	}
}
