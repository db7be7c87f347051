namespace Automation.ObjectModel
{
    /// <summary>
    /// Kinds of UI object, as recorded in an object's Type attribute.
    /// </summary>
    public enum AAOABObjectType
    {
        Button,
        ComboBox,
        DojoCombobox,
        GenericObject,
        JavaCombobox,
        ListView,
        Table,
        Textbox,
        WPFSltextbox,
        WPFTextbox,
        Word
    }
}
