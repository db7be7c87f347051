namespace TA.EditorX.UI.Common_Files
{
    /// <summary>
    /// Compressions for TIFF page images; the command names one by its member name.
    /// </summary>
    public enum TiffCompressions
    {
        None,
        LZW,
        RLE,
        CCITTGroup3,
        CCITTGroup4
    }
}
