// Stand-in for the engine that reads a live UI object's search criteria, path and states
// (Automation.ObjectAccessibility.AAObjectAccessibility). This machine has no Windows UI
// automation: it adds no criteria and reads an empty path and empty states. Built into the
// program (TA.Player.csproj), since it uses the program's object model.
using System;
using Automation.ObjectModel;

namespace Automation.ObjectAccessibility
{
    public class AAObjectAccessibility
    {
        public AAOABTechnology AccessibilityTechnology { get; set; }
        public bool IsJava64BitFlag { get; set; }

        /// <summary>
        /// Adds nothing to the node's search criteria.
        /// </summary>
        public void UpdateSearchCriteria(AAObjectNode node)
        {
        }

        public string GetObjectPath(AAObjectNode node)
        {
            return string.Empty;
        }

        public string GetObjectStates(AAObjectNode node, IntPtr hWnd)
        {
            return string.Empty;
        }
    }
}
