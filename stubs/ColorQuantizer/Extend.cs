// Replacement for the Extend extension methods of the SimplePaletteQuantizer source library (not
// on NuGet): AddColorsToQuantizer and ChangePixelFormat, over GDI+ LockBits.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace PdfPageTools
{
    public static class Extend
    {
        /// <summary>Adds every pixel of the image to the quantizer.</summary>
        public static void AddColorsToQuantizer(this Image image, IColorQuantizer quantizer)
        {
            foreach (int argb in ReadPixels(image))
            {
                quantizer.AddColor(Color.FromArgb(argb));
            }
        }

        /// <summary>
        /// A copy of the image in the pixel format: an indexed format takes the quantizer's palette
        /// (2, 16 or 256 colours), any other is drawn as it is.
        /// </summary>
        public static Image ChangePixelFormat(this Image image, PixelFormat targetFormat, IColorQuantizer quantizer)
        {
            Bitmap result = new Bitmap(image.Width, image.Height, targetFormat);
            int bits = Image.GetPixelFormatSize(targetFormat);
            if ((targetFormat & PixelFormat.Indexed) == 0)
            {
                using (Graphics graphics = Graphics.FromImage(result))
                {
                    graphics.DrawImage(image, 0, 0, image.Width, image.Height);
                }
                return result;
            }
            List<Color> colors = quantizer.GetPalette(1 << bits);
            ColorPalette palette = result.Palette;
            for (int i = 0; i < colors.Count; i++)
            {
                palette.Entries[i] = colors[i];
            }
            result.Palette = palette;

            int[] pixels = ReadPixels(image);
            BitmapData data = result.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.WriteOnly, targetFormat);
            byte[] row = new byte[data.Stride];
            for (int y = 0; y < image.Height; y++)
            {
                System.Array.Clear(row, 0, row.Length);
                for (int x = 0; x < image.Width; x++)
                {
                    int index = quantizer.GetPaletteIndex(Color.FromArgb(pixels[y * image.Width + x]));
                    int bit = x * bits;
                    row[bit / 8] |= (byte)(index << (8 - bits - bit % 8));
                }
                Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, row.Length);
            }
            result.UnlockBits(data);
            return result;
        }

        private static int[] ReadPixels(Image image)
        {
            using (Bitmap bitmap = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.DrawImage(image, 0, 0, image.Width, image.Height);
                }
                BitmapData data = bitmap.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                int[] pixels = new int[image.Width * image.Height];
                for (int y = 0; y < image.Height; y++)
                {
                    Marshal.Copy(data.Scan0 + y * data.Stride, pixels, y * image.Width, image.Width);
                }
                bitmap.UnlockBits(data);
                return pixels;
            }
        }
    }
}
