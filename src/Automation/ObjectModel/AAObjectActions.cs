namespace Automation.ObjectModel
{
    /// <summary>
    /// The actions the recorder offers for a kind of object.
    /// </summary>
    public class AAObjectActions
    {
        /// <summary>
        /// Every object offers the mouse and value actions, as a push button does: click, double
        /// click, right click, capture value and assert value.
        /// </summary>
        /// <param name="objectType">Kind of object</param>
        /// <param name="technology">Technology it was captured with</param>
        /// <returns>The actions, in menu order</returns>
        public AAOABObjectAction[] GetActions(AAOABObjectType objectType, AAOABTechnologyType technology)
        {
            return new AAOABObjectAction[]
            {
                AAOABObjectAction.Click,
                AAOABObjectAction.DblClick,
                AAOABObjectAction.RightClick,
                AAOABObjectAction.CapturedValue,
                AAOABObjectAction.AssertValue
            };
        }
    }
}
