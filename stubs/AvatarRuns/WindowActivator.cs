// Stand-in for the window activator that finds a task's windows among the desktop's windows
// and brings them to the front (AvatarRuns.WindowActivator). This machine has no Windows
// windows: it finds no window (zero handle, empty list) and activates nothing. Built into the
// program (TA.Player.csproj), since it uses the program's window model.
using System;
using System.Collections.Generic;
using Automation.Core.TaskModel.WindowModel;

namespace AvatarRuns
{
    public class WindowActivator
    {
        /// <summary>
        /// Takes the task executor the windows are looked up for; the stand-in does not use it.
        /// </summary>
        public void SetExecutor(object executor)
        {
        }

        /// <summary>
        /// Takes the task executor whose avatar windows are activated; the stand-in does not use it.
        /// </summary>
        public void eZ6hY6f8l(object executor)
        {
        }

        /// <summary>
        /// Finds no window: the handle is zero and there is no error text.
        /// </summary>
        public string GetMultipleWindow(WindowStructure window, bool isActivate, bool isRunWithSimilarWindows, bool isChildWindow, out IntPtr handle, bool isAType)
        {
            handle = IntPtr.Zero;
            return string.Empty;
        }

        /// <summary>
        /// Finds no child window.
        /// </summary>
        public List<IntPtr> GetMultipleChildWin(WindowStructure window)
        {
            return new List<IntPtr>();
        }

        public void ActivateWindow(IntPtr hWnd)
        {
        }

        public void SetActiveWindow(IntPtr hWnd)
        {
        }

        public void SetWindowHandler(IntPtr hWnd)
        {
        }

        public void eF23IxdaZ(IntPtr hWnd)
        {
        }
    }
}
