namespace TA.EditorX.UI.Common_Files
{
    /// <summary>
    /// Image formats a PDF page can be exported to; the command names one by its member name.
    /// </summary>
    public enum PDFImageType
    {
        TIFF,
        BMP,
        JPEG,
        GIF,
        PNG,
        WMF,
        EMF,
        EXIF
    }
}
