namespace Automation.ObjectModel
{
    /// <summary>
    /// Why an action failed.
    /// </summary>
    public enum AAOABErrorCode
    {
        Unknown,
        InvalidIndex,
        PropertyNotApplicable,
        InSuffInfoToExecute,
        InvalidActionDataInput,
        DateConversionError
    }
}
