/*
 * Plays OCR and capture-text steps in tasks and checks what each failure leaves: the step's error
 * text, an empty $Msg$ and exit code 1. File steps get an image drawn on disk, a missing file or a
 * text file. URL steps are served by a local HttpListener running on a thread of its own. Window
 * steps name a window title that cannot be found or that is empty. Each case that gets past its
 * checks ends at the engine, which reports that it could not capture the text.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using TA.Player.Properties;
using Xunit;

namespace TA.Player.Tests.Ocr
{
    /// <summary>
    /// OCR and text-capture steps played in a task (window 1 "Untitled - Notepad", output variable
    /// $Msg$). OCR parameters read through hidden names are named by their keys. The engine's name
    /// is a hidden setting that is not the TOCR one, so the image goes to the COM engine, which
    /// Mono cannot create: the step then reports that it could not capture the text.
    /// </summary>
    public class OcrStepTests : TaskFiles
    {
        /// <summary>
        /// Error shared by the region steps and the capture-text actions when the Notepad title
        /// matches no window.
        /// </summary>
        private const string NotFound = "Window \"Untitled - Notepad\" was not found.";

        /// <summary>
        /// Builds an OCR step from four fixed strings, two key/value pairs with $Msg$ as the last
        /// value, followed by the caller's pairs. For example, OcrStep("ocr file", "e7Bg", path)
        /// passes six strings to Step.
        /// </summary>
        private static string OcrStep(string name, params string[] parameters)
        {
            string[] all = new string[parameters.Length + 4];
            new[] { "eBee", "True", "eBe8", "$Msg$" }.CopyTo(all, 0);
            parameters.CopyTo(all, 4);
            return Step(Constants.SE_Ocr, name, all);
        }

        /// <summary>
        /// Draws "Invoice 4711" in black on a white 600 by 120 PNG under the test folder and
        /// returns the file's bytes, so the URL tests can serve the same image.
        /// </summary>
        private byte[] DrawImage(string file)
        {
            using (Bitmap image = new Bitmap(600, 120))
            using (Graphics g = Graphics.FromImage(image))
            using (Font font = new Font(FontFamily.GenericSansSerif, 40))
            {
                g.Clear(Color.White);
                g.DrawString("Invoice 4711", font, Brushes.Black, 20, 25);
                image.Save(PathOf(file), ImageFormat.Png);
            }
            return File.ReadAllBytes(PathOf(file));
        }

        /// <summary>
        /// Every failure is checked the same way: the step's error text, an output variable left
        /// empty and exit code 1.
        /// </summary>
        private void AssertFails(ConcreteTaskExecutor executor, string error)
        {
            Assert.Equal(error, executor.TaskErrorText);
            Assert.Equal("", executor.FindVariableValue("$Msg$"));
            Assert.Equal(1, Program.ExitCode);
        }

        [Fact]
        public void FileStepHandsTheImageToTheEngine()
        {
            DrawImage("text.png");

            // The PNG passes the path, existence and extension checks, so the only error left is
            // the engine's.
            AssertFails(PlayTask(null, OcrStep("ocr file", "e7Bg", PathOf("text.png"))), GlobalResources.OCRUnableToCaptureText);
        }

        [Fact]
        public void FileStepRefusesAnEmptyPathAMissingFileAndAnotherType()
        {
            File.WriteAllText(PathOf("text.txt"), "Invoice 4711");

            // The checks run in this order: empty path, then missing file, then extension.
            // text.txt exists, so only its extension is refused.
            AssertFails(PlayTask(null, OcrStep("ocr file", "e7Bg", "")), GlobalResources.OCREmptyFilePath);
            AssertFails(PlayTask(null, OcrStep("ocr file", "e7Bg", PathOf("none.png"))), string.Format(GlobalResources.OCRFileNotFound, PathOf("none.png")));
            AssertFails(PlayTask(null, OcrStep("ocr file", "e7Bg", PathOf("text.txt"))), GlobalResources.OCRInvalidExtension);
        }

        /// <summary>
        /// Serves the body with the status on a free loopback port while the URL step plays;
        /// gives the step's error and the number of requests served.
        /// </summary>
        private string PlayUrlStep(string file, int status, byte[] body, out int requests)
        {
            // Binding to port 0 lets the system pick a free port. The listener is stopped at once
            // so that HttpListener can take the same port for the URL prefix.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();
            int served = 0;
            using (HttpListener server = new HttpListener())
            {
                server.Prefixes.Add(url);
                server.Start();
                // Answers every request with the same status and body and counts it. Closing the
                // listener at the end of the using block makes GetContext throw
                // HttpListenerException, which ends the loop.
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            HttpListenerContext context = server.GetContext();
                            served++;
                            context.Response.StatusCode = status;
                            context.Response.OutputStream.Write(body, 0, body.Length);
                            context.Response.Close();
                        }
                    }
                    catch (HttpListenerException)
                    {
                    }
                }).Start();
                ConcreteTaskExecutor executor = PlayTask(null, OcrStep("ocr url", "e7B3", url + file));
                Assert.Equal("", executor.FindVariableValue("$Msg$"));
                // The count is read after the step has finished playing, so it covers every
                // request the step made.
                requests = served;
                return executor.TaskErrorText;
            }
        }

        [Fact]
        public void UrlStepDownloadsTheImageForTheEngine()
        {
            int requests;

            Assert.Equal(GlobalResources.OCRUnableToCaptureText, PlayUrlStep("text.png", 200, DrawImage("text.png"), out requests));
            // Exactly one request shows that the step downloads the image once before handing it
            // to the engine.
            Assert.Equal(1, requests);
        }

        [Fact]
        public void UrlStepReportsAMissingPageContentThatIsNoImageAndAnotherType()
        {
            int requests;

            // A 404 gives error text that starts with a fixed prefix followed by the requested
            // URL.
            Assert.StartsWith("ebiahttp://127.0.0.1:", PlayUrlStep("none.png", 404, new byte[0], out requests));
            Assert.NotEqual("", PlayUrlStep("page.png", 200, Encoding.ASCII.GetBytes("<html></html>"), out requests));
            Assert.Equal(GlobalResources.OCRInvalidExtension, PlayUrlStep("page.html", 200, new byte[0], out requests));
            // requests holds only the last call's count. The ".html" URL is refused with no
            // request served, so the extension check comes before any download.
            Assert.Equal(0, requests);
        }

        [Theory]
        [InlineData("ocr absolute region", "Untitled - Notepad", NotFound)]
        [InlineData("ocr region", "Untitled - Notepad", NotFound)]
        [InlineData("ocr region", "", "The window title or application name is empty.")]
        public void WindowStepsLookTheWindowUp(string name, string title, string error)
        {
            // The region steps take a title and four numbers, each behind a key. An empty title
            // gets its own message before any window lookup, and a title that matches no window
            // gets NotFound.
            AssertFails(PlayTask(null, OcrStep(name, "eBe", title, "ewzy", "1", "ew5z", "0", "ew54", "100", "ew6s", "50", "ew7k", "0")), error);
        }

        /// <summary>
        /// Each action looks the window up before its engine (1, TextCaptureX and GetAAText, for
        /// the parameter named by the hidden 91232) runs.
        /// </summary>
        [Theory]
        [InlineData("capturecontrol")]
        [InlineData("capturefullwindow")]
        [InlineData("readwindow")]
        public void CaptureTextActionsReportTheWindowNotFound(string name)
        {
            AssertFails(PlayTask(null, Step(Constants.SE_CaptureText, name, "appendData", "False", "skipSpecialChar", "False",
                "imageIdentificationText", "$Msg$", "imageConstant", "1", "91232", "1",
                "capX", "0", "capY", "0", "capHeight", "50", "capWidth", "100")), NotFound);
        }
    }
}
