/*
 * Runs the TOCR engine on its own, with no task around it. ExtractText returns an error string,
 * empty on success, and hands the recognised text back through its out parameter. Each test
 * deletes its temporary file in a finally block.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using OcrCommands;
using Xunit;

namespace TA.Player.Tests.Ocr
{
    public class TocrCaptureTests
    {
        [Fact]
        public void ReadsTheTextDrawnInAnImage()
        {
            // A GUID file name keeps parallel runs from sharing an image.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            using (Bitmap image = new Bitmap(600, 120))
            using (Graphics g = Graphics.FromImage(image))
            using (Font font = new Font(FontFamily.GenericSansSerif, 40))
            {
                g.Clear(Color.White);
                g.DrawString("Invoice 4711", font, Brushes.Black, 20, 25);
                image.Save(path, ImageFormat.Png);
            }
            try
            {
                string error = new TocrCapture().ExtractText(path, out string text);

                Assert.Equal("", error);
                // Trim allows for whitespace or line breaks that the engine adds around the
                // recognised text.
                Assert.Equal("Invoice 4711", text.Trim());
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void AFileThatIsNoImageGivesTheEngineError()
        {
            // GetTempFileName creates an empty file, which exists but holds no image.
            string path = Path.GetTempFileName();
            try
            {
                string error = new TocrCapture().ExtractText(path, out string text);

                Assert.NotEqual("", error);
                Assert.Equal("", text);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
