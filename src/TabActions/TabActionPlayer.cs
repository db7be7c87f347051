/*
 * Plays tab actions on the element held in mwcObject. The three read actions return their text and
 * also store it in GetReturnValue. The select and click actions return an empty string.
 */
using System;
using TA.Primer.MWC;

namespace TabActions
{
    class TabActionPlayer: MWCAAPlayer
    {
        public override string PlayAction(bool IsPerformAction)
        {
            string result = string.Empty;
            try
            {
                // Rejected actions return the empty result without touching the control.
                if (!IsValidPerformAction(IsPerformAction))
                    return result;

                switch (Action)
                {
                    case "GetTotalItems":
                        result = mwcObject.PerformGetTotalItemTab();
                        this.GetReturnValue = result;
                        break;
                    case "GetSelectedIndex":
                        result = mwcObject.PerformGetSelectedIndexTab();
                        this.GetReturnValue = result;
                        break;
                    case "GetSelectedText":
                        result = mwcObject.PerformGetSelectedTextTab();
                        this.GetReturnValue = result;
                        break;
                    case "SelectByIndex":
                        // A null SetTextValue converts to index 0; non-numeric text throws
                        // FormatException, whose message becomes the result.
                        mwcObject.PerformSelectByIndexTab(Convert.ToInt32(this.SetTextValue));
                        break;
                    case "SelectByText":
                        mwcObject.PerformSelectByTextTab(this.SetTextValue);
                        break;
                    case "Left-Click":
                        // Button codes follow the case labels: 1 for left, 2 for middle and 3 for
                        // right, and Drag is played as the same code-3 click.
                        mwcObject.PerformMouseClick(1);
                        break;
                    case "Middle-Click":
                        mwcObject.PerformMouseClick(2);
                        break;
                    case "Right-Click":
                    case "Drag":
                        mwcObject.PerformMouseClick(3);
                        break;
                }
            }
            catch (Exception ex)
            {
                // The message replaces the result, and GetReturnValue keeps whatever it held
                // before.
                result = ex.Message;
            }
            return result;
        }
    }
}
