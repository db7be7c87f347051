namespace TA.EditorX.UI.Common_Files
{
    /// <summary>
    /// Colour depths for PDF page images; the command stores the member's number.
    /// </summary>
    public enum ColorFormat
    {
        Color32bit,
        Color24bit,
        Color16bit,
        Color8bit,
        Color4bit,
        Color1bit
    }
}
