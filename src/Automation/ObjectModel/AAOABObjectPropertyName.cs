namespace Automation.ObjectModel
{
    /// <summary>
    /// Names of an object's attributes and properties. An AAObject's fixed fields map to the
    /// attributes by these names; the string value is the name shown in the property grid and
    /// stored in recordings.
    /// </summary>
    public enum AAOABObjectPropertyName
    {
        Class,
        Parent,
        [StringValue("Window")]
        WindowTitle,
        Type,
        Value,
        Name,
        [StringValue("Action")]
        DefaultAction,
        Left,
        Top,
        Width,
        Height,
        Index,
        Description,
        States,
        ClickX,
        ClickY,
        Path,
        Content,
        DefaultName,
        DescMatch,
        HasOwnBrowser,
        Id,
        ItemName,
        ItemValue,
        Label,
        TypeMode,
        UValue,
        X,
        Y
    }
}
