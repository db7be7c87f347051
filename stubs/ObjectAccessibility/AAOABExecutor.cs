// Stand-in for the engine that plays an action on a UI object or a browser
// (Automation.ObjectAccessibility.AAOABExecutor). This machine has no Windows UI automation:
// every action acts on nothing and answers a failed result. Built into the program
// (TA.Player.csproj), since it uses the program's object model.
using Automation.ObjectModel;

namespace Automation.ObjectAccessibility
{
    public class AAOABExecutor
    {
        public bool IsJava64BitFlag { get; set; }
        public string objectMapperFile;
        public string JavaScriptFile;
        public int ExecutorWait;

        /// <summary>
        /// Acts on nothing: always a failed result.
        /// </summary>
        public AAOABResult Execute(AAObjectNode node, AAOABObjectAction action, string firstValue, string secondValue)
        {
            return new AAOABResult(false);
        }

        /// <summary>
        /// Acts on nothing: always a failed result.
        /// </summary>
        public AAOABResult Execute(AAOABApplicationType application, AAOABObjectAction action, string firstValue, string secondValue)
        {
            return new AAOABResult(false);
        }
    }
}
