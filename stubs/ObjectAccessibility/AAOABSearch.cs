// Stand-in for the engine that searches another program's window for a recorded UI object
// (Automation.ObjectAccessibility.AAOABSearch). This machine has no Windows UI automation: the
// search finds nothing. Built into the program (TA.Player.csproj), since it uses the program's
// object model.
using System;
using Automation.ObjectModel;

namespace Automation.ObjectAccessibility
{
    public class AAOABSearch
    {
        public bool IsJava64BitFlag { get; set; }
        public bool IsObjectProperties { get; set; }
        public string objectMapperFile;
        public string JavaScriptFile;
        public short Executewait;

        public AAOABSearch(AAOABTechnology technology)
        {
        }

        /// <summary>
        /// Finds nothing: always null.
        /// </summary>
        public AAObjectNode SearchObject(IntPtr hWnd, AAObject recorded, AAOABSearchCriteria criteria)
        {
            return null;
        }
    }
}
