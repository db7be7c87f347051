// Replacement for TocrCapture, the wrapper of the TOCR OCR engine (Windows only). It hands the
// image to Debian's tesseract-ocr (`tesseract <image> stdout`) and gives back the text it reads.
using System.Diagnostics;
using System.Text;

namespace OcrCommands
{
    public class TocrCapture
    {
        /// <summary>
        /// Reads the text in the image file. Returns "" on success, otherwise the engine's error
        /// text; text is what was read ("" when the image holds none).
        /// </summary>
        public string ExtractText(string imagePath, out string text)
        {
            ProcessStartInfo start = new ProcessStartInfo("tesseract", "\"" + imagePath + "\" stdout -c page_separator=");
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            start.StandardOutputEncoding = Encoding.UTF8;
            using (Process tesseract = Process.Start(start))
            {
                var error = tesseract.StandardError.ReadToEndAsync();
                text = tesseract.StandardOutput.ReadToEnd();
                tesseract.WaitForExit();
                if (tesseract.ExitCode != 0)
                {
                    text = string.Empty;
                    return error.Result.Trim();
                }
            }
            return string.Empty;
        }
    }
}
