using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using PdfPageTools;
using QuickPDFDLL0816;

namespace eNDvaTE9RElms8ERAGD
{
    /// <summary>
    /// Renders PDF pages to images and converts them between colour depths for the PDF image
    /// export.
    /// </summary>
    internal class ImageConverter
    {
        /// <summary>
        /// Renders a page of the library's selected document at the resolution.
        /// </summary>
        public Image RenderPage(PDFLibrary library, int page, int dpi)
        {
            // Option 5 asks the library for a PNG image.
            return new Bitmap(new MemoryStream(library.RenderPageToString(dpi, page, 5)));
        }

        /// <summary>
        /// Two colours, the page's most frequent ones (black and white for a text page).
        /// </summary>
        public Image ConvertTo1bpp(Bitmap image)
        {
            return Quantize(image, PixelFormat.Format1bppIndexed);
        }

        /// <summary>
        /// A 16-colour palette built from the page's own colours.
        /// </summary>
        public Image ConvertTo4bppOptimized(Bitmap image)
        {
            return Quantize(image, PixelFormat.Format4bppIndexed);
        }

        /// <summary>
        /// A 256-colour palette built from the page's own colours.
        /// </summary>
        public Image ConvertTo8bppOptimized(Bitmap image)
        {
            return Quantize(image, PixelFormat.Format8bppIndexed);
        }

        /// <summary>
        /// A 24-bit copy at the image's resolution (a new Mono bitmap has none, which GDI+ refuses to
        /// copy onto another).
        /// </summary>
        public Bitmap ConvertTo24bppOptimized(Bitmap image)
        {
            Bitmap result = (Bitmap)Extend.ChangePixelFormat(image, PixelFormat.Format24bppRgb, null);
            result.SetResolution(image.HorizontalResolution, image.VerticalResolution);
            return result;
        }

        /// <summary>
        /// Saves the image as a black and white TIFF with the compression. The pixels are set
        /// black or white in a 24-bit image, since Mono's GDI+ cannot write 1-bit TIFF files.
        /// </summary>
        public void ConvertToBlackWhite(string path, Bitmap image, EncoderValue compression)
        {
            Bitmap blackWhite = ConvertTo24bppOptimized(image);
            BitmapData data = blackWhite.LockBits(new Rectangle(0, 0, blackWhite.Width, blackWhite.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            byte[] pixels = new byte[data.Stride * data.Height];
            Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
            for (int y = 0; y < data.Height; y++)
            {
                for (int i = y * data.Stride; i < y * data.Stride + data.Width * 3; i += 3)
                {
                    // Brightness as GDI+ measures it: the mean of the largest and smallest channel.
                    int brightness = (System.Math.Max(pixels[i], System.Math.Max(pixels[i + 1], pixels[i + 2])) + System.Math.Min(pixels[i], System.Math.Min(pixels[i + 1], pixels[i + 2]))) / 2;
                    pixels[i] = pixels[i + 1] = pixels[i + 2] = (byte)(brightness < 128 ? 0 : 255);
                }
            }
            Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
            blackWhite.UnlockBits(data);
            blackWhite.SetResolution(image.HorizontalResolution, image.VerticalResolution);
            EncoderParameters parameters = new EncoderParameters(1);
            parameters.Param[0] = new EncoderParameter(Encoder.Compression, (long)compression);
            blackWhite.Save(path, Codec(ImageFormat.Tiff), parameters);
            blackWhite.Dispose();
        }

        public void JpegSave(string path, Bitmap image, int quality)
        {
            EncoderParameters parameters = new EncoderParameters(1);
            parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)quality);
            image.Save(path, Codec(ImageFormat.Jpeg), parameters);
        }

        private static Image Quantize(Bitmap image, PixelFormat format)
        {
            IColorQuantizer quantizer = new PaletteQuantizer();
            Extend.AddColorsToQuantizer(image, quantizer);
            return Extend.ChangePixelFormat(image, format, quantizer);
        }

        private static ImageCodecInfo Codec(ImageFormat format)
        {
            return ImageCodecInfo.GetImageEncoders().First(codec => codec.FormatID == format.Guid);
        }
    }
}
