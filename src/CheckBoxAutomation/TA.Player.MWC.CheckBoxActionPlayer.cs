/*
 * Plays a recorded check box action on the wrapped control. After validation, it compares Action
 * with strings loaded by numeric key to read the status, set it from CheckBoxStatus, or click with
 * argument 1, 2 or 3. It returns the result text, or an exception's message.
 */
using System;
using System.Windows.Automation;
using System.Windows.Forms;

using TA.Primer.MWC;



// BEGIN NAMESPACE
namespace CheckBoxAutomation
// END NAMESPACE
{
	// BEGIN TOOL CLASS
	internal class CheckBoxActionPlayer : TA.Primer.MWC.MWCAAPlayer
	// END TOOL CLASS DECLARATION
	
	{
		#region Perform Function
		
		// BEGIN FUNCTION
		public override string PlayAction(bool dryRun)
		// END FUNCTION
		{
			
			String strResults = string.Empty;
			
try
			{
				// A failed validation returns the empty string and performs nothing.
				if (!IsValidPerformAction(dryRun))
				{
					return strResults;
				}
				
				string action = Action;
				if (action == Payload.Core.PayloadLoader.LoadConfigString(95464))
				{
					strResults = mwcObject.PerformGetCheckBoxStatus();
					
					// Only the status read stores its result in GetReturnValue.
					GetReturnValue = strResults;
				}
				else if (action == Payload.Core.PayloadLoader.LoadConfigString(95508))
				{
					// A CheckBoxStatus matching none of the three keys performs nothing and
					// returns empty.
					string checkBoxStatus = CheckBoxStatus;
					if (checkBoxStatus == Payload.Core.PayloadLoader.LoadConfigString(95630))
					{
						strResults = mwcObject.PerformCheck();
					}
					else if (checkBoxStatus == Payload.Core.PayloadLoader.LoadConfigString(95644))
					{
						strResults = mwcObject.PerformUncheck();
					}
					else if (checkBoxStatus == Payload.Core.PayloadLoader.LoadConfigString(95662))
					{
						strResults = mwcObject.PerformToggle();
					}
				}
				else if (action == Payload.Core.PayloadLoader.LoadConfigString(95552))
				{
					// The click branches return empty because no click result is kept.
					mwcObject.PerformMouseClick(1);
				}
				else if (action == Payload.Core.PayloadLoader.LoadConfigString(95576))
				{
					mwcObject.PerformMouseClick(2);
				}
				else if (action == Payload.Core.PayloadLoader.LoadConfigString(95602))
				{
					mwcObject.PerformMouseClick(3);
				}
			}
			
catch (Exception ex)
			{
				
// Errors become the returned text instead of being rethrown.
strResults = ex.Message;
			}
			
return strResults;
		}
		
#endregion

	}
	// END TOOL CLASS
}
