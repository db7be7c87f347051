/*
 * Plays one recorded menu action. After the base validity check, the name in base.Action selects a
 * call on base.mwcObject, with base.SetTextValue as its argument where one is needed. The three
 * Get actions store their result in base.GetReturnValue and also return it. Select and click
 * actions return an empty string unless they throw, in which case the exception message is
 * returned.
 */
namespace MenuActions
{
    using Automation.Common;
    using System;
    using TA.Primer.MWC;

    internal class MenuActionPlayer : MWCAAPlayer
    {
        /// <summary>
        ///  This function plays the specified action
        /// </summary>
        /// <param name="isWindowRecording">True for window recording</param>
        /// <returns>Empty string if operation is successful</returns>
        public override string PlayAction(bool isWindowRecording)
        {
            string ePlayer_PlayAction = string.Empty;
            try
            {
                // A failed validity check ends playback with the empty string, the same value a
                // successful action returns.
                if (!this.IsValidPerformAction(isWindowRecording))
                {
                    return ePlayer_PlayAction;
                }

                // An Action that matches no case falls through and returns the empty string.
                switch (base.Action)
                {
                    case "GetItemList":
                        ePlayer_PlayAction = base.mwcObject.PerformGetTotalItemMenu();
                        base.GetReturnValue = ePlayer_PlayAction;
                        break;

                    case "GetSelectedIndex":
                        ePlayer_PlayAction = base.mwcObject.PerformGetSelectedIndexMenu(base.SetTextValue);
                        base.GetReturnValue = ePlayer_PlayAction;
                        break;

                    case "GetSelectedText":
                        // SetTextValue must hold an integer here; text such as "abc" raises
                        // FormatException, whose message becomes the result.
                        ePlayer_PlayAction = base.mwcObject.PerformGetSelectedTextMenu(Convert.ToInt32(base.SetTextValue));
                        base.GetReturnValue = ePlayer_PlayAction;
                        break;

                    case "SelectByIndex":
                        base.mwcObject.PerformSelectByIndexMenu(Convert.ToInt32(base.SetTextValue));
                        break;

                    case "SelectByText":
                        base.mwcObject.PerformSelectByTextMenu(base.SetTextValue);
                        break;

                    // The three click actions differ only in the code passed: 1 for click, 2 for
                    // right click and 3 for double click.
                    case "MouseClick":
                        base.mwcObject.PerformMouseClick(1);
                        break;

                    case "MouseRightClick":
                        base.mwcObject.PerformMouseClick(2);
                        break;

                    case "MouseDoubleClick":
                        base.mwcObject.PerformMouseClick(3);
                        break;
                }
            }
            catch (Exception exp)
            {
                ePlayer_PlayAction = exp.Message;
            }
            return ePlayer_PlayAction;
        }

    }
}
