// Stand-in for one step of a control's path in the UI-automation engine
// (Automation.CBTExecution.AccessibilityObject.PathStruct). Nothing reads its fields, and the
// stand-in AAAutomation finds nothing by path, so it has none.
namespace Automation.CBTExecution.AccessibilityObject
{
    public struct PathStruct
    {
    }
}
