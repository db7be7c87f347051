/*
 * Runs PDF automation commands: text export, page rendering to image files, reading form fields or
 * text areas into task variables, merging, splitting, encryption and decryption.
 * ReadAndPlayCommand creates and unlocks a QuickPDF library instance, then sends the command to
 * one handler chosen by its trimmed, lowercased name. Each handler copies its parameters into the
 * setting fields through paired getter and setter methods, checks paths with pdfCreatepath, and
 * calls ReadDocumentInformation to load the source and publish document details as system
 * variables. Page ranges go through ParsePageRange and then ValidatePages, which tests them
 * against m_totPageCount; each load overwrites that count, so the last load before validation sets
 * the limit. Every handler returns an error message, or an empty string on success.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Automation.Common;
using Automation.Core.TaskModel.CommandModel;
using Payload.Core;
using TA.EditorX.UI.Common_Files;
using TA.Player;

namespace PdfPageTools
{
    /// <summary>
    /// Nothing in this class resets the setting fields between calls, so a setting the current
    /// command does not read keeps whatever an earlier command on the same instance stored.
    /// Handlers also call one another's helpers through these fields instead of through arguments.
    /// </summary>
    internal class PdfPageCommand : PlayCommand
    {
        #region Private Constants
        private const string ERROR_MESSAGE = "Invalid credentials.";
        #endregion

        #region "Variable used only for internal use"
        /// <summary>
        /// Created anew on every ReadAndPlayCommand call and shared by all handlers and helpers;
        /// documents loaded into it are selected, extracted from and removed by the integer IDs it
        /// returns.
        /// </summary>
        private QuickPDFDLL0816.PDFLibrary d0816Lib;
        /// <summary>
        /// Used only by text export: LoadPdfWrapper creates it, and CloseFile disposes it after the
        /// export branch runs or when an exception reaches ReadAndPlayCommand.
        /// </summary>
        private PDFLibNet.PDFWrapper m_pdfWrapper;
        /// <summary>
        /// Page count of the most recently loaded document. LoadPdfDocument, LoadPdfWrapper,
        /// MergeFiles and ExtractSelectedPages set it; ValidatePages and the all-pages loops read
        /// it.
        /// </summary>
        private int m_totPageCount;
        /// <summary>
        /// Replaced with a fresh PaletteQuantizer by InitializePalette each time Savefile takes the
        /// palette route, so colours from one page are not carried into the next.
        /// </summary>
        private IColorQuantizer m_aquantizer;
        /// <summary>
        /// Read-only stream over the source PDF, opened by LoadPdfWrapper and handed to the
        /// wrapper; it stays open after loading until CloseFile flushes, closes and disposes it.
        /// </summary>
        private FileStream fileStream;
        /// <summary>
        /// Bookmark tree flattened by depth: index 0 holds top-level outlines, index 1 their
        /// children, and so on. Each dictionary maps an outline ID to the page that outline points
        /// to.
        /// </summary>
        private List<Dictionary<int, int>> levels;

        private string m_strPDFFile;
        private string m_strUserPassword;
        private string m_strOwnerPassword;
        /// <summary>
        /// Password actually passed to LoadFromFile, chosen by LoadPdfDocument from the owner and
        /// user passwords; only that method sets or reads it.
        /// </summary>
        private string m_strOpenPassword;
        private string m_strOutputFolder;
        private string m_strImagePrefix;
        private string m_sPDFImageextractType;
        private int m_nJpegQuality;
        private int m_nVerticalDpi;
        /// <summary>
        /// Colour-depth choice kept as an int; PDFImageColor turns it into a ColorFormat by parsing
        /// its decimal text.
        /// </summary>
        private int m_nPDFImagechangecolourformat;
        private bool m_bPDFImagechangeColorOption;
        private string m_sTiffCompression;
        private int m_nHorizontalDpi;
        private string m_strOutFile;
        private string m_strSplitFile;
        private bool m_bPreserveFormatting;
        /// <summary>
        /// Selects the split mode in Splitpdf: 1 fixed pages per file, 2 selected pages, 3 split at
        /// empty pages, 4 split at bookmarks.
        /// </summary>
        private int m_nSplitType;
        private bool m_bAllPages;
        private string m_strPageRange;
        /// <summary>
        /// Two-dimensional table of rows, one per source file or field. MergeFiles reads columns 1
        /// to 5 and ReadFieldValues reads columns 1, 2 and 4 to 9; column 0 is not read here.
        /// </summary>
        private Array m_arrayValue;
        private int m_nNumberOfNewFiles;
        private int m_nEncryptionStrength;
        private bool m_bOverwrite;
        /// <summary>
        /// Parsed page list set only in MergeFiles, where it is validated against the current
        /// source before the raw range text is used for extraction.
        /// </summary>
        private int[] m_aPageRage;
        #endregion

        #region Public properties
        /// <summary>
        /// Each setting has a parameterless getter and a one-argument setter with the same name,
        /// resolved by overload. The handlers fill them from command parameters and the helpers
        /// read them back.
        /// </summary>
        public string PDFPath2()
        {
            return m_strPDFFile;
        }
        public void PDFPath2(string a)
        {
            m_strPDFFile = a;
        }

        public string UserPassword()
        {
            return m_strUserPassword;
        }
        public void UserPassword(string a)
        {
            m_strUserPassword = a;
        }

        public string OwnerPassword()
        {
            return m_strOwnerPassword;
        }
        public void OwnerPassword(string a)
        {
            m_strOwnerPassword = a;
        }

        private string OpenPassword()
        {
            return m_strOpenPassword;
        }
        private void OpenPassword(string a)
        {
            m_strOpenPassword = a;
        }

        public string OutputFolder()
        {
            return m_strOutputFolder;
        }
        public void OutputFolder(string a)
        {
            m_strOutputFolder = a;
        }

        public string ImagePrefix()
        {
            return m_strImagePrefix;
        }
        public void ImagePrefix(string a)
        {
            m_strImagePrefix = a;
        }

        public string ImgType()
        {
            return m_sPDFImageextractType;
        }
        public void ImgType(string a)
        {
            m_sPDFImageextractType = a;
        }

        public int Jpegquality()
        {
            return m_nJpegQuality;
        }
        public void Jpegquality(int a)
        {
            m_nJpegQuality = a;
        }

        public int VerticalDpi()
        {
            return m_nVerticalDpi;
        }
        public void VerticalDpi(int a)
        {
            m_nVerticalDpi = a;
        }

        public int ChangeColourFormat()
        {
            return m_nPDFImagechangecolourformat;
        }
        public void ChangeColourFormat(int a)
        {
            m_nPDFImagechangecolourformat = a;
        }

        public bool changecoloroption()
        {
            return m_bPDFImagechangeColorOption;
        }
        public void changecoloroption(bool a)
        {
            m_bPDFImagechangeColorOption = a;
        }

        public string TiffCompression()
        {
            return m_sTiffCompression;
        }
        public void TiffCompression(string a)
        {
            m_sTiffCompression = a;
        }

        public int HorizontalDpi()
        {
            return m_nHorizontalDpi;
        }
        public void HorizontalDpi(int a)
        {
            m_nHorizontalDpi = a;
        }

        public string OutFileName()
        {
            return m_strOutFile;
        }
        public void OutFileName(string a)
        {
            m_strOutFile = a;
        }

        public string SplitFileName()
        {
            return m_strSplitFile;
        }
        public void SplitFileName(string a)
        {
            m_strSplitFile = a;
        }

        public bool PreserveFormatting()
        {
            return m_bPreserveFormatting;
        }
        public void PreserveFormatting(bool a)
        {
            m_bPreserveFormatting = a;
        }

        public int SplitType()
        {
            return m_nSplitType;
        }
        public void SplitType(int a)
        {
            m_nSplitType = a;
        }

        public bool AllPages()
        {
            return m_bAllPages;
        }
        public void AllPages(bool a)
        {
            m_bAllPages = a;
        }

        public string PageRange()
        {
            return m_strPageRange;
        }
        public void PageRange(string a)
        {
            m_strPageRange = a;
        }

        public Array Arrayvalue()
        {
            return m_arrayValue;
        }
        public void Arrayvalue(Array a)
        {
            m_arrayValue = a;
        }

        public int NumberOfNewFiles()
        {
            return m_nNumberOfNewFiles;
        }
        public void NumberOfNewFiles(int a)
        {
            m_nNumberOfNewFiles = a;
        }

        public int EncryptionStrength()
        {
            return m_nEncryptionStrength;
        }
        public void EncryptionStrength(int a)
        {
            m_nEncryptionStrength = a;
        }

        public bool Overwrite()
        {
            return m_bOverwrite;
        }
        public void Overwrite(bool a)
        {
            m_bOverwrite = a;
        }

        public int[] PageNumbers()
        {
            return m_aPageRage;
        }
        public void PageNumbers(int[] a)
        {
            m_aPageRage = a;
        }
        #endregion

        #region CleanUp
        /// <summary>
        /// The CloseFile
        /// </summary>
        private void CloseFile()
        {
            // The empty catch discards any exception raised while releasing, so cleanup cannot
            // replace the result string that ReadAndPlayCommand returns.
            try
            {
                //Close the file objects
                if (fileStream != null)
                {
                    // The stream is flushed and closed before the wrapper that was loaded from it
                    // is disposed; the fields are not set to null afterwards.
                    fileStream.Flush();
                    fileStream.Close();
                    fileStream.Dispose();
                }

                if (d0816Lib != null)
                {
                    d0816Lib.ClosePath();
                }

                if (m_pdfWrapper != null)
                {
                    m_pdfWrapper.Dispose();
                }
            }
            catch
            {

            }
        }
        #endregion

        #region Execute the action COmmand

        /// <summary>
        /// The ReadAndPlayCommand
        /// </summary>
        public override string ReadAndPlayCommand(ICommand acCmd)
        {
            // Holds the handler's result; an empty string means success, and it stays empty when
            // the command name matches none of the configured names.
            string sERROR = string.Empty;

            //Initialize the QuickPDF DLL
            d0816Lib = new QuickPDFDLL0816.PDFLibrary(PayloadLoader.LoadConfigString(246904));

            //Unlock the license for QuickPDF
            d0816Lib.UnlockKey(PayloadLoader.LoadConfigString(246946));
            // An unlock status other than 1 returns the configured message at once: no handler
            // runs, no cleanup happens and document information is not cleared.
            if (d0816Lib.Unlocked() != 1)
                return PayloadLoader.LoadConfigString(247000);

            try
            {
                // The name is trimmed and lowercased before it is compared with each configured
                // name, so case and surrounding spaces in the command name do not matter.
                string commandName = acCmd.Name.Trim().ToLower();
                if (commandName == PayloadLoader.LoadConfigString(247062))
                {
                    sERROR = PDFImageExtract(acCmd);
                    // Only the image and text export branches call CloseFile after a normal
                    // return; the other handlers are cleaned up only when an exception reaches the
                    // catches below.
                    CloseFile();
                }
                else if (commandName == PayloadLoader.LoadConfigString(247086))
                {
                    sERROR = getpdffield(acCmd);
                }
                else if (commandName == PayloadLoader.LoadConfigString(247110))
                {
                    sERROR = exportpdf(acCmd);
                    CloseFile();
                }
                else if (commandName == PayloadLoader.LoadConfigString(247136))
                {
                    sERROR = Merge(acCmd);
                }
                else if (commandName == PayloadLoader.LoadConfigString(247168))
                {
                    sERROR = Splitpdf(acCmd);
                }
                else if (commandName == PayloadLoader.LoadConfigString(247198))
                {
                    sERROR = EncryptPdf(acCmd);
                }
                else if (commandName == PayloadLoader.LoadConfigString(247232))
                {
                    sERROR = Decrypt(acCmd);
                }

                // Runs after any handler that returns normally, including one that returns an
                // error string, and resets four system variables to empty; it is skipped when an
                // exception escapes a handler.
                ClearDocumentInformation();
            }
            catch (ConcreteTaskExecutorCustomException ex)
            {
                // The custom exception's message is returned without logging, while any other
                // exception is logged first below; both paths release resources through CloseFile.
                sERROR = ex.Message;
                CloseFile();
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.EventManager, Log.LogTypes.Error, PayloadLoader.LoadConfigString(247266), string.Empty, ex);
                sERROR = ex.Message;
                CloseFile();
            }

            return sERROR;
        }

        /// <summary>
        /// Opens the path with OpenOrCreate and closes it at once, without changing its content.
        /// Callers run it on an existing output before overwriting it, to find out whether the file
        /// can be opened. An IOException comes back as its message, which callers rethrow as a
        /// plain Exception; other exception types propagate unchanged.
        /// </summary>
        private string OpenTempFileToCreateFile(string glffile)
        {
            string serr = string.Empty;
            try
            {
                using (new FileStream(glffile, FileMode.OpenOrCreate))
                {
                    return serr;
                }
            }
            catch (IOException ex)
            {
                serr = ex.Message;
            }
            return serr;
        }
        #endregion

        #region Export PDF Text
        /// <summary>
        /// The exportpdf
        /// </summary>
        private string exportpdf(ICommand acCmd)
        {
            // Two libraries are involved: ReadDocumentInformation loads the source into QuickPDF
            // only to publish its details, while the text itself comes from the PDFLibNet wrapper
            // loaded by LoadPdfWrapper.
            string sERROR = string.Empty;
            string sTempFilePath = string.Empty;
            string tempPath = string.Empty;
            int[] pages = null;
            StreamWriter writer = null;
            StreamReader fileReader = null;

            PDFPath2(CmdTask.FindVariableValue(Convert.ToString(acCmd.GetParameter(PayloadLoader.LoadConfigString(247306)))));
            UserPassword(CmdTask.FindVariableValue(Convert.ToString(acCmd.GetParameter(PayloadLoader.LoadConfigString(247326)))));
            OwnerPassword(CmdTask.FindVariableValue(Convert.ToString(acCmd.GetParameter(PayloadLoader.LoadConfigString(247354)))));
            // Every parameter goes through CmdTask.FindVariableValue, so task variable references
            // in the path or the passwords are resolved before use.
            sERROR = ReadDocumentInformation(PDFPath2(), UserPassword(), OwnerPassword());
            if (!string.IsNullOrEmpty(sERROR))
            {
                return sERROR;
            }
            sERROR = LoadPdfWrapper();
            if (!string.IsNullOrEmpty(sERROR))
            {
                return sERROR;
            }
            OutFileName(CmdTask.FindVariableValue(Convert.ToString(acCmd.GetParameter(PayloadLoader.LoadConfigString(247384)))));
            // The formatting flag is true only when the parameter equals 2, and all-pages mode
            // only when its parameter equals 1; any other value means the opposite.
            PreserveFormatting(Convert.ToInt16(acCmd.GetParameter(PayloadLoader.LoadConfigString(247404))) == 2);
            AllPages(Convert.ToInt16(acCmd.GetParameter(PayloadLoader.LoadConfigString(247434))) == 1);
            PageRange(Convert.ToString(acCmd.GetParameter(PayloadLoader.LoadConfigString(247460))));
            Overwrite(Convert.ToBoolean(acCmd.GetParameter(PayloadLoader.LoadConfigString(247474))));
            // Checks that the output's directory exists before anything is written, but does not
            // create it.
            sERROR = pdfCreatepath(OutFileName());
            if (!string.IsNullOrEmpty(sERROR))
            {
                return sERROR;
            }

            try
            {
                // The temporary file has a fixed configured name in the system temp folder. It is
                // deleted first so that File.Exists after ExportText shows whether that export
                // produced anything.
                tempPath = Path.GetTempPath();

                if (!Directory.Exists(tempPath))
                {
                    Directory.CreateDirectory(tempPath);
                }
                sTempFilePath = tempPath + PayloadLoader.LoadConfigString(247496);

                if (File.Exists(sTempFilePath))
                {
                    File.Delete(sTempFilePath);
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.EventManager, Log.LogTypes.Error, PayloadLoader.LoadConfigString(247518), string.Empty, ex);
                return ex.Message;
            }

            // With overwrite off and an existing output, the method returns the empty result, so
            // the command counts as a success and the file is left untouched.
            if (!Overwrite() && File.Exists(OutFileName()))
            {
                return sERROR;
            }

            if (AllPages())
            {
                // Exports pages 1 to m_totPageCount in one call. The last two arguments are the
                // formatting flag and its negation, so exactly one of them is true.
                m_pdfWrapper.ExportText(sTempFilePath, 1, m_totPageCount, PreserveFormatting(), !PreserveFormatting());
                if (File.Exists(sTempFilePath) == false)
                    return PayloadLoader.LoadConfigString(247566);

                // FileMode.Create truncates an existing output. WriteLine copies the whole
                // temporary text and then adds a line break.
                writer = new StreamWriter(new FileStream(OutFileName(), FileMode.Create));
                fileReader = new StreamReader(sTempFilePath);
                writer.WriteLine(fileReader.ReadToEnd());
                fileReader.Close();
            }
            else
            {
                try
                {
                    pages = ParsePageRange();
                }
                catch (Exception ex)
                {
                    Log.Write(Log.Modules.EventManager, Log.LogTypes.Error, PayloadLoader.LoadConfigString(247610), string.Empty, ex);
                    return PayloadLoader.LoadConfigString(247658) + PageRange() + PayloadLoader.LoadConfigString(247700);
                }
                sERROR = ValidatePages(pages, "");
                if (!string.IsNullOrEmpty(sERROR))
                {
                    return sERROR;
                }
                // Each page is exported on its own and appended in the order of the parsed list,
                // so a list of 5, 2 writes page 5's text before page 2's.
                foreach (int page in pages)
                {
                    m_pdfWrapper.ExportText(sTempFilePath, page, page, PreserveFormatting(), !PreserveFormatting());
                    if (File.Exists(sTempFilePath) == false)
                    {
                        if (writer != null)
                        {
                            writer.Close();
                        }
                        return PayloadLoader.LoadConfigString(247706);
                    }

                    // The writer is opened only after the first page exports successfully, so a
                    // failure on the first page opens no output stream.
                    if (writer == null)
                    {
                        writer = new StreamWriter(new FileStream(OutFileName(), FileMode.Create));
                    }
                    fileReader = new StreamReader(sTempFilePath);
                    writer.WriteLine(fileReader.ReadToEnd());
                    fileReader.Close();
                }
            }
            // The writer is closed only on this success path; the early returns above leave it
            // open, except the one at the file check inside the loop.
            writer.Flush();
            writer.Close();
            writer.Dispose();
            // Deletes the temporary text file. On the early-return paths above, it stays in the
            // temp folder until the next export deletes it.
            File.Delete(sTempFilePath);
            return sERROR;
        }
        #endregion

        #region PDF Image Extraction
        /// <summary>
        /// The PDFImageExtract
        /// </summary>
        private string PDFImageExtract(ICommand acCmd)
        {
            string sERROR = string.Empty;
            int[] pages = null;
            Image img = null;
            bool bisFileCreated = false;
            // This try catches only the custom exception; anything else raised while reading
            // parameters reaches ReadAndPlayCommand's general catch.
            try
            {
                PDFPath2(CmdTask.FindVariableValue(Convert.ToString(acCmd.GetParameter(PayloadLoader.LoadConfigString(247750)))));
                UserPassword(CmdTask.FindVariableValue(Convert.ToString(acCmd.GetParameter(PayloadLoader.LoadConfigString(247770)))));
                OwnerPassword(CmdTask.FindVariableValue(Convert.ToString(acCmd.GetParameter(PayloadLoader.LoadConfigString(247798)))));
                // The document this loads into d0816Lib is the one RenderPage draws from in both
                // loops below.
                sERROR = ReadDocumentInformation(PDFPath2(), UserPassword(), OwnerPassword());
                if (!string.IsNullOrEmpty(sERROR))
                {
                    return sERROR;
                }
                // The folder is trimmed here and again when image paths are built; pdfCreatepath
                // then requires its directory to exist.
                OutputFolder(CmdTask.FindVariableValue(Convert.ToString(acCmd.GetParameter(PayloadLoader.LoadConfigString(247828)))).Trim());
                ImagePrefix(CmdTask.FindVariableValue(Convert.ToString(acCmd.GetParameter(PayloadLoader.LoadConfigString(247852)))));
                sERROR = pdfCreatepath(OutputFolder());
                if (!string.IsNullOrEmpty(sERROR))
                {
                    return sERROR;
                }
            }
            catch (ConcreteTaskExecutorCustomException ex)
            {
                return ex.Message;
            }
            // These conversions sit outside any local try, so a non-numeric value, or one outside
            // Int16 such as 40000, throws into ReadAndPlayCommand's general catch.
            ImgType(Convert.ToString(acCmd.GetParameter(PayloadLoader.LoadConfigString(247874))));
            Jpegquality(Convert.ToInt16(acCmd.GetParameter(PayloadLoader.LoadConfigString(247896))));
            HorizontalDpi(Convert.ToInt16(acCmd.GetParameter(PayloadLoader.LoadConfigString(247922))));
            VerticalDpi(Convert.ToInt16(acCmd.GetParameter(PayloadLoader.LoadConfigString(247948))));
            ChangeColourFormat(Convert.ToInt16(acCmd.GetParameter(PayloadLoader.LoadConfigString(247974))));
            changecoloroption(Convert.ToInt16(acCmd.GetParameter(PayloadLoader.LoadConfigString(247988))) == 2);
            TiffCompression(Convert.ToString(acCmd.GetParameter(PayloadLoader.LoadConfigString(248014))));
            AllPages(Convert.ToInt16(acCmd.GetParameter(PayloadLoader.LoadConfigString(248034))) == 1);
            PageRange(Convert.ToString(acCmd.GetParameter(PayloadLoader.LoadConfigString(248060))));
            Overwrite(Convert.ToBoolean(acCmd.GetParameter(PayloadLoader.LoadConfigString(248074))));

            // This converter renders pages; Savefile creates its own converter for format
            // conversion and saving.
            eNDvaTE9RElms8ERAGD.ImageConverter converter = new eNDvaTE9RElms8ERAGD.ImageConverter();
            try
            {
                if (AllPages())
                {
                    // The progress form is sized to the total page count and shown above other
                    // windows while the pages are rendered.
                    frmProccesing progress = new frmProccesing(m_totPageCount);
                    progress.TopMost = true;
                    progress.TopLevel = true;
                    progress.Show();
                    for (int page = 1; page <= m_totPageCount; page++)
                    {
                        // DoEvents lets pending window messages run around each progress update,
                        // so the form repaints during the page loop.
                        System.Windows.Forms.Application.DoEvents();
                        progress.IncrementProgressBar = page - 1;
                        progress.setImageCounter = "";
                        System.Windows.Forms.Application.DoEvents();
                        long stopStatus;
                        // A stop or suspend request ends the loop: images already saved remain,
                        // the form is closed, and the method returns the still-empty result.
                        if (CheckforStopSuspendTask(out stopStatus))
                        {
                            break;
                        }
                        bisFileCreated = false;
                        // The file name is the prefix plus string.Format applied to a configured
                        // pattern joined with ImgFormat's lowercased extension, with the page
                        // number as the argument.
                        string imagePath = Path.Combine(OutputFolder().Trim(), ImagePrefix() + string.Format(PayloadLoader.LoadConfigString(248096) + ImgFormat().ToLower(), page));
                        if (!Overwrite() && File.Exists(imagePath))
                        {
                            bisFileCreated = true;
                        }
                        if (!bisFileCreated)
                        {
                            // Each page is rendered and saved, then the image is disposed. On a
                            // save failure the form is closed and the message names the path that
                            // failed.
                            img = converter.RenderPage(d0816Lib, page, 200);
                            if (!Savefile(img, imagePath, HorizontalDpi(), VerticalDpi(), changecoloroption()))
                            {
                                img.Dispose();
                                progress.Close();
                                return PayloadLoader.LoadConfigString(248108) + imagePath + PayloadLoader.LoadConfigString(248152);
                            }
                            img.Dispose();
                        }
                    }
                    progress.Close();
                }
                else
                {
                    try
                    {
                        // Parsing and validation share one try: a parse exception returns a
                        // message that contains the raw range text, while a validation message is
                        // returned after the try.
                        pages = ParsePageRange();
                        sERROR = ValidatePages(pages, "");
                    }
                    catch (Exception ex)
                    {
                        Log.Write(Log.Modules.EventManager, Log.LogTypes.Error, PayloadLoader.LoadConfigString(248158), string.Empty, ex);
                        return PayloadLoader.LoadConfigString(248204) + PageRange() + PayloadLoader.LoadConfigString(248246);
                    }
                    if (!string.IsNullOrEmpty(sERROR))
                    {
                        return sERROR;
                    }
                    frmProccesing progress = new frmProccesing(pages.Length);
                    progress.TopMost = true;
                    progress.TopLevel = true;
                    progress.Show();
                    foreach (int page in pages)
                    {
                        System.Windows.Forms.Application.DoEvents();
                        progress.IncrementProgressBar = page - 1;
                        progress.setImageCounter = "";
                        System.Windows.Forms.Application.DoEvents();
                        long stopStatus;
                        if (CheckforStopSuspendTask(out stopStatus))
                        {
                            break;
                        }
                        bisFileCreated = false;
                        // Unlike the all-pages branch, the folder is not trimmed again here,
                        // although OutputFolder was already trimmed when it was stored.
                        string imagePath = Path.Combine(OutputFolder(), ImagePrefix() + string.Format(PayloadLoader.LoadConfigString(248252) + ImgFormat().ToLower(), page));
                        if (!Overwrite() && File.Exists(imagePath))
                        {
                            bisFileCreated = true;
                        }
                        if (!bisFileCreated)
                        {
                            img = converter.RenderPage(d0816Lib, page, 200);
                            if (!Savefile(img, imagePath, HorizontalDpi(), VerticalDpi(), changecoloroption()))
                            {
                                img.Dispose();
                                progress.Close();
                                return PayloadLoader.LoadConfigString(248264) + imagePath + PayloadLoader.LoadConfigString(248308);
                            }
                            img.Dispose();
                        }
                    }
                    progress.Close();
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.EventManager, Log.LogTypes.Error, PayloadLoader.LoadConfigString(248314), string.Empty, ex);
                return ex.Message;
            }
            return sERROR;
        }

        /// <summary>
        /// The ImgFormat
        /// </summary>
        private string ImgFormat()
        {
            // Enum.Parse is case-sensitive here and throws ArgumentException for text that is not
            // a PDFImageType name or a number. ImageFormat's ToString gives the format name (Jpeg,
            // Png and so on), and callers lowercase the joined result.
            switch ((PDFImageType)Enum.Parse(typeof(PDFImageType), ImgType()))
            {
                case PDFImageType.TIFF:
                    return PayloadLoader.LoadConfigString(248360) + ImageFormat.Tiff;
                case PDFImageType.BMP:
                    return PayloadLoader.LoadConfigString(248366) + ImageFormat.Bmp;
                case PDFImageType.JPEG:
                    return PayloadLoader.LoadConfigString(248372) + ImageFormat.Jpeg;
                case PDFImageType.GIF:
                    return PayloadLoader.LoadConfigString(248378) + ImageFormat.Gif;
                case PDFImageType.PNG:
                    return PayloadLoader.LoadConfigString(248384) + ImageFormat.Png;
                case PDFImageType.WMF:
                    return PayloadLoader.LoadConfigString(248390) + ImageFormat.Wmf;
                case PDFImageType.EMF:
                    return PayloadLoader.LoadConfigString(248396) + ImageFormat.Emf;
                case PDFImageType.EXIF:
                    return PayloadLoader.LoadConfigString(248402) + ImageFormat.Exif;
                default:
                    return PayloadLoader.LoadConfigString(248408) + ImageFormat.Tiff;
            }
        }

        /// <summary>
        /// The OldImageformat
        /// </summary>
        private ImageFormat OldImageformat()
        {
            // Gives the System.Drawing format Savefile passes to Image.Save. For a numeric ImgType
            // outside the listed members it returns null.
            switch ((PDFImageType)Enum.Parse(typeof(PDFImageType), ImgType()))
            {
                case PDFImageType.TIFF:
                    return ImageFormat.Tiff;
                case PDFImageType.BMP:
                    return ImageFormat.Bmp;
                case PDFImageType.JPEG:
                    return ImageFormat.Jpeg;
                case PDFImageType.GIF:
                    return ImageFormat.Gif;
                case PDFImageType.PNG:
                    return ImageFormat.Png;
                case PDFImageType.WMF:
                    return ImageFormat.Wmf;
                case PDFImageType.EMF:
                    return ImageFormat.Emf;
                case PDFImageType.EXIF:
                    return ImageFormat.Exif;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The PDFTiffCompression
        /// </summary>
        private EncoderValue PDFTiffCompression()
        {
            // Maps the compression name to a TIFF encoder value; a numeric string that matches no
            // member falls through to no compression.
            switch ((TiffCompressions)Enum.Parse(typeof(TiffCompressions), TiffCompression()))
            {
                case TiffCompressions.None:
                    return EncoderValue.CompressionNone;
                case TiffCompressions.LZW:
                    return EncoderValue.CompressionLZW;
                case TiffCompressions.RLE:
                    return EncoderValue.CompressionRle;
                case TiffCompressions.CCITTGroup3:
                    return EncoderValue.CompressionCCITT3;
                case TiffCompressions.CCITTGroup4:
                    return EncoderValue.CompressionCCITT4;
                default:
                    return EncoderValue.CompressionNone;
            }
        }

        /// <summary>
        /// The PDFImageColor
        /// </summary>
        private PixelFormat PDFImageColor()
        {
            // Enum.Parse accepts the number as decimal text even when ColorFormat has no member
            // for it, so an undefined value such as 99 reaches the default and yields 32-bit ARGB.
            switch ((ColorFormat)Enum.Parse(typeof(ColorFormat), Convert.ToString(ChangeColourFormat())))
            {
                case ColorFormat.Color32bit:
                    return PixelFormat.Format32bppArgb;
                case ColorFormat.Color24bit:
                    return PixelFormat.Format24bppRgb;
                case ColorFormat.Color16bit:
                    return PixelFormat.Format16bppRgb555;
                case ColorFormat.Color8bit:
                    return PixelFormat.Format8bppIndexed;
                case ColorFormat.Color4bit:
                    return PixelFormat.Format4bppIndexed;
                case ColorFormat.Color1bit:
                    return PixelFormat.Format1bppIndexed;
                default:
                    return PixelFormat.Format32bppArgb;
            }
        }

        /// <summary>
        /// The InitializePalette
        /// </summary>
        private void InitializePalette()
        {
            // A new quantizer on every call means the Clear that follows in Savefile always runs
            // on an empty instance.
            m_aquantizer = new PaletteQuantizer();
        }

        /// <summary>
        /// Converts a rendered page to the requested colour depth, sets its DPI, and writes it in
        /// the requested format, returning false after logging any exception. The caller keeps
        /// ownership of img; only copies made here are disposed.
        /// </summary>
        private bool Savefile(Image img, string sglFilePath, float dpiX, float dpiY, bool bcolorchanges)
        {
            bool bresult;
            Bitmap imgToManage1;
            Image imgToManage = null;
            eNDvaTE9RElms8ERAGD.ImageConverter converter = new eNDvaTE9RElms8ERAGD.ImageConverter();
            try
            {
                PixelFormat OldColor = PDFImageColor();

                // One-bit output is always converted with ConvertTo1bpp. Four- and eight-bit
                // output uses the optimized converters only when the colour option is on. 32-bit
                // output reuses the rendered image. Every other case, including 4 or 8 bits with
                // the option off, goes through the palette quantizer.
                if (OldColor == PixelFormat.Format1bppIndexed)
                {
                    imgToManage = converter.ConvertTo1bpp((Bitmap)img);
                }
                else if (OldColor == PixelFormat.Format4bppIndexed && bcolorchanges == true)
                {
                    imgToManage = converter.ConvertTo4bppOptimized((Bitmap)img);
                }
                else if (OldColor == PixelFormat.Format8bppIndexed && bcolorchanges == true)
                {
                    imgToManage = converter.ConvertTo8bppOptimized((Bitmap)img);
                }
                else if (OldColor == PixelFormat.Format32bppArgb)
                {
                    imgToManage = img;
                }
                else
                {
                    InitializePalette();
                    m_aquantizer.Clear();

                    Extend.AddColorsToQuantizer(img, m_aquantizer);

                    imgToManage = Extend.ChangePixelFormat(img, OldColor, m_aquantizer);
                }
                // The cast throws InvalidCastException when the converted image is not a Bitmap;
                // the catch below turns that into a false result.
                Bitmap READYTOSAVEIMAGE = (Bitmap)imgToManage;

                // SetResolution changes only the stored DPI, not the pixels. On the 32-bit path
                // this object is the caller's image, so its resolution changes too.
                READYTOSAVEIMAGE.SetResolution(dpiX, dpiY);

                // When the colour option is on and the depth is not 4 or 8 bits, the image is
                // converted to 24 bits; this includes 1-bit and 32-bit output. The clone lets the
                // converter's result be disposed at once.
                if (OldColor != PixelFormat.Format4bppIndexed && OldColor != PixelFormat.Format8bppIndexed)
                {
                    if (bcolorchanges != false)
                    {
                        imgToManage1 = converter.ConvertTo24bppOptimized(READYTOSAVEIMAGE);
                        READYTOSAVEIMAGE = (Bitmap)imgToManage1.Clone();
                        imgToManage1.Dispose();
                    }
                }

                // ImgType is compared with the enum names exactly as written. TIFF goes through
                // the converter together with the chosen compression, and JPEG through JpegSave
                // with the stored quality.
                if (ImgType() == Convert.ToString(PDFImageType.TIFF))
                {
                    converter.ConvertToBlackWhite(sglFilePath, READYTOSAVEIMAGE, PDFTiffCompression());
                }
                else if (ImgType() == Convert.ToString(PDFImageType.JPEG))
                {
                    converter.JpegSave(sglFilePath, READYTOSAVEIMAGE, Jpegquality());
                }
                else
                {
                    if (bcolorchanges != false)
                    {
                        // With the colour option on, PNG, WMF, EMF and EXIF output is first
                        // written to a fixed temporary BMP, then reloaded and saved in the target
                        // format. Other formats are saved directly.
                        if (OldImageformat() == ImageFormat.Png || OldImageformat() == ImageFormat.Wmf || OldImageformat() == ImageFormat.Emf || OldImageformat() == ImageFormat.Exif)
                        {
                            string tempPath = Path.GetTempPath();

                            if (!Directory.Exists(tempPath))
                            {
                                Directory.CreateDirectory(tempPath);
                            }
                            tempPath = tempPath + PayloadLoader.LoadConfigString(248414);

                            if (File.Exists(tempPath))
                            {
                                File.Delete(tempPath);
                            }
                            READYTOSAVEIMAGE.Save(tempPath, ImageFormat.Bmp);

                            // Image.FromFile keeps the file locked while the image lives, so
                            // tempImage must be disposed before the temporary file can be deleted
                            // below.
                            Bitmap tempImage = (Bitmap)Image.FromFile(tempPath);
                            tempImage.Save(sglFilePath, OldImageformat());

                            tempImage.Dispose();

                            File.Delete(tempPath);
                        }
                        else
                        {
                            READYTOSAVEIMAGE.Save(sglFilePath, OldImageformat());
                        }
                    }
                    else
                    {
                        READYTOSAVEIMAGE.Save(sglFilePath, OldImageformat());
                    }
                }

                // The copies made here are released. The rendered page belongs to the caller.
                if (READYTOSAVEIMAGE != imgToManage)
                {
                    READYTOSAVEIMAGE.Dispose();
                }
                if (imgToManage != img)
                {
                    imgToManage.Dispose();
                }
                bresult = true;
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.EventManager, Log.LogTypes.Error, PayloadLoader.LoadConfigString(248436), string.Empty, ex);

                bresult = false;
            }
            return bresult;
        }
        #endregion

        #region Merge PDF
        /// <summary>
        /// The Merge
        /// </summary>
        private string Merge(ICommand acCmd)
        {
            // The merged output is named by one parameter, and the sources come as table rows;
            // Arrayvalue casts the parameter to Array without checking it.
            string sERROR = string.Empty;
            OutFileName(CmdTask.FindVariableValue(Convert.ToString(acCmd.GetParameter(PayloadLoader.LoadConfigString(248460)))));
            Arrayvalue((Array)acCmd.GetParameter(PayloadLoader.LoadConfigString(248480)));
            Overwrite(Convert.ToBoolean(acCmd.GetParameter(PayloadLoader.LoadConfigString(248504))));
            sERROR = pdfCreatepath(OutFileName());
            if (!string.IsNullOrEmpty(sERROR))
            {
                return sERROR;
            }
            // An existing output with overwrite off returns the empty result, and no merge takes
            // place.
            if (!Overwrite() && File.Exists(OutFileName()))
            {
                return sERROR;
            }
            sERROR = MergeFiles(Arrayvalue(), OutFileName());
            return sERROR;
        }

        /// <summary>
        /// Builds the output in stages: a new document is saved as a seed, then each row reloads
        /// the output, loads its source, extracts the wanted pages into a new document, merges that
        /// into the reloaded output and saves it again. Finally the first page, which came from the
        /// seed, is cut away.
        /// </summary>
        private string MergeFiles(Array mergeFiles, string outputPath)
        {
            string sERROR = string.Empty;
            // Rows come from dimension 0. For each row, column 1 is the path, 2 the user password,
            // 3 the owner password, 4 the all-pages flag (1 means all) and 5 the range.
            int fileCount = mergeFiles.GetLength(0);
            int targetDocument = 0;
            int mergedDocument = 0;
            try
            {
                try
                {
                    // An existing output is only checked for access here; the SaveToFile of the
                    // new seed document overwrites it.
                    if (File.Exists(outputPath))
                    {
                        string sDelete = OpenTempFileToCreateFile(outputPath);
                        if (!string.IsNullOrEmpty(sDelete))
                        {
                            throw new Exception(sDelete);
                        }
                    }
                    d0816Lib.NewDocument();
                    d0816Lib.SaveToFile(outputPath);
                    for (int index = 0; index < fileCount; index++)
                    {
                        // Each row replaces the shared path and password settings, so
                        // LoadPdfDocument below opens that row's file with its own owner or user
                        // password.
                        PDFPath2(Convert.ToString(mergeFiles.GetValue(index, 1)));
                        UserPassword(Convert.ToString(mergeFiles.GetValue(index, 2)));
                        OwnerPassword(Convert.ToString(mergeFiles.GetValue(index, 3)));
                        AllPages(Convert.ToInt32(mergeFiles.GetValue(index, 4)) == 1);
                        PageRange(Convert.ToString(mergeFiles.GetValue(index, 5)));
                        // Document information is read and published only for the first row; a
                        // failure there returns before anything is merged.
                        if (index == 0)
                        {
                            sERROR = ReadDocumentInformation(PDFPath2(), UserPassword(), OwnerPassword());
                            if (!string.IsNullOrEmpty(sERROR))
                            {
                                return sERROR;
                            }
                        }
                        // Reloading the saved output each time makes every merge append to what
                        // earlier rows produced; its ID is kept as the merge target.
                        d0816Lib.LoadFromFile(outputPath, "");
                        targetDocument = d0816Lib.SelectedDocument();
                        int errorStatus;
                        // A nonzero status means the load succeeded; a zero status trims and saves
                        // the output, then returns the configured message.
                        LoadPdfDocument(out errorStatus);
                        if (errorStatus != 0)
                        {
                            // The page count of this row's source replaces the previous one, so
                            // ValidatePages below checks the range against this file.
                            m_totPageCount = d0816Lib.PageCount();
                            if (AllPages())
                            {
                                // A configured prefix followed by the page count forms the range
                                // that copies every page. The extracted copy becomes the selected
                                // document, and its ID is taken for merging.
                                d0816Lib.ExtractPageRanges(PayloadLoader.LoadConfigString(248526) + d0816Lib.PageCount());
                                mergedDocument = d0816Lib.SelectedDocument();
                                d0816Lib.SelectDocument(targetDocument);
                                d0816Lib.MergeDocument(mergedDocument);
                                d0816Lib.SaveToFile(outputPath);
                            }
                            else
                            {
                                try
                                {
                                    PageNumbers(ParsePageRange());
                                }
                                catch (Exception ex)
                                {
                                    Log.Write(Log.Modules.EventManager, Log.LogTypes.Error, PayloadLoader.LoadConfigString(248534), string.Empty, ex);
                                    // Every error exit inside the loop first trims the seed page
                                    // and saves, so the output keeps the pages merged by earlier
                                    // rows.
                                    d0816Lib.SelectDocument(targetDocument);
                                    d0816Lib.ExtractPages(2, d0816Lib.PageCount() - 1);
                                    d0816Lib.SaveToFile(outputPath);
                                    return PayloadLoader.LoadConfigString(248564) + PageRange() + PayloadLoader.LoadConfigString(248606);
                                }
                                sERROR = ValidatePages(PageNumbers(), PDFPath2());
                                if (!string.IsNullOrEmpty(sERROR))
                                {
                                    d0816Lib.SelectDocument(targetDocument);
                                    d0816Lib.ExtractPages(2, d0816Lib.PageCount() - 1);
                                    d0816Lib.SaveToFile(outputPath);
                                    return sERROR;
                                }
                                // The raw range text, not the parsed list, goes to the library;
                                // parsing and validation only decide whether to proceed.
                                d0816Lib.ExtractPageRanges(PageRange());
                                mergedDocument = d0816Lib.SelectedDocument();
                                d0816Lib.SelectDocument(targetDocument);
                                d0816Lib.MergeDocument(mergedDocument);
                                d0816Lib.SaveToFile(outputPath);
                            }
                        }
                        else
                        {
                            d0816Lib.SelectDocument(targetDocument);
                            d0816Lib.ExtractPages(2, d0816Lib.PageCount() - 1);
                            d0816Lib.SaveToFile(outputPath);
                            return PayloadLoader.LoadConfigString(248612);
                        }
                    }
                    // ExtractPages(2, PageCount() - 1) keeps everything after the first page. For
                    // example, a seed page plus 3 and 2 merged pages gives 6 pages, and pages 2 to
                    // 6 are saved.
                    d0816Lib.SelectDocument(targetDocument);
                    d0816Lib.ExtractPages(2, d0816Lib.PageCount() - 1);
                    d0816Lib.SaveToFile(outputPath);
                }
                catch (Exception ex)
                {
                    Log.Write(Log.Modules.EventManager, Log.LogTypes.Error, PayloadLoader.LoadConfigString(248656), string.Empty, ex);
                    return ex.Message;
                }
            }
            finally
            {
                // While mergedDocument is still 0, the output is deleted; so with an empty table,
                // or a failure before the first extract, no file is left. Once a copy has been
                // selected for merging, the output is kept even if a later row fails.
                if (mergedDocument == 0 && File.Exists(outputPath))
                {
                    File.Delete(outputPath);
                }
            }
            return sERROR;
        }
        #endregion

        #region Split PDF
        /// <summary>
        /// The Splitpdf
        /// </summary>
        private string Splitpdf(ICommand acCmd)
        {
            // Reads the source and destination settings and validates them, then reads a
            // mode-specific value into PageRange and sends the split to one of four helpers.
            string sERROR = string.Empty;
            string password = string.Empty;
            int[] pages = null;
            try
            {
                PDFPath2(CmdTask.FindVariableValue(Convert.ToString(acCmd.GetParameter(PayloadLoader.LoadConfigString(248686)))));
                UserPassword(CmdTask.FindVariableValue(Convert.ToString(acCmd.GetParameter(PayloadLoader.LoadConfigString(248706)))));
                OwnerPassword(CmdTask.FindVariableValue(Convert.ToString(acCmd.GetParameter(PayloadLoader.LoadConfigString(248734)))));
                OutputFolder(CmdTask.FindVariableValue(Convert.ToString(acCmd.GetParameter(PayloadLoader.LoadConfigString(248764)))).Trim());
                OutFileName(CmdTask.FindVariableValue(Convert.ToString(acCmd.GetParameter(PayloadLoader.LoadConfigString(248788)))));
                // Unlike text export, the source file's existence is checked here before any load.
                if (!File.Exists(PDFPath2()))
                {
                    return PayloadLoader.LoadConfigString(248808) + PDFPath2() + PayloadLoader.LoadConfigString(248846);
                }
                sERROR = ReadDocumentInformation(PDFPath2(), UserPassword(), OwnerPassword());
                if (!string.IsNullOrEmpty(sERROR))
                {
                    return sERROR;
                }
                Overwrite(Convert.ToBoolean(acCmd.GetParameter(PayloadLoader.LoadConfigString(248924))));
                sERROR = pdfCreatepath(OutputFolder());
                if (!string.IsNullOrEmpty(sERROR))
                {
                    return sERROR;
                }
            }
            catch (ConcreteTaskExecutorCustomException ex)
            {
                return ex.Message;
            }
            // The mode number decides which parameter fills PageRange: mode 1 reads a
            // pages-per-file number, and the other modes read a range or a bookmark level.
            SplitType(Convert.ToInt32(acCmd.GetParameter(PayloadLoader.LoadConfigString(248946))));
            if (SplitType() != 1)
            {
                PageRange(Convert.ToString(acCmd.GetParameter(PayloadLoader.LoadConfigString(248972))));
            }
            else
            {
                PageRange(Convert.ToString(acCmd.GetParameter(PayloadLoader.LoadConfigString(248986))));
            }
            // The base output name joins the folder, a configured separator, the file name and a
            // configured ending; each helper derives its numbered part names from it.
            SplitFileName(OutputFolder() + PayloadLoader.LoadConfigString(249014) + OutFileName() + PayloadLoader.LoadConfigString(249020));
            // The owner password wins when it is set. The chosen password is passed on, but
            // Splitting still opens the file through LoadPdfDocument with the stored settings.
            if (OwnerPassword() != "")
            {
                password = OwnerPassword();
            }
            else
            {
                password = UserPassword();
            }
            // A mode number other than 1 to 4 matches no case and returns the empty result, so
            // nothing is split.
            switch (SplitType())
            {
                case 1:
                    sERROR = Splitting(PDFPath2(), Convert.ToDouble(PageRange()), password, SplitFileName());
                    break;
                case 2:
                    {
                        try
                        {
                            pages = ParsePageRange();
                        }
                        catch (Exception ex)
                        {
                            Log.Write(Log.Modules.EventManager, Log.LogTypes.Error, PayloadLoader.LoadConfigString(249032), string.Empty, ex);
                            return PayloadLoader.LoadConfigString(249086) + PageRange() + PayloadLoader.LoadConfigString(249128);
                        }
                        string extension = Path.GetExtension(SplitFileName());
                        // The suffix is inserted before the extension at the end of the path.
                        SplitFileName(SplitFileName().Substring(0, SplitFileName().Length - extension.Length) + PayloadLoader.LoadConfigString(249134) + extension);
                        // Only access is checked here; the overwrite setting is applied later, in
                        // ExtractSelectedPages.
                        if (File.Exists(SplitFileName()))
                        {
                            string sDelete = OpenTempFileToCreateFile(SplitFileName());
                            if (!string.IsNullOrEmpty(sDelete))
                            {
                                throw new Exception(sDelete);
                            }
                        }
                        sERROR = ExtractSelectedPages(PDFPath2(), pages, password, SplitFileName());
                        break;
                    }
                case 3:
                    sERROR = SplitByEmptyPage(PDFPath2(), password, SplitFileName());
                    break;
                case 4:
                    {
                        // The level is 1-based, so 1 picks the top-level bookmarks. A level of 0,
                        // or one above the deepest depth found, indexes outside the list and
                        // throws to ReadAndPlayCommand's general catch.
                        int level = Convert.ToInt32(PageRange());
                        levels = GetBookmarkLevels(PDFPath2(), password);
                        // An empty list means the file has no outlines or the bookmark read
                        // failed, since GetBookmarkLevels logs exceptions instead of throwing.
                        if (levels.Count <= 0)
                        {
                            return PayloadLoader.LoadConfigString(249142) + PDFPath2() + PayloadLoader.LoadConfigString(249234);
                        }
                        sERROR = SplitByBookmarks(PDFPath2(), password, SplitFileName(), levels[level - 1]);
                        break;
                    }
            }
            return sERROR;
        }

        /// <summary>
        /// The Split Pdf
        /// </summary>
        private string Splitting(string sourcePath, double split, string password, string osglFilePath)
        {
            // Writes the source as consecutive parts of a fixed size, numbered from 1. A part
            // whose file already exists with overwrite off is skipped, but the page counter still
            // moves past its pages.
            string serr = string.Empty;
            double floatvalue = 0;
            string newfilename = string.Empty;
            bool bisFileCreated = false;

            try
            {
                PDFPath2(sourcePath);
                int errorStatus;
                LoadPdfDocument(out errorStatus);
                if (errorStatus == 0)
                {
                    return PayloadLoader.LoadConfigString(249286);
                }
                // The page count is kept as a double so the division below is not integer
                // division.
                floatvalue = d0816Lib.PageCount();
                // The size must be positive and no larger than the page count; a size equal to the
                // page count gives a single part.
                if (split <= 0)
                {
                    return PayloadLoader.LoadConfigString(249330) + PageRange() + PayloadLoader.LoadConfigString(249372);
                }
                if (floatvalue < split)
                {
                    return PayloadLoader.LoadConfigString(249378) + PageRange() + PayloadLoader.LoadConfigString(249420) + floatvalue + PayloadLoader.LoadConfigString(249490);
                }

                string ext = Path.GetExtension(osglFilePath);
                // For 10 pages in parts of 3, r = ceil(10 / 3) = 4, giving pages 1-3, 4-6, 7-9 and
                // then 10. A size of 2.5 also gives r = 4; the inner loop takes 2 pages per part,
                // so the last part receives pages 7 to 10.
                int r = Convert.ToInt32(Math.Ceiling(floatvalue / split));
                int pages = 1;

                for (int index = 1; index <= r; index++)
                {
                    bisFileCreated = false;

                    // Part names insert a configured separator and the part number before the
                    // extension, in the base name's folder.
                    newfilename = Path.Combine(Path.GetDirectoryName(osglFilePath), Path.GetFileNameWithoutExtension(osglFilePath) + PayloadLoader.LoadConfigString(249508) + index + ext);
                    if (!Overwrite() && File.Exists(newfilename))
                    {
                        bisFileCreated = true;
                    }

                    if (!bisFileCreated)
                    {
                        if (File.Exists(newfilename))
                        {
                            string sDelete = OpenTempFileToCreateFile(newfilename);
                            if (!string.IsNullOrEmpty(sDelete))
                            {
                                throw new Exception(sDelete);
                            }
                        }

                        string s2 = string.Empty;
                        // Every part except the last takes split pages (the whole part when split
                        // is fractional); the last takes whatever remains, up to the page count.
                        if (index < r)
                        {
                            for (int count = 1; count <= split; count++)
                            {
                                s2 = string.IsNullOrEmpty(s2) ? pages.ToString() : s2 + PayloadLoader.LoadConfigString(249514) + pages;
                                pages = pages + 1;
                            }
                        }
                        else
                        {
                            //TO the page if the pdf is not divded by the page
                            for (int I = pages; I <= floatvalue; I++)
                            {
                                // Page numbers are joined with a configured separator into one
                                // range string for ExtractPageRanges.
                                s2 = string.IsNullOrEmpty(s2) ? pages.ToString() : s2 + PayloadLoader.LoadConfigString(249520) + pages;
                                pages = pages + 1;
                            }
                        }

                        // A fresh copy of the source is loaded for each part. The extract becomes
                        // the selected document and is the one saved, and then the loaded copy is
                        // removed by its ID.
                        LoadPdfDocument(out errorStatus);
                        int outDocno = d0816Lib.SelectedDocument();
                        d0816Lib.ExtractPageRanges(s2);
                        d0816Lib.SaveToFile(newfilename);
                        d0816Lib.RemoveDocument(outDocno);
                    }
                    else
                    {
                        // Skipping an existing part advances by the whole-number part of split,
                        // matching the count the inner loop would have taken.
                        pages = pages + (int)split;
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the part being written at the failure is deleted; parts written earlier
                // remain.
                Log.Write(Log.Modules.EventManager, Log.LogTypes.Error, PayloadLoader.LoadConfigString(249526), string.Empty, ex);
                try
                {
                    if (File.Exists(newfilename))
                    {
                        File.Delete(newfilename);
                    }
                }
                catch (Exception exp)
                {
                    Log.Write(Log.Modules.EventManager, Log.LogTypes.Error, PayloadLoader.LoadConfigString(249560), string.Empty, exp);
                }

                return ex.Message;
            }
            return serr;
        }

        /// <summary>
        /// Splits at pages whose content stream has length 1. Such a page ends a part and is not
        /// included in it, and the last page always ends the final part. For 6 pages where page 3
        /// has length 1, part 1 holds pages 1-2 and part 2 holds pages 4-6.
        /// </summary>
        private string SplitByEmptyPage(string sourcePath, string password, string osglFilePath)
        {
            string serr = string.Empty;
            byte[] content = null;
            bool bisFileCreated = false;
            try
            {
                string ext = Path.GetExtension(osglFilePath);
                string newfilename = string.Empty;
                int fileIndex = 1;
                int startPage = 1;
                int endPage = 1;
                // Storing the chosen password as the owner password makes LoadPdfDocument try it
                // first; the source path was already stored by Splitpdf.
                OwnerPassword(password);
                int errorStatus;
                LoadPdfDocument(out errorStatus);
                if (errorStatus == 0)
                {
                    return PayloadLoader.LoadConfigString(249594);
                }
                int totalPages = d0816Lib.PageCount();
                // The first load only supplies the page count; each pass then reloads the source
                // so the extraction works on a fresh, selected copy.
                for (int page = 1; page <= totalPages; page++)
                {
                    PDFPath2(sourcePath);
                    OwnerPassword(password);
                    LoadPdfDocument(out errorStatus);
                    if (errorStatus == 0)
                    {
                        return PayloadLoader.LoadConfigString(249638);
                    }
                    d0816Lib.SelectPage(page);
                    content = d0816Lib.GetPageContentToString();
                    // Length 1 marks a separator page; the second test ends the last part whatever
                    // that page holds.
                    if (content.Length == 1 || page == d0816Lib.PageCount())
                    {
                        endPage = page;
                        bisFileCreated = false;
                        // Part names insert a configured separator and the part number before the
                        // extension. Skipped parts still use up a number, so the numbering stays
                        // tied to position.
                        newfilename = osglFilePath.Substring(0, osglFilePath.Length - ext.Length) + PayloadLoader.LoadConfigString(249682) + fileIndex + ext;
                        if (!Overwrite() && File.Exists(newfilename))
                        {
                            bisFileCreated = true;
                        }
                        if (!bisFileCreated)
                        {
                            // ExtractPages takes a start page and a count, and endPage - startPage
                            // leaves out endPage itself; raising it by one on the last page keeps
                            // that page in the final part.
                            if (endPage == totalPages)
                            {
                                endPage++;
                            }
                            if (File.Exists(newfilename))
                            {
                                string sDelete = OpenTempFileToCreateFile(newfilename);
                                if (!string.IsNullOrEmpty(sDelete))
                                {
                                    throw new Exception(sDelete);
                                }
                            }
                            d0816Lib.ExtractPages(startPage, endPage - startPage);
                            d0816Lib.SaveToFile(newfilename);
                        }
                        // The next part starts after the page that ended this one, so a separator
                        // page is dropped.
                        startPage = endPage + 1;
                        fileIndex++;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.EventManager, Log.LogTypes.Error, PayloadLoader.LoadConfigString(249688), string.Empty, ex);
                return ex.Message;
            }
            return serr;
        }

        /// <summary>
        /// Extracts the listed pages, in the order given, into one output file. The list is
        /// validated against this file's own page count before anything is written.
        /// </summary>
        private string ExtractSelectedPages(string sourcePath, int[] pages, string password, string outputPath)
        {
            string serr = string.Empty;
            try
            {
                PDFPath2(sourcePath);
                OwnerPassword(password);
                int errorStatus;
                LoadPdfDocument(out errorStatus);
                if (errorStatus == 0)
                {
                    return PayloadLoader.LoadConfigString(249730);
                }
                // The count is taken from this source so that ValidatePages checks against it and
                // not a count left from an earlier load.
                m_totPageCount = d0816Lib.PageCount();
                serr = ValidatePages(pages, "");
                string pageList = string.Empty;
                foreach (int page in pages)
                {
                    // The list is joined with a configured separator in its given order,
                    // duplicates kept, before the validation result is examined.
                    pageList = string.IsNullOrEmpty(pageList) ? page.ToString() : pageList + PayloadLoader.LoadConfigString(249774) + page;
                }
                if (!string.IsNullOrEmpty(serr))
                {
                    return serr;
                }
                // An existing output with overwrite off returns the empty result, so the split
                // counts as done without writing.
                if (!Overwrite() && File.Exists(outputPath))
                {
                    return serr;
                }
                // A second load supplies the selected copy to extract from. After saving, that
                // loaded copy is removed, while the extracted document stays in the library.
                LoadPdfDocument(out errorStatus);
                int outDocno = d0816Lib.SelectedDocument();
                d0816Lib.ExtractPageRanges(pageList);
                d0816Lib.SaveToFile(outputPath);
                d0816Lib.RemoveDocument(outDocno);
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.EventManager, Log.LogTypes.Error, PayloadLoader.LoadConfigString(249780), string.Empty, ex);
                return ex.Message;
            }
            return serr;
        }

        /// <summary>
        /// Loads the source with the password passed in, not through LoadPdfDocument, and walks
        /// every outline to fill the levels list. It returns a partial or empty list when an
        /// exception is logged.
        /// </summary>
        private List<Dictionary<int, int>> GetBookmarkLevels(string sourcePath, string password)
        {
            levels = new List<Dictionary<int, int>>();
            Dictionary<int, int> firstLevel = new Dictionary<int, int>();
            try
            {
                d0816Lib.LoadFromFile(sourcePath, password);
                // The ID is looked up at index DocumentCount(), the last position, which is the
                // document just loaded.
                int documentId = d0816Lib.GetDocumentID(d0816Lib.DocumentCount());
                int outlineCount = d0816Lib.OutlineCount();
                // Starting at -1 makes the first recorded chain land at depth 0.
                int level = -1;
                levels.Clear();
                if (outlineCount > 0)
                {
                    levels.Add(firstLevel);
                    // Outlines are visited by their overall index. Any already recorded as a
                    // descendant of an earlier one is stopped at once by IsOutlineAdded inside
                    // ReadOutlineLevel.
                    for (int index = 1; index <= outlineCount; index++)
                    {
                        d0816Lib.SelectDocument(documentId);
                        int outlineId = d0816Lib.GetOutlineID(index);
                        level = ReadOutlineLevel(level, outlineId);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.Player, Log.LogTypes.Error, PayloadLoader.LoadConfigString(249814), string.Empty, ex);
            }
            return levels;
        }

        /// <summary>
        /// Records the sibling chain that starts at outlineId one level below the level passed in,
        /// recursing into each sibling's first child. For A with children A1 and A2, followed by
        /// sibling B, the result is levels[0] = {A, B} and levels[1] = {A1, A2}.
        /// </summary>
        private int ReadOutlineLevel(int level, int outlineId)
        {
            try
            {
                // After the inner walk, outlineId holds the first child of the last sibling; if
                // that is zero or already recorded, the outer loop ends.
                while (outlineId != 0)
                {
                    if (IsOutlineAdded(outlineId))
                    {
                        break;
                    }
                    // Going one level deeper adds a dictionary for that depth the first time it is
                    // reached.
                    level++;
                    if (levels.Count <= level)
                    {
                        levels.Add(new Dictionary<int, int>());
                    }
                    int currentId = outlineId;
                    while (currentId != 0)
                    {
                        AddOutline(level, currentId);
                        // A child chain is read by the recursive call. That call gives back the
                        // depth it was passed, so this loop goes on adding siblings at its own
                        // depth.
                        outlineId = d0816Lib.GetFirstChildOutline(currentId);
                        if (outlineId != 0)
                        {
                            level = ReadOutlineLevel(level, outlineId);
                        }
                        currentId = d0816Lib.GetNextOutline(currentId);
                    }
                }
                // After recording a chain at depth d, the method returns d - 1, the depth its
                // caller passed in.
                level--;
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.EventManager, Log.LogTypes.Error, PayloadLoader.LoadConfigString(249854), string.Empty, ex);
            }
            return level;
        }

        private void AddOutline(int level, int outlineId)
        {
            try
            {
                // The duplicate check keeps Dictionary.Add from throwing when an outline is
                // reached a second time. The value stored is the outline's target page.
                if (!IsOutlineAdded(outlineId))
                {
                    levels[level].Add(outlineId, d0816Lib.GetOutlinePage(outlineId));
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.EventManager, Log.LogTypes.Error, PayloadLoader.LoadConfigString(249892), string.Empty, ex);
            }
        }

        private bool IsOutlineAdded(int outlineId)
        {
            bool bFound = false;
            try
            {
                // A linear scan across all depths: an outline counts as recorded whichever level
                // holds it.
                for (int index = 0; index < levels.Count; index++)
                {
                    if (levels[index].ContainsKey(outlineId))
                    {
                        bFound = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.EventManager, Log.LogTypes.Error, PayloadLoader.LoadConfigString(249918), string.Empty, ex);
            }
            return bFound;
        }

        /// <summary>
        /// Cuts the source at each bookmark page of the chosen level: each part runs from the
        /// previous cut up to, but not including, the next bookmark's page. For 10 pages with
        /// bookmarks on pages 1, 4 and 8, the parts are 1-3, 4-7 and 8-10; the empty span before
        /// page 1 writes nothing.
        /// </summary>
        private string SplitByBookmarks(string sourcePath, string password, string outputPath, Dictionary<int, int> Level)
        {
            string serr = string.Empty;
            try
            {
                d0816Lib.LoadFromFile(sourcePath, password);
                int documentId = d0816Lib.GetDocumentID(d0816Lib.DocumentCount());
                int startPage = 1;
                int endPage = 0;
                int fileIndex = 0;
                // Entries are used in the dictionary's enumeration order, so the cuts follow that
                // order and are not sorted by page.
                foreach (KeyValuePair<int, int> outline in Level)
                {
                    d0816Lib.SelectDocument(documentId);
                    endPage = outline.Value;
                    fileIndex = SavePageRange(outputPath, startPage, endPage, fileIndex);
                    // The next part starts at the bookmark page itself, because SavePageRange's
                    // count leaves out the end page.
                    startPage = endPage;
                    endPage = 0;
                }
                // endPage starts at 0 and is reset to 0 after every pass, so this tail step always
                // runs, covering the last bookmark's page through the end of the document.
                if (endPage == 0)
                {
                    d0816Lib.SelectDocument(documentId);
                    endPage = d0816Lib.PageCount() + 1;
                    fileIndex = SavePageRange(outputPath, startPage, endPage, fileIndex);
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.EventManager, Log.LogTypes.Error, PayloadLoader.LoadConfigString(249952), string.Empty, ex);
                serr = ex.Message;
            }
            return serr;
        }

        private int SavePageRange(string outputPath, int startPage, int endPage, int fileIndex)
        {
            // A count of zero or less, such as two bookmarks on the same page, writes nothing and
            // does not use up a file number.
            int pageCount = endPage - startPage;
            if (pageCount > 0)
            {
                fileIndex++;
                // The part name replaces every occurrence of one configured string in the full
                // path with a configured string, the part number and another configured string.
                string newfilename = Path.GetFullPath(outputPath).Replace(PayloadLoader.LoadConfigString(249994), PayloadLoader.LoadConfigString(250006) + fileIndex + PayloadLoader.LoadConfigString(250012));
                if (File.Exists(newfilename))
                {
                    string sDelete = OpenTempFileToCreateFile(newfilename);
                    if (!string.IsNullOrEmpty(sDelete))
                    {
                        throw new Exception(sDelete);
                    }
                }
                // Extracts from the currently selected document, which SplitByBookmarks selects
                // again before each call.
                d0816Lib.ExtractPages(startPage, pageCount);
                d0816Lib.SaveToFile(newfilename);
            }
            return fileIndex;
        }
        #endregion

        #region Get PDF Field
        /// <summary>
        /// The getpdffield
        /// </summary>
        private string getpdffield(ICommand acCmd)
        {
            // Returns early for a missing file or unreadable document information; otherwise every
            // table row is read into its task variable.
            string sERROR = string.Empty;
            try
            {
                PDFPath2(CmdTask.FindVariableValue(Convert.ToString(acCmd.GetParameter(PayloadLoader.LoadConfigString(250024)))));
                UserPassword(CmdTask.FindVariableValue(Convert.ToString(acCmd.GetParameter(PayloadLoader.LoadConfigString(250044)))));
                OwnerPassword(CmdTask.FindVariableValue(Convert.ToString(acCmd.GetParameter(PayloadLoader.LoadConfigString(250072)))));
                //TO Check if PDF is in the location
                if (!File.Exists(PDFPath2()))
                {
                    return PayloadLoader.LoadConfigString(250102) + PDFPath2() + PayloadLoader.LoadConfigString(250140);
                }
                sERROR = ReadDocumentInformation(PDFPath2(), UserPassword(), OwnerPassword());
                if (!string.IsNullOrEmpty(sERROR))
                {
                    return sERROR;
                }
            }
            catch (ConcreteTaskExecutorCustomException ex)
            {
                return ex.Message;
            }
            // The table is cast from the parameter without checking it. A value that is not an
            // Array throws InvalidCastException into ReadAndPlayCommand's general catch.
            Arrayvalue((Array)acCmd.GetParameter(PayloadLoader.LoadConfigString(250218)));
            sERROR = ReadFieldValues(PDFPath2(), UserPassword(), OwnerPassword(), Arrayvalue());
            return sERROR;
        }

        /// <summary>
        /// For each row, the value comes either from a text area on a page or from a form field
        /// matched by page and title, and is written to the task variable named in the row. The row
        /// count is taken from the stored table, the same object passed in as fieldDetails.
        /// </summary>
        private string ReadFieldValues(string sourcePath, string userPassword, string ownerPassword, Array fieldDetails)
        {
            string serr = string.Empty;
            string fieldName = string.Empty;
            string fieldType = string.Empty;
            string fieldValue = string.Empty;
            int pageNumber = 1;
            string variableName;
            // Table columns per row: 1 field name, 2 kind, 4 output variable, 5 to 8 area
            // coordinates, 9 page number.
            int rowCount = Arrayvalue().GetLength(0);
            try
            {
                int errorStatus;
                LoadPdfDocument(out errorStatus);
                if (errorStatus == 0)
                {
                    return PayloadLoader.LoadConfigString(250242);
                }
                for (int index = 0; index < rowCount; index++)
                {
                    // Each row loads a fresh copy and removes it at the end of the row, so
                    // selection and extraction settings do not carry from row to row.
                    LoadPdfDocument(out errorStatus);
                    int documentId = d0816Lib.SelectedDocument();
                    fieldName = Convert.ToString(Arrayvalue().GetValue(index, 1));
                    fieldType = Convert.ToString(Arrayvalue().GetValue(index, 2));
                    variableName = Convert.ToString(Arrayvalue().GetValue(index, 4));
                    pageNumber = Convert.ToInt16(Arrayvalue().GetValue(index, 9));
                    // Rows whose kind equals the configured value read text inside a rectangle;
                    // all others look up a form field.
                    if (fieldType == PayloadLoader.LoadConfigString(250286))
                    {
                        // The page, origin and measurement units are set before the area, because
                        // the four coordinates from columns 5 to 8 are applied in those terms.
                        d0816Lib.SelectPage(pageNumber);
                        d0816Lib.SetOrigin(0);
                        d0816Lib.SetMeasurementUnits(0);
                        d0816Lib.SetTextExtractionArea(Convert.ToDouble(Arrayvalue().GetValue(index, 5)), Convert.ToDouble(Arrayvalue().GetValue(index, 6)), Convert.ToDouble(Arrayvalue().GetValue(index, 7)), Convert.ToDouble(Arrayvalue().GetValue(index, 8)));
                        fieldValue = d0816Lib.GetPageText(8).TrimEnd();
                    }
                    else
                    {
                        pageNumber = Convert.ToInt16(Arrayvalue().GetValue(index, 9));
                        // The first field on the given page whose title matches exactly is used.
                        // If none matches, the value stays empty and the variable is set to an
                        // empty string.
                        for (int fieldCount = d0816Lib.FormFieldCount(), fieldIndex = 1; fieldIndex <= fieldCount; fieldIndex++)
                        {
                            if (d0816Lib.GetFormFieldPage(fieldIndex) == pageNumber && fieldName == d0816Lib.GetFormFieldTitle(fieldIndex))
                            {
                                fieldValue = d0816Lib.GetFormFieldValue(fieldIndex);
                                break;
                            }
                        }
                    }
                    // The value is reset after each row, so a row with no match does not reuse the
                    // previous row's text.
                    SetOutputVariable(variableName, fieldValue);
                    fieldValue = string.Empty;
                    d0816Lib.RemoveDocument(documentId);
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.EventManager, Log.LogTypes.Error, PayloadLoader.LoadConfigString(250302), string.Empty, ex);
                return ex.Message;
            }
            return serr;
        }
        #endregion

        #region Encrypt / Decrypt
        /// <summary>
        /// Checks that the source exists and that the two passwords differ, then that output and
        /// source differ and that the output folder exists. It then encodes eight permission flags
        /// and writes an encrypted copy.
        /// </summary>
        private string EncryptPdf(ICommand acCmd)
        {
            string sERROR = string.Empty;
            try
            {
                PDFPath2(CmdTask.FindVariableValue(Convert.ToString(acCmd.GetParameter(PayloadLoader.LoadConfigString(250338)))));
                UserPassword(CmdTask.FindVariableValue(Convert.ToString(acCmd.GetParameter(PayloadLoader.LoadConfigString(250358)))));
                OwnerPassword(CmdTask.FindVariableValue(Convert.ToString(acCmd.GetParameter(PayloadLoader.LoadConfigString(250386)))));
                if (!File.Exists(PDFPath2()))
                {
                    return PayloadLoader.LoadConfigString(250416) + PDFPath2() + PayloadLoader.LoadConfigString(250454);
                }
                // The comparison is exact and case-sensitive, so two empty passwords also count as
                // equal and are rejected.
                if (UserPassword().Equals(OwnerPassword()))
                {
                    return PayloadLoader.LoadConfigString(250532);
                }
                sERROR = ReadDocumentInformation(PDFPath2(), UserPassword(), OwnerPassword());
                if (!string.IsNullOrEmpty(sERROR))
                {
                    return sERROR;
                }
                OutFileName(CmdTask.FindVariableValue(Convert.ToString(acCmd.GetParameter(PayloadLoader.LoadConfigString(250622)))));
                Overwrite(Convert.ToBoolean(acCmd.GetParameter(PayloadLoader.LoadConfigString(250642))));
                // Source and output are compared after trimming and lowercasing, so paths
                // differing only in case count as the same file.
                if (PDFPath2().Trim().ToLower().Equals(OutFileName().Trim().ToLower()))
                {
                    return PayloadLoader.LoadConfigString(250664);
                }
                sERROR = pdfCreatepath(OutFileName());
                if (!string.IsNullOrEmpty(sERROR))
                {
                    return sERROR;
                }
                if (!Overwrite() && File.Exists(OutFileName()))
                {
                    return sERROR;
                }
            }
            catch (ConcreteTaskExecutorCustomException ex)
            {
                return ex.Message;
            }
            EncryptionStrength(Convert.ToInt32(acCmd.GetParameter(PayloadLoader.LoadConfigString(250744))));
            // Eight command parameters, each converted to Int16, are passed in order to
            // EncodePermissions, which returns the combined permission value.
            int permissions = d0816Lib.EncodePermissions(
                Convert.ToInt16(acCmd.GetParameter(PayloadLoader.LoadConfigString(250778))),
                Convert.ToInt16(acCmd.GetParameter(PayloadLoader.LoadConfigString(250792))),
                Convert.ToInt16(acCmd.GetParameter(PayloadLoader.LoadConfigString(250804))),
                Convert.ToInt16(acCmd.GetParameter(PayloadLoader.LoadConfigString(250820))),
                Convert.ToInt16(acCmd.GetParameter(PayloadLoader.LoadConfigString(250844))),
                Convert.ToInt16(acCmd.GetParameter(PayloadLoader.LoadConfigString(250864))),
                Convert.ToInt16(acCmd.GetParameter(PayloadLoader.LoadConfigString(250894))),
                Convert.ToInt16(acCmd.GetParameter(PayloadLoader.LoadConfigString(250930))));
            sERROR = EncryptFile(PDFPath2(), OutFileName(), UserPassword(), OwnerPassword(), EncryptionStrength(), permissions);
            return sERROR;
        }

        private string EncryptFile(string sourcePath, string outputPath, string userPassword, string ownerPassword, int strength, int permissions)
        {
            string serr = string.Empty;
            try
            {
                if (File.Exists(outputPath))
                {
                    string sDelete = OpenTempFileToCreateFile(outputPath);
                    if (!string.IsNullOrEmpty(sDelete))
                    {
                        throw new Exception(sDelete);
                    }
                }
                // The library call takes the owner password before the user password, the reverse
                // of this method's own parameter order.
                d0816Lib.EncryptFile(sourcePath, outputPath, ownerPassword, userPassword, strength, permissions);
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.EventManager, Log.LogTypes.Error, PayloadLoader.LoadConfigString(250944), string.Empty, ex);
                return ex.Message;
            }
            return serr;
        }

        /// <summary>
        /// Reads only the source, the owner password, the output and the overwrite flag, then
        /// writes a decrypted copy with the owner password.
        /// </summary>
        private string Decrypt(ICommand acCmd)
        {
            string sERROR = string.Empty;
            try
            {
                PDFPath2(CmdTask.FindVariableValue(Convert.ToString(acCmd.GetParameter(PayloadLoader.LoadConfigString(250988)))));
                // No user password is read here; UserPassword keeps any value from an earlier
                // command. LoadPdfDocument falls back to it only when the owner password is empty.
                OwnerPassword(CmdTask.FindVariableValue(Convert.ToString(acCmd.GetParameter(PayloadLoader.LoadConfigString(251008)))));
                if (!File.Exists(PDFPath2()))
                {
                    return PayloadLoader.LoadConfigString(251038) + PDFPath2() + PayloadLoader.LoadConfigString(251076);
                }
                sERROR = ReadDocumentInformation(PDFPath2(), UserPassword(), OwnerPassword());
                if (!string.IsNullOrEmpty(sERROR))
                {
                    return sERROR;
                }
                OutFileName(CmdTask.FindVariableValue(Convert.ToString(acCmd.GetParameter(PayloadLoader.LoadConfigString(251154)))));
                Overwrite(Convert.ToBoolean(acCmd.GetParameter(PayloadLoader.LoadConfigString(251174))));
                if (PDFPath2().Trim().ToLower().Equals(OutFileName().Trim().ToLower()))
                {
                    return PayloadLoader.LoadConfigString(251196);
                }
                sERROR = pdfCreatepath(OutFileName());
                if (!string.IsNullOrEmpty(sERROR))
                {
                    return sERROR;
                }
                if (!Overwrite() && File.Exists(OutFileName()))
                {
                    return sERROR;
                }
            }
            catch (ConcreteTaskExecutorCustomException ex)
            {
                return ex.Message;
            }
            sERROR = DecryptFile(PDFPath2(), OutFileName(), OwnerPassword());
            return sERROR;
        }

        private string DecryptFile(string sourcePath, string outputPath, string password)
        {
            string serr = "";
            try
            {
                if (File.Exists(outputPath))
                {
                    string sDelete = OpenTempFileToCreateFile(outputPath);
                    if (!string.IsNullOrEmpty(sDelete))
                    {
                        throw new Exception(sDelete);
                    }
                }
                // Only the owner password is passed to the library for decryption.
                d0816Lib.DecryptFile(sourcePath, outputPath, password);
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.EventManager, Log.LogTypes.Error, PayloadLoader.LoadConfigString(251276), string.Empty, ex);
                return ex.Message;
            }
            return serr;
        }
        #endregion

        #region pdf method
        /// <summary>
        /// Loads the source into a new PDFLibNet wrapper for text export and sets m_totPageCount
        /// from it. A missing file returns a message before any object is created.
        /// </summary>
        private string LoadPdfWrapper()
        {
            if (!File.Exists(PDFPath2()))
            {
                return PayloadLoader.LoadConfigString(251300) + PDFPath2() + PayloadLoader.LoadConfigString(251338);
            }
            string serr = "";
            // The passwords are set on the wrapper before LoadPDF so they are available when the
            // encrypted file is opened.
            m_pdfWrapper = new PDFLibNet.PDFWrapper("");
            m_pdfWrapper.UserPassword = UserPassword();
            m_pdfWrapper.OwnerPassword = OwnerPassword();
            try
            {
                // The stream stays open after loading and is kept in the field for CloseFile to
                // release.
                fileStream = new FileStream(PDFPath2(), FileMode.Open, FileAccess.Read);
                m_pdfWrapper.LoadPDF(fileStream);
                m_totPageCount = m_pdfWrapper.PageCount;
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.EventManager, Log.LogTypes.Error, PayloadLoader.LoadConfigString(251416), string.Empty, ex);
                return ex.Message;
            }
            return serr;
        }

        /// <summary>
        /// Loads PDFPath2() into the QuickPDF library. The owner password is tried first, then the
        /// user password, then none. errorStatus receives the value from LoadFromFile: zero means
        /// the load failed and 1 that it succeeded; the loaded document's ID is SelectedDocument()
        /// (ReadDocumentInformation passes the status as an ID). errorStatus stays 0 when the file
        /// does not exist, so callers must test it and not the returned string.
        /// </summary>
        private string LoadPdfDocument(out int errorStatus)
        {
            errorStatus = 0;
            if (!File.Exists(PDFPath2()))
            {
                return PayloadLoader.LoadConfigString(251442) + PDFPath2() + PayloadLoader.LoadConfigString(251480);
            }
            string serr = "";
            // Resetting first keeps a password from an earlier load from being reused when both
            // settings are now empty.
            OpenPassword(string.Empty);
            if (OwnerPassword() != "")
            {
                OpenPassword(OwnerPassword());
            }
            else if (UserPassword() != "")
            {
                OpenPassword(UserPassword());
            }
            try
            {
                // The status from LoadFromFile is passed back to the caller, and the page count is
                // read from the library right after the load.
                errorStatus = d0816Lib.LoadFromFile(PDFPath2(), OpenPassword());
                m_totPageCount = d0816Lib.PageCount();
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.EventManager, Log.LogTypes.Error, PayloadLoader.LoadConfigString(251558), string.Empty, ex);
                return ex.Message;
            }
            return serr;
        }

        /// <summary>
        /// Rejects page 0 and any page above m_totPageCount, returning the first failure found.
        /// When fileName is given, the message names that file. An empty list passes.
        /// </summary>
        private string ValidatePages(int[] pages, string fileName = "")
        {
            string serr = "";
            try
            {
                foreach (int page in pages)
                {
                    // Pages are checked in list order, so with 12 pages the list 0, 20 is reported
                    // for the 0 first.
                    if (page == 0)
                    {
                        return PayloadLoader.LoadConfigString(251584) + PageRange() + PayloadLoader.LoadConfigString(251626);
                    }
                    if (page > m_totPageCount)
                    {
                        if (fileName == "")
                        {
                            return PayloadLoader.LoadConfigString(251632) + PageRange() + PayloadLoader.LoadConfigString(251674) + m_totPageCount + PayloadLoader.LoadConfigString(251744);
                        }
                        return PayloadLoader.LoadConfigString(251762) + PageRange() + PayloadLoader.LoadConfigString(251804) + fileName + PayloadLoader.LoadConfigString(251860) + m_totPageCount + PayloadLoader.LoadConfigString(251888);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.EventManager, Log.LogTypes.Error, PayloadLoader.LoadConfigString(251906), string.Empty, ex);
                return ex.Message;
            }
            return serr;
        }

        /// <summary>
        /// Splits on '-' and lists every page between the first two bounds, inclusive: "3-6" gives
        /// 3, 4, 5, 6. Surrounding spaces are accepted by Convert.ToInt32, and bounds in descending
        /// order make the array size negative, which throws.
        /// </summary>
        private int[] ExpandRange(string range)
        {
            string[] bounds = range.Split(new char[] { '-' });
            int[] limits = Array.ConvertAll(bounds, s => Convert.ToInt32(s));
            int[] pages = new int[limits[1] - limits[0] + 1];
            for (int index = 0, page = limits[0]; page <= limits[1]; index++, page++)
            {
                pages[index] = page;
            }
            return pages;
        }

        /// <summary>
        /// Turns the stored range text into page numbers, keeping the order and duplicates as
        /// written. A comma-separated text is split on ','; parts containing the configured range
        /// marker go through ExpandRange, and the rest are parsed as single numbers. Non-numeric
        /// parts throw, and callers catch that.
        /// </summary>
        private int[] ParsePageRange()
        {
            // The first check decides whether the text is a list. The nested check decides whether
            // any list item may be a span; lists without spans convert each item directly.
            if (PageRange().Contains(PayloadLoader.LoadConfigString(251932)))
            {
                if (PageRange().Contains(PayloadLoader.LoadConfigString(251938)))
                {
                    List<int> pages = new List<int>();
                    foreach (string part in PageRange().Split(new char[] { ',' }))
                    {
                        if (part.Contains(PayloadLoader.LoadConfigString(251944)))
                        {
                            pages.AddRange(ExpandRange(part));
                        }
                        else
                        {
                            pages.Add(Convert.ToInt32(part));
                        }
                    }
                    return pages.ToArray();
                }
                return Array.ConvertAll(PageRange().Split(new char[] { ',' }), s => Convert.ToInt32(s));
            }
            if (PageRange().Contains(PayloadLoader.LoadConfigString(251950)))
            {
                return ExpandRange(PageRange());
            }
            // Text with neither marker is a single page number.
            List<int> singlePage = new List<int>();
            singlePage.Add(Convert.ToInt32(PageRange()));
            return singlePage.ToArray();
        }

        private void SetOutputVariable(string variableName, string value)
        {
            // A name that starts with the configured marker is wrapped in a configured prefix and
            // suffix; every name is then wrapped again before the variable is set.
            if (variableName.IndexOf(PayloadLoader.LoadConfigString(251956)) == 0)
            {
                variableName = PayloadLoader.LoadConfigString(251962) + variableName + PayloadLoader.LoadConfigString(251968);
            }
            CmdTask.SetVariableValue(PayloadLoader.LoadConfigString(251974) + variableName + PayloadLoader.LoadConfigString(251980), value);
        }

        /// <summary>
        /// The pdfCreatepath
        /// </summary>
        private string pdfCreatepath(string path)
        {
            string serr = "";
            // An empty path is rejected with a message built around the empty value.
            if (string.IsNullOrEmpty(path))
            {
                return PayloadLoader.LoadConfigString(251986) + path + PayloadLoader.LoadConfigString(252024);
            }
            string checkPath;
            // A path ending in either configured extension, or in the configured suffix, is used
            // as it is; any other path has the suffix appended before its directory part is taken.
            if (Path.GetExtension(path).ToLower() == PayloadLoader.LoadConfigString(252102) || Path.GetExtension(path).ToLower() == PayloadLoader.LoadConfigString(252114))
            {
                checkPath = path;
            }
            else if (path.EndsWith(PayloadLoader.LoadConfigString(252126)))
            {
                checkPath = path;
            }
            else
            {
                checkPath = path + PayloadLoader.LoadConfigString(252132);
            }
            // With no directory part, the path itself must be an existing directory; otherwise
            // only its parent directory must exist. Nothing is created.
            if (string.IsNullOrEmpty(Path.GetDirectoryName(checkPath)))
            {
                if (!Directory.Exists(checkPath))
                {
                    return PayloadLoader.LoadConfigString(252138) + path + PayloadLoader.LoadConfigString(252210);
                }
            }
            else if (!Directory.Exists(Path.GetDirectoryName(checkPath)))
            {
                return PayloadLoader.LoadConfigString(252216) + path + PayloadLoader.LoadConfigString(252288);
            }
            return serr;
        }

        private string ReadDocumentInformation(string sourcePath, string userPassword, string ownerPassword)
        {
            string serr = string.Empty;
            try
            {
                int errorStatus;
                // Loads through LoadPdfDocument, so the stored path and passwords are used and the
                // parameters of this method are not read.
                LoadPdfDocument(out errorStatus);
                if (errorStatus == 0)
                {
                    return PayloadLoader.LoadConfigString(252294);
                }
                // The nonzero load status (1) names no document of its own, so this selects
                // nothing and the loaded document stays selected.
                d0816Lib.SelectDocument(errorStatus);
                // Three information fields, taken by index from the loaded document, are published
                // as system variables for the task.
                CmdTask.GlobalSysVars.SetSystemVariable(PayloadLoader.LoadConfigString(252338), d0816Lib.GetInformation(2));
                CmdTask.GlobalSysVars.SetSystemVariable(PayloadLoader.LoadConfigString(252358), d0816Lib.GetInformation(1));
                CmdTask.GlobalSysVars.SetSystemVariable(PayloadLoader.LoadConfigString(252380), d0816Lib.GetInformation(3));
                // Nor does this remove the loaded document: PDFImageExtract renders it after this
                // call without loading it again.
                d0816Lib.RemoveDocument(errorStatus);
            }
            catch (Exception ex)
            {
                // An exception is logged and the empty result is still returned, so the calling
                // handler goes on as if the information had been read.
                Log.Write(Log.Modules.EventManager, Log.LogTypes.Error, PayloadLoader.LoadConfigString(252404), string.Empty, ex);
            }
            return serr;
        }

        private string ClearDocumentInformation()
        {
            string serr = string.Empty;
            try
            {
                // Four system variables are set to empty; ReadAndPlayCommand calls this after any
                // handler that returns normally.
                CmdTask.GlobalSysVars.SetSystemVariable(PayloadLoader.LoadConfigString(252434), string.Empty);
                CmdTask.GlobalSysVars.SetSystemVariable(PayloadLoader.LoadConfigString(252460), string.Empty);
                CmdTask.GlobalSysVars.SetSystemVariable(PayloadLoader.LoadConfigString(252480), string.Empty);
                CmdTask.GlobalSysVars.SetSystemVariable(PayloadLoader.LoadConfigString(252502), string.Empty);
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.EventManager, Log.LogTypes.Error, PayloadLoader.LoadConfigString(252526), string.Empty, ex);
            }
            return serr;
        }
        #endregion
    }
}
