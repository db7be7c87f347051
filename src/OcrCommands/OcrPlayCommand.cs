/*
 * Runs OCR steps for an automation player, reading the image from a window, a screen region of a
 * window, a local file or a URL. ReadAndPlayCommand reads the step's parameters and picks a path
 * by command name. Each path leaves a temporary image at tempImagePath and then calls
 * RecognizeText. RecognizeText uses either a locally installed engine or a late-bound COM
 * component, then stores the text in a task variable or hands it to a reporter. The image and temp
 * path are shared instance fields, so each extraction overwrites them and cleans them up in its
 * own finally block.
 */
using Automation.Common;
using Automation.Common.Configuration;
using Automation.Core.TaskModel.CommandModel;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using TA.Player;
using TA.Player.Properties;

namespace OcrCommands
{
	class OcrPlayCommand : PlayCommand
    {
        /// <summary>
        /// File extensions accepted by both PrepareImageFile and DownloadImage; a source whose
        /// extension is not in this list fails with OCRInvalidExtension before any image is read.
        /// </summary>
        private readonly string[] allowedExtensions;
        /// <summary>
        /// Working bitmap shared by the capture and conversion paths; each path disposes it and
        /// usually sets it back to null, and ExtractFileText uses a non-null value to tell that it
        /// made a temporary copy.
        /// </summary>
        private Bitmap capturedImage;
        /// <summary>
        /// Path of the image handed to the recognizer; for a file that needs no conversion it is
        /// the user's own file, so it must not be deleted in that case.
        /// </summary>
        private string tempImagePath;

        #region Local Properties

        /// <summary>
        /// Resolved file path or URL for the file and URL commands, after task variables are
        /// substituted.
        /// </summary>
        private string sourcePath;
        public string TargetName { get { return targetName; } set { targetName = value; } }
        private string targetName;
        public string WindowClassName { get { return windowClassName; } set { windowClassName = value; } }
        private string windowClassName;
        public string ExpectedText { get { return expectedText; } set { expectedText = value; } }
        private string expectedText;
        public bool AppendResult { get { return appendResult; } set { appendResult = value; } }
        private bool appendResult;
        public string TargetApplication { get { return targetApplication; } set { targetApplication = value; } }
        private string targetApplication;
        public string LanguageCode { get { return languageCode; } set { languageCode = value; } }
        private string languageCode;
        public string OutputVariableName { get { return outputVariableName; } set { outputVariableName = value; } }
        private string outputVariableName;
        public string ClassFilter { get { return classFilter; } set { classFilter = value; } }
        private string classFilter;
        public int CaptureWidth { get { return captureWidth; } set { captureWidth = value; } }
        private int captureWidth;
        public int CaptureY { get { return captureY; } set { captureY = value; } }
        private int captureY;
        public int CaptureX { get { return captureX; } set { captureX = value; } }
        private int captureX;
        public int CaptureHeight { get { return captureHeight; } set { captureHeight = value; } }
        private int captureHeight;
        /// <summary>
        /// Set only by RecognizeWithComEngine: true when the COM call chain completes, false when
        /// it throws.
        /// </summary>
        public bool ScriptSucceeded { get { return scriptSucceeded; } set { scriptSucceeded = value; } }
        private bool scriptSucceeded;
        /// <summary>
        /// 1 means whole-window capture through PrintWindow and 2 means a region given by CaptureX,
        /// CaptureY, CaptureWidth and CaptureHeight; ReadAndPlayCommand sets it from the command
        /// name.
        /// </summary>
        public int CaptureMode { get { return captureMode; } set { captureMode = value; } }
        private int captureMode;
        public string ExtractedText { get { return extractedText; } set { extractedText = value; } }
        private string extractedText;
        /// <summary>
        /// Only checked for being non-empty before a window capture; the window is actually located
        /// by WindowName.
        /// </summary>
        public string WindowTitle { get { return windowTitle; } set { windowTitle = value; } }
        private string windowTitle;
        public string ProcessHint { get { return processHint; } set { processHint = value; } }
        private string processHint;
        public bool RetainFile { get { return retainFile; } set { retainFile = value; } }
        private bool retainFile;
        public string ExpectedValue { get { return expectedValue; } set { expectedValue = value; } }
        private string expectedValue;
        public bool UseExternalEngine { get { return useExternalEngine; } set { useExternalEngine = value; } }
        private bool useExternalEngine;
        public string OcrEngineName { get { return ocrEngineName; } set { ocrEngineName = value; } }
        private string ocrEngineName;
        public string WindowName { get { return windowName; } set { windowName = value; } }
        private string windowName;

        #endregion Local Properties

        public OcrPlayCommand()
        {
            allowedExtensions = new string[] { "jpeg", "jpg", "png", "tiff", "bmp", "gif" };
        }

        /// <summary>
        /// Returns an empty string when the step succeeds and an error message otherwise; every
        /// exception is logged and turned into its message rather than thrown.
        /// </summary>
        public override string ReadAndPlayCommand(ICommand svCommand)
        {
            string error = string.Empty;

            try
            {
                WindowTitle = Convert.ToString(svCommand.GetParameter(Local.getLocalRes("eBe"))); //"eBe"
                AppendResult = Convert.ToBoolean(Convert.ToString(svCommand.GetParameter(Local.getLocalRes("eBee"))));  //"eBee"
                UseExternalEngine = Convert.ToBoolean(svCommand.GetParameter(Local.getLocalRes("eBei")));//"eBei"
                OutputVariableName = Convert.ToString(svCommand.GetParameter(Local.getLocalRes("eBe8")));//"eBe8"
                // The engine name comes from the player configuration, not from the step, and
                // RecognizeText compares it with a resource value to choose between the two
                // engines.
                OcrEngineName = CommonMethods.ReadConfigurationSettings(ProductComponents.ComponentPlayer
                                                                        , Local.getLocalRes("eBe9"), Local.getLocalRes("et7m"), Local.getLocalRes("et7z"));   //"eBe9", "et7m", "et7z"
                // The name is lowercased and trimmed, so " OCR File " matches "ocr file"; a name
                // matching no case leaves the error empty and does nothing.
                switch (svCommand.Name.ToLower().Trim())
                {
                    case "ocr absolute region":   //"ocr absolute region"
                        {
                            // Absolute mode needs only the window, so no coordinates are read
                            // here.
                            CaptureMode = 1;
                            if (!string.IsNullOrEmpty(WindowTitle))
                            {
                                WindowName = Convert.ToString(svCommand.GetParameter(Local.getLocalRes("ewzy")));    //"ewzy"
                                error = ExtractWindowText(svCommand);
                            }
                            else
                                error = GlobalResources.OCREmptyWindowTitleORApplicationName;
                            break;
                        }
                    case "ocr region":  //"ocr region"
                        {
                            CaptureMode = 2;
                            if (!string.IsNullOrEmpty(WindowTitle))
                            {
                                WindowName = Convert.ToString(svCommand.GetParameter(Local.getLocalRes("ewzy")));    //"ewzy"
                                // All four coordinates go through ToString and Convert.ToInt32, so
                                // a missing parameter throws here and ends up in the catch below
                                // as the returned message.
                                CaptureY = Convert.ToInt32(svCommand.GetParameter(Local.getLocalRes("ew5z")).ToString()); //"ew5z"
                                CaptureWidth = Convert.ToInt32(svCommand.GetParameter(Local.getLocalRes("ew54")).ToString());    //"ew54"
                                CaptureHeight = Convert.ToInt32(svCommand.GetParameter(Local.getLocalRes("ew6s")).ToString());    //"ew6s"
                                CaptureX = Convert.ToInt32(svCommand.GetParameter(Local.getLocalRes("ew7k")).ToString());    //"ew7k"
                                error = ExtractWindowText(svCommand);
                            }
                            else
                                error = GlobalResources.OCREmptyWindowTitleORApplicationName;
                            break;
                        }
                    case "ocr file":    //"ocr file"
                        {
                            // The file parameter may name a task variable; FindVariableValue
                            // resolves it before the path is checked.
                            sourcePath = CmdTask.FindVariableValue(Convert.ToString(svCommand.GetParameter(Local.getLocalRes("e7Bg")))); //"e7Bg"
                            // Checks run in order: empty path, then missing file, then extraction;
                            // a missing file gives OCRFileNotFound formatted with the resolved
                            // path.
                            error = string.IsNullOrEmpty(sourcePath) ? GlobalResources.OCREmptyFilePath :
                            File.Exists(sourcePath) ? ExtractFileText(svCommand) : string.Format(GlobalResources.OCRFileNotFound, sourcePath);
                            break;
                        }
                    case "ocr url": //"ocr url"
                        {
                            sourcePath = CmdTask.FindVariableValue(Convert.ToString(svCommand.GetParameter(Local.getLocalRes("e7B3")))); //"e7B3"
                            // Unlike the file path, a URL is not checked here for existence;
                            // DownloadImage reports request failures.
                            error = string.IsNullOrEmpty(sourcePath) ? GlobalResources.OCRBlankURL : ExtractUrlText(svCommand);
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.Player, Log.LogTypes.Error, Local.getLocalRes("et8y"), string.Empty, ex);    //"et8y"
                error = ex.Message;
            }

            return error;
        }

        /// <summary>
        /// Finds the window, captures it under the shared window lock, writes the image to a
        /// temporary BMP and runs recognition; the temporary file is removed in finally whatever
        /// the outcome.
        /// </summary>
        public string ExtractWindowText(ICommand svCommand)
        {
            string error;
            try
            {
                // When no window is found hWnd is zero, the capture is skipped and the lookup's
                // message is returned as the result.
                error = GetWindowFromId(WindowName, true, out IntPtr hWnd, true);
                if (hWnd != IntPtr.Zero)
                {
                    //try to get image of window or region
                    lock (CommonMethods.LockWindowsAction) //This is to fix cannot set window in foreground error
                    {
                        // Activation and capture share one lock section so another command taking
                        // the same lock cannot change the foreground window between the two steps.
                        ActiveWindowFromhWnd(WindowName, hWnd);

                        switch (CaptureMode)
                        {
                            case 1:
                                capturedImage = CaptureWindowImage(hWnd); //To fix the OCR absolute region issue
                                break;
                            case 2:
                                // Region capture passes false as the last argument, while
                                // ExtractHandleText passes true for the same call.
                                capturedImage = CommonMethods.GetImageFromHandler(hWnd, CaptureX, CaptureY, CaptureWidth, CaptureHeight, out string msg, false); //To fix the OCR region issue
                                break;
                        }
                    }

                    // A new GUID gives each capture its own temporary name in the system temp
                    // folder; the suffix comes from a resource string.
                    tempImagePath = Path.GetTempPath() + Guid.NewGuid() + Local.getLocalRes("ew8y");   //"ew8y"
                    capturedImage.Save(tempImagePath, ImageFormat.Bmp);

                    // Only region captures are offered to SaveSnapshot; the whole-window capture
                    // is not.
                    if (CaptureMode == 2)
                        SaveSnapshot(svCommand, capturedImage);
                    capturedImage.Dispose();
                    capturedImage = null;
                    // Waits one second after writing the file before the recognizer reads it.
                    Thread.Sleep(1000);
                    error = RecognizeText(svCommand);
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                Log.Write(Log.Modules.Player, Log.LogTypes.Error, Local.getLocalRes("ew9E"), ex.Message, ex);    //"ew9E"
            }
            finally
            {
                // Covers the case where an exception is raised after capture but before the
                // explicit Dispose above.
                if (capturedImage != null)
                    capturedImage.Dispose();
                if (File.Exists(tempImagePath) == true)
                    DeleteTempImage();
            }

            return error;
        }

        /// <summary>
        /// Same capture and recognition flow as ExtractWindowText, but for a handle the caller
        /// already has, and without the window lookup or snapshot.
        /// </summary>
        public string ExtractHandleText(IntPtr hWnd)
        {
            string error = string.Empty;
            try
            {
                if (hWnd != IntPtr.Zero)
                {
                    //try to get image of window or region
                    lock (CommonMethods.LockWindowsAction) //This is to fix cannot set window in foreground error
                    {
                        ActiveWindowFromhWnd(WindowName, hWnd);

                        switch (CaptureMode)
                        {
                            case 1:
                                capturedImage = CaptureWindowImage(hWnd);
                                break;
                            case 2:
                                capturedImage = CommonMethods.GetImageFromHandler(hWnd, CaptureX, CaptureY, CaptureWidth, CaptureHeight, out string msg, true);
                                break;
                        }
                    }

                    tempImagePath = Path.GetTempPath() + Guid.NewGuid() + Local.getLocalRes("eaq5");   //"eaq5"
                    capturedImage.Save(tempImagePath, ImageFormat.Bmp);
                    capturedImage.Dispose();
                    capturedImage = null;
                    Thread.Sleep(1000);
                    // Passing null means RecognizeText can still set the output variable, but
                    // SendToExternalEngine returns an empty string at once because it has no
                    // command to read parameters from.
                    error = RecognizeText(null);
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                Log.Write(Log.Modules.Player, Log.LogTypes.Error, Local.getLocalRes("easU"), ex.Message, ex);   //"easU"
            }
            finally
            {
                if (capturedImage != null)
                    capturedImage.Dispose();
                if (File.Exists(tempImagePath) == true)
                    DeleteTempImage();
            }
            return error;
        }

        /// <summary>
        /// Failure to delete is logged and swallowed, so a locked temp file never changes the
        /// step's result.
        /// </summary>
        private void DeleteTempImage()
        {
            try
            {
                File.Delete(tempImagePath);
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.Player, Log.LogTypes.Error, Local.getLocalRes("ebac"), ex.Message, ex);   //"ebac"
            }
        }

        /// <summary>
        /// Renders the window into a bitmap the size of its window rectangle through PrintWindow,
        /// which asks the window to draw itself into the bitmap's device context.
        /// </summary>
        private Bitmap CaptureWindowImage(IntPtr hWnd)
        {
            Rectangle r = NativeMethods.GetWindowRectangle(hWnd);
            int width = r.Width;
            int height = r.Height;
            Bitmap memoryImage;
            Graphics windowGraphics = Graphics.FromHwnd(hWnd);
            // When both width and height are zero, as for a minimized or empty rectangle, a 1 by 1
            // bitmap is made so the constructor still gets a positive size.
            if (width == 0 && height == 0)
            {
                memoryImage = new Bitmap(1, 1, windowGraphics);
            }
            else
            {
                memoryImage = new Bitmap(r.Width, r.Height, windowGraphics);
            }
            // The window Graphics is only needed to create a bitmap compatible with the window, so
            // it is released before drawing.
            windowGraphics.Dispose();
            Graphics memoryGraphics = Graphics.FromImage(memoryImage);
            IntPtr dc2 = memoryGraphics.GetHdc();
            try
            {
                NativeMethods.PrintWindow(hWnd, dc2, 0);
            }
            finally
            {
                // The device context must be released before the Graphics is disposed and before
                // the bitmap is used elsewhere.
                memoryGraphics.ReleaseHdc(dc2);
                memoryGraphics.Dispose();
            }
            return memoryImage;
        }

        /// <summary>
        /// Exceptions here are logged and their message returned, as for a file, so content that
        /// is not an image fails the step.
        /// </summary>
        private string ExtractUrlText(ICommand svCommand)
        {
            string error = string.Empty;

            try
            {
                // On success the stream is the open response body; on any failure s stays null and
                // the message is non-empty, so the block below is skipped.
                error = DownloadImage(sourcePath, out Stream s);

                if (string.IsNullOrEmpty(error))
                {
                    // The bitmap is decoded while the stream is open; disposing the stream closes
                    // the HTTP response.
                    using (s)
                        capturedImage = new Bitmap(s);
                    s = null;

                    //Save in Temporary File
                    string extension = Path.GetExtension(sourcePath.Trim().ToLower());
                    tempImagePath = Path.GetTempPath() + Guid.NewGuid() + extension;

                    // The save format follows the extension by comparison with resource strings:
                    // three values give BMP, one GIF, one PNG, two TIFF, and any other extension
                    // falls back to BMP.
                    if (extension == Local.getLocalRes("eajP") || extension == Local.getLocalRes("eajK") || extension == Local.getLocalRes("eajZ"))
                        capturedImage.Save(tempImagePath, ImageFormat.Bmp);
                    else if (extension == Local.getLocalRes("ea8d"))
                        capturedImage.Save(tempImagePath, ImageFormat.Gif);   //"ea8d"
                    else if (extension == Local.getLocalRes("ea8W"))
                        capturedImage.Save(tempImagePath, ImageFormat.Png);   //"ea8W"
                    else if (extension == Local.getLocalRes("ea8n") || extension == Local.getLocalRes("ea74"))  //"ea8n", "ea74"
                        capturedImage.Save(tempImagePath, ImageFormat.Tiff);
                    else
                        capturedImage.Save(tempImagePath, ImageFormat.Bmp);

                    // The downloaded image is always offered as a snapshot, before the bitmap is
                    // disposed.
                    SaveSnapshot(svCommand, capturedImage);
                    capturedImage.Dispose();
                    capturedImage = null;
                    Thread.Sleep(1000);
                    error = RecognizeText(svCommand);
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                Log.Write(Log.Modules.Player, Log.LogTypes.Error, Local.getLocalRes("eakI"), ex.Message, ex);   //"eakI"
            }
            finally
            {
                // Order differs from the window paths but the effect is the same: the temp copy is
                // removed and any bitmap left by an exception is disposed.
                if (File.Exists(tempImagePath) == true)
                    DeleteTempImage();
                if (capturedImage != null)
                    capturedImage.Dispose();
            }
            return error;
        }

        /// <summary>
        /// Records the image when the task already has a snapshot, the step allows one, or visual
        /// logging is on; any one of the three is enough, and IsSnapTaken is set before saving.
        /// </summary>
        private void SaveSnapshot(ICommand svCommand, Bitmap image)
        {
            if (CmdTask.HasSnap == true || svCommand.AllowSnap == true || CmdTask.IsVisualLogEnable == true)
            {
                CmdTask.IsSnapTaken = true;
                CmdTask.SaveSnapImageToFile(image);
            }
        }

        /// <summary>
        /// Validates and, if needed, converts the file, records a snapshot from the image that will
        /// be recognized, then runs recognition.
        /// </summary>
        private string ExtractFileText(ICommand svCommand)
        {
            string error;
            try
            {
                error = PrepareImageFile(sourcePath);

                if (string.IsNullOrEmpty(error))
                {
                    // The snapshot is loaded from tempImagePath, so for converted files it shows
                    // the converted copy, and the bitmap is disposed before recognition opens the
                    // same file.
                    using (Bitmap snapshot = new Bitmap(tempImagePath))
                        SaveSnapshot(svCommand, snapshot);
                    error = RecognizeText(svCommand);
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                Log.Write(Log.Modules.Player, Log.LogTypes.Error, Local.getLocalRes("ear0"), ex.Message, ex);   //"ear0"
            }
            finally
            {
                // capturedImage is non-null only after PrepareImageFile made a converted copy, so
                // only that copy is deleted; when the user's file is read directly, this path
                // leaves capturedImage null and the source file is kept.
                if (capturedImage != null)
                {
                    if (File.Exists(tempImagePath) == true)
                        DeleteTempImage();
                    capturedImage = null;
                }
            }
            return error;
        }

        /// <summary>
        /// Sets tempImagePath either to a BMP copy in the temp folder or to the original path, and
        /// returns OCRInvalidExtension when the extension is not allowed.
        /// </summary>
        private string PrepareImageFile(string imageLocation)
        {
            string error = string.Empty;

            if (CommonMethods.IsCorrectFileExtension(imageLocation, allowedExtensions))
            {
                // The extension check uses sourcePath while the rest uses imageLocation; the only
                // caller passes sourcePath, so both are the same value.
                if (Path.GetExtension(sourcePath).ToLower().Equals(Local.getLocalRes("eaq9")))    //"eaq9"
                {
                    capturedImage = new Bitmap(imageLocation);
                    // The copy is named after the source file without its extension, so converting
                    // "scan.x" writes "scan" plus the resource suffix into the temp folder and
                    // overwrites an earlier copy with that name.
                    string bmpLocation = Path.GetTempPath() + Path.GetFileNameWithoutExtension(imageLocation) + Local.getLocalRes("eaqG");   //"eaqG"
                    capturedImage.Save(bmpLocation, ImageFormat.Bmp);
                    // The bitmap is disposed but left non-null, which is what ExtractFileText's
                    // finally block checks to know a copy exists.
                    capturedImage.Dispose();
                    Thread.Sleep(1000);
                    tempImagePath = bmpLocation;
                }
                else
                {
                    tempImagePath = sourcePath;
                }
            }
            else
            {
                error = GlobalResources.OCRInvalidExtension;
            }
            return error;
        }

        /// <summary>
        /// Reports the local engine as installed when a specific file exists in the system
        /// directory; the file name comes from a resource string.
        /// </summary>
        private bool IsTocrInstalled()
        {
            string path = CommonMethods.GetSystemDirectory() + Local.getLocalRes("eaqY");   //"eaqY"
            return File.Exists(path);
        }

        /// <summary>
        /// Fills ExtractedText with one of two engines and then either stores it in the output
        /// variable or passes it to SendToExternalEngine; any non-empty message from the engine
        /// stops those later steps.
        /// </summary>
        private string RecognizeText(ICommand svCommand)
        {
            string msg;
            if (OcrEngineName == Local.getLocalRes("eana"))  //"eana"
            {
                if (IsTocrInstalled())
                {
                    int imageWidth;
                    // The image is opened only to read its width and is closed before the engine
                    // opens the file.
                    using (Bitmap probe = new Bitmap(tempImagePath))
                        imageWidth = probe.Width;

                    // Width 12000 still goes to the engine, while 12001 returns the resource
                    // message without recognition.
                    if (imageWidth > 12000)   //TOcr module limits to maximum 12K pixel image width
                        msg = Local.getLocalRes("enbs");    //"enbs"
                    else if (File.Exists(tempImagePath) == true)
                    {
                        msg = new TocrCapture().ExtractText(tempImagePath, out string text);
                        // ExtractedText is overwritten only on success, so a failed call leaves
                        // the previous value in place.
                        if (string.IsNullOrEmpty(msg))
                            ExtractedText = text;
                    }
                    else
                        msg = GlobalResources.OCRUnableToCaptureText;
                }
                else
                    msg = Local.getLocalRes("ence");    //"ence"
            }
            else 
                msg = RecognizeWithComEngine();

            // Storing or reporting happens only after a successful recognition, whichever engine
            // ran.
            if (string.IsNullOrEmpty(msg))
            {
                if (UseExternalEngine)
                {
                    msg = SendToExternalEngine(svCommand);
                }
                else
                {
                    // Leading and trailing white space is trimmed only when AppendResult is true;
                    // otherwise the text is stored exactly as recognized.
                    if (AppendResult == true)
                        ExtractedText = ExtractedText.Trim();

                    CmdTask.SetVariableValue(OutputVariableName, ExtractedText);
                }
            }

            return msg;
        }

        /// <summary>
        /// Converts the temporary image to text through the OCR COM component
        /// </summary>
        /// <returns></returns>
        private string RecognizeWithComEngine()
        {
            // Uses late binding through reflection, so no COM type library is needed at build time
            // and a missing registration shows up as a null type rather than a load error.
            string error = string.Empty;
            try
            {
                Type type = Type.GetTypeFromProgID(Local.getLocalRes("ecmG"));  //"ecmG"
                if (type != null)
                {
                    object obj = Activator.CreateInstance(type);
                    // The recognizer is given the temp image path before the result objects are
                    // read from it.
                    type.InvokeMember(Local.getLocalRes("ecnM"), BindingFlags.InvokeMethod, null, obj, new object[] { tempImagePath });    //"ecnM"

                    // Each later object is obtained from the one before it by property or method
                    // name, so the order of these calls follows the component's object chain.
                    object obj1 = type.InvokeMember(Local.getLocalRes("ecnW"), BindingFlags.GetProperty, null, obj, new object[] { });    //"ecnW"
                    Type objType1 = obj1.GetType();
                    object obj2 = objType1.InvokeMember(Local.getLocalRes("ecne"), BindingFlags.GetProperty, null, obj1, new object[] { Local.getLocalRes("ecot") });    //"ecne"
                    Type objType2 = obj2.GetType();
                    objType2.InvokeMember(Local.getLocalRes("ecow"), BindingFlags.InvokeMethod, null, obj2, new object[] { 9 });  //"ecow"

                    object obj3 = objType2.InvokeMember(Local.getLocalRes("ecpC"), BindingFlags.GetProperty, null, obj2, new object[] { });  //"ecpC"
                    Type objType3 = obj3.GetType();
                    object obj4 = objType3.InvokeMember(Local.getLocalRes("ecpY"), BindingFlags.GetProperty, null, obj3, new object[] { });    //"ecpY"
                    // When the checked property equals the resource value, the text is taken as
                    // empty but the call still counts as successful.
                    if (!(obj4.ToString().Equals(Local.getLocalRes("ecps"))))   //"ecps"
                    {
                        object obj5 = objType3.InvokeMember(Local.getLocalRes("ecqr"), BindingFlags.GetProperty, null, obj3, new object[] { });  //"ecqr"
                        ExtractedText = obj5.ToString();
                        ScriptSucceeded = true;
                    }
                    else
                    {
                        ExtractedText = string.Empty;
                        ScriptSucceeded = true;
                    }
                    // Only the top-level COM object is released explicitly; the intermediate
                    // objects are just dropped.
                    Marshal.FinalReleaseComObject(obj);
                    obj = null;
                    obj3 = null;
                    obj4 = null;
                    obj2 = null;
                    objType2 = null;
                    objType1 = null;
                    type = null;
                }
                else
                {
                    Log.Write(Log.Modules.Player, Log.LogTypes.Error, Local.getLocalRes("ecqs"), Local.getLocalRes("ecrA")); //"ecqs", "ecrA"
                    error = GlobalResources.OCRNotFound;
                }
            }
            catch (AccessViolationException accessViolation)
            {
                Log.Write(Log.Modules.Player, Log.LogTypes.Error, Local.getLocalRes("ebay"), accessViolation.InnerException != null ? accessViolation.InnerException.Message : accessViolation.Message, accessViolation); //"ebay"
                error = GlobalResources.OCRUnableToCaptureText;
                ScriptSucceeded = false;
            }
            catch (System.Reflection.TargetInvocationException ex)
            {
                // Errors thrown inside an invoked COM member arrive wrapped in
                // TargetInvocationException, so the inner message is logged when present.
                Log.Write(Log.Modules.Player, Log.LogTypes.Error, Local.getLocalRes("ebef"), ex.InnerException != null ? ex.InnerException.Message : ex.Message, ex);   //"ebef"
                ScriptSucceeded = false;
                error = GlobalResources.OCRUnableToCaptureText;
            }
            catch (COMException ex)
            {
                Log.Write(Log.Modules.Player, Log.LogTypes.Error, Local.getLocalRes("ebfa"), ex.Message, ex);    //"ebfa"
                ScriptSucceeded = false;
                error = GlobalResources.OCRNotFound;
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.Player, Log.LogTypes.Error, Local.getLocalRes("ebfr"), ex.Message, ex);    //"ebfr"
                ScriptSucceeded = false;
                error = GlobalResources.OCRUnableToCaptureText;
            }
            return error;
        }

        /// <summary>
        /// Passes the recognized text to the task result reporter
        /// </summary>
        /// <param name="svCommand"></param>
        /// <returns></returns>
        private string SendToExternalEngine(ICommand svCommand)
        {
            // A null command, as from ExtractHandleText, returns an empty string before any
            // parameters are read or any reporter is created.
            if (svCommand != null)
            {
                WindowClassName = CmdTask.FindVariableValue(Convert.ToString(svCommand.GetParameter(Local.getLocalRes("ebgq"))));    //"ebgq"
                ExpectedText = CmdTask.FindVariableValue(Convert.ToString(svCommand.GetParameter(Local.getLocalRes("ebhA"))));    //"ebhA"
            }
            else
                return string.Empty;

            TaskReporting.TaskResultReporter reporter = new TaskReporting.TaskResultReporter();
            // The setters take values as named by the reporter; here the recognized text, the two
            // step parameters and AppendResult fill them, and the domain and size come from
            // resource strings.
            reporter.SetUrl(ExtractedText);
            reporter.SetUserName(WindowClassName);
            reporter.SetPassword(ExpectedText);
            reporter.SetNotation(AppendResult);
            reporter.SetDomain(Local.getLocalRes("ebhQ"));   //"ebhQ"
            reporter.SetXSize(Local.getLocalRes("ebhg"));
            reporter.SetVariableName(OutputVariableName);
            reporter.SetTask(CmdTask);
            return reporter.Execute();
        }

        /// <summary>
        /// Returns an error message, or an empty string with s set to the open response stream. The
        /// caller owns the stream; disposing it closes the response.
        /// </summary>
        private string DownloadImage(string url, out Stream s)
        {
            string msg = string.Empty;
            s = null;
            if (CommonMethods.IsCorrectFileExtension(url, allowedExtensions))
            {
                try
                {
                    Uri uri2 = new Uri(url);
                    HttpWebRequest hwrequest = (HttpWebRequest)WebRequest.Create(uri2);
                    // GetResponse throws WebException for HTTP error statuses, so a response
                    // reaching the next line has a success status.
                    HttpWebResponse hwresponse = (HttpWebResponse)hwrequest.GetResponse();
                    s = hwresponse.GetResponseStream();
                    if (s != null)
                    {
                        msg = string.Empty;
                    }
                }
                catch (WebException wex)
                {
                    // Response is null when there was no HTTP reply at all, such as a name lookup
                    // or connection failure; then only the exception message is returned.
                    HttpWebResponse hwrp = (HttpWebResponse)wex.Response;
                    if (hwrp == null)
                    {
                        Log.Write(Log.Modules.Player, Log.LogTypes.Error, Local.getLocalRes("ebiI"), wex.Message, wex);   //"ebiI"
                        msg = wex.Message;
                    }
                    else
                    {
                        // A 404 returns a resource message followed by the URL; 403 and every
                        // other status return the exception message.
                        switch (hwrp.StatusCode)
                        {
                            case HttpStatusCode.NotFound:
                                msg = Local.getLocalRes("ebia") + url;  //"ebia"
                                break;
                            case HttpStatusCode.Forbidden:
                                msg = wex.Message;
                                break;
                            default:
                                msg = wex.Message;
                                break;
                        }
                        Log.Write(Log.Modules.Player, Log.LogTypes.Error, Local.getLocalRes("ebjM"), wex.Message, wex); //"ebjM"
                    }
                }
                catch (Exception ex)
                {
                    Log.Write(Log.Modules.Player, Log.LogTypes.Error, Local.getLocalRes("ebjo"), ex.Message, ex);   //"ebjo"
                    msg = ex.Message;
                }
            }
            else
            {
                msg = GlobalResources.OCRInvalidExtension;
            }
            return msg;
        }

    }
}
