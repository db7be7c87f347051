// Stand-in for the UI-automation engine that finds and drives one control of another program
// (Automation.CBTExecution.AccessibilityObject.AAAutomation). This machine has no Windows UI
// automation: every lookup finds nothing and every action throws, so a player reports the
// action as failed with this message.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Automation.CBTExecution.AccessibilityObject
{
    public class AAAutomation
    {
        private const string NoObject = "No UI automation on this machine: there is no object to act on.";

        public void SetObjectDetail(SortedList objectDetail)
        {
        }

        public bool GetObjectFromPoint(int x, int y)
        {
            return false;
        }

        public bool GetObjectByPath(List<PathStruct> path, IntPtr hWnd)
        {
            return false;
        }

        public bool GetElementToPlay(IntPtr hWnd, string controlType, string automationId)
        {
            return false;
        }

        public bool GetObjectBySearchAll(IntPtr hWnd)
        {
            return false;
        }

        public bool GetControlByHwnd(string windowName, int index)
        {
            return false;
        }

        public string PerformGetCheckBoxStatus() { throw new InvalidOperationException(NoObject); }
        public string PerformCheck() { throw new InvalidOperationException(NoObject); }
        public string PerformUncheck() { throw new InvalidOperationException(NoObject); }
        public string PerformToggle() { throw new InvalidOperationException(NoObject); }
        public void PerformMouseClick(int button) { throw new InvalidOperationException(NoObject); }
        public string PerformGetTotalItemMenu() { throw new InvalidOperationException(NoObject); }
        public string PerformGetSelectedIndexMenu(string text) { throw new InvalidOperationException(NoObject); }
        public string PerformGetSelectedTextMenu(int index) { throw new InvalidOperationException(NoObject); }
        public void PerformSelectByIndexMenu(int index) { throw new InvalidOperationException(NoObject); }
        public void PerformSelectByTextMenu(string text) { throw new InvalidOperationException(NoObject); }
        public string PerformGetTotalItemTab() { throw new InvalidOperationException(NoObject); }
        public string PerformGetSelectedIndexTab() { throw new InvalidOperationException(NoObject); }
        public string PerformGetSelectedTextTab() { throw new InvalidOperationException(NoObject); }
        public void PerformSelectByIndexTab(int index) { throw new InvalidOperationException(NoObject); }
        public void PerformSelectByTextTab(string text) { throw new InvalidOperationException(NoObject); }
    }
}
