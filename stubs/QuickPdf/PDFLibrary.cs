// Replacement for Quick PDF Library 8.16's .NET class QuickPDFDLL0816.PDFLibrary (a Windows DLL),
// with only the members PdfPageCommand and ImageConverter call. Documents are held in memory as PDF
// bytes with the password they were opened with, under numeric IDs, one of them selected, as in
// Quick PDF (which starts with one blank document). PdfPig 0.1.16 reads them (information, page
// text, form fields, outlines), PDFsharp 6.2.4 writes them (new document, extract, merge, save,
// encrypt, decrypt), Debian's pdftoppm (poppler-utils) renders a page.
// The licence check is never passed: Unlocked() returns 0 whatever key UnlockKey was given.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using PdfSharp.Pdf.IO;
using UglyToad.PdfPig;
using UglyToad.PdfPig.AcroForms;
using UglyToad.PdfPig.AcroForms.Fields;
using UglyToad.PdfPig.Outline;
using SharpDocument = PdfSharp.Pdf.PdfDocument;

namespace QuickPDFDLL0816
{
    public class PDFLibrary
    {
        private class Document
        {
            public byte[] Data;
            public string Password;
            public int Page = 1;
            public List<AcroFieldBase> Fields;
            public List<Outline> Outlines;
        }

        private class Outline
        {
            public int Page;
            public int FirstChild;
            public int Next;
        }

        private readonly SortedDictionary<int, Document> documents = new SortedDictionary<int, Document>();
        // Document IDs start above 1, so that a call's status (0 or 1), such as the one
        // LoadFromFile returns, never names a document.
        private int lastId = 1;
        private int selected;
        private double areaLeft, areaTop, areaWidth, areaHeight;

        public PDFLibrary(string dllFileName)
        {
            NewDocument();
        }

        #region Licence
        /// <summary>No key ships, so no key unlocks the library.</summary>
        public int UnlockKey(string licenseKey)
        {
            return 0;
        }

        /// <summary>Always 0: the library is never unlocked.</summary>
        public int Unlocked()
        {
            return 0;
        }
        #endregion

        #region Documents
        /// <summary>Drawing-path call; nothing is drawn here, so there is no open path to close.</summary>
        public int ClosePath()
        {
            return 1;
        }

        /// <summary>Loads the file as a new selected document. 1 on success, 0 if it cannot be opened with the password.</summary>
        public int LoadFromFile(string fileName, string password)
        {
            try
            {
                byte[] data = File.ReadAllBytes(fileName);
                using (Read(data, password))
                {
                }
                Add(data, password);
                return 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>A new document with one blank page, selected; returns its ID.</summary>
        public int NewDocument()
        {
            SharpDocument doc = new SharpDocument();
            doc.AddPage();
            return Add(Save(doc), null);
        }

        public int SelectDocument(int documentId)
        {
            if (!documents.ContainsKey(documentId))
            {
                return 0;
            }
            selected = documentId;
            return 1;
        }

        public int SelectedDocument()
        {
            return selected;
        }

        /// <summary>Removes the document; if it was selected, the last remaining one is selected.</summary>
        public int RemoveDocument(int documentId)
        {
            if (!documents.Remove(documentId))
            {
                return 0;
            }
            if (selected == documentId)
            {
                selected = documents.Count > 0 ? documents.Keys.Last() : 0;
            }
            return 1;
        }

        public int DocumentCount()
        {
            return documents.Count;
        }

        /// <summary>The ID of the document at the 1-based index.</summary>
        public int GetDocumentID(int index)
        {
            return documents.Keys.ElementAt(index - 1);
        }

        public int SaveToFile(string fileName)
        {
            File.WriteAllBytes(fileName, Selected.Data);
            return 1;
        }

        /// <summary>Appends the pages of the given document to the selected one and removes it from memory.</summary>
        public int MergeDocument(int documentId)
        {
            SharpDocument doc = new SharpDocument();
            AddPages(doc, Selected, Enumerable.Range(1, PageCount()));
            Document merged = documents[documentId];
            using (SharpDocument source = Import(merged))
            {
                AddPages(doc, merged, Enumerable.Range(1, source.PageCount));
            }
            Selected.Data = Save(doc);
            Selected.Fields = null;
            Selected.Outlines = null;
            documents.Remove(documentId);
            return 1;
        }

        public int PageCount()
        {
            using (SharpDocument doc = Import(Selected))
            {
                return doc.PageCount;
            }
        }

        /// <summary>Document information: 1 author, 2 title, 3 subject.</summary>
        public string GetInformation(int key)
        {
            using (PdfDocument pdf = Read(Selected.Data, Selected.Password))
            {
                switch (key)
                {
                    case 1:
                        return pdf.Information.Author ?? string.Empty;
                    case 2:
                        return pdf.Information.Title ?? string.Empty;
                    case 3:
                        return pdf.Information.Subject ?? string.Empty;
                    default:
                        return string.Empty;
                }
            }
        }
        #endregion

        #region Pages
        /// <summary>
        /// A new selected document holding the pages of the selected one named in the list ("1,3-5");
        /// returns its ID, or 0 (nothing changed) when the list is not valid.
        /// </summary>
        public int ExtractPageRanges(string rangeList)
        {
            try
            {
                List<int> pages = new List<int>();
                foreach (string range in rangeList.Split(','))
                {
                    string[] bounds = range.Split('-');
                    int first = Convert.ToInt32(bounds[0]);
                    int last = Convert.ToInt32(bounds[bounds.Length - 1]);
                    pages.AddRange(Enumerable.Range(first, last - first + 1));
                }
                return Extract(pages);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// A new selected document holding pageCount pages of the selected one from startPage on;
        /// returns its ID, or 0 (nothing changed) when the range is not in the document.
        /// </summary>
        public int ExtractPages(int startPage, int pageCount)
        {
            if (startPage < 1 || pageCount < 1 || startPage + pageCount - 1 > PageCount())
            {
                return 0;
            }
            return Extract(Enumerable.Range(startPage, pageCount));
        }

        public int SelectPage(int pageNumber)
        {
            Selected.Page = pageNumber;
            return 1;
        }

        /// <summary>The selected page's content stream, as bytes.</summary>
        public byte[] GetPageContentToString()
        {
            using (SharpDocument doc = Import(Selected))
            {
                return doc.Pages[Selected.Page - 1].Contents.CreateSingleContent().Stream.Value;
            }
        }

        /// <summary>
        /// The caller sets 0 (bottom-left origin) and units 0 (points), which is PdfPig's own
        /// system, so the extraction area is taken in it as given.
        /// </summary>
        public int SetOrigin(int origin)
        {
            return 1;
        }

        /// <summary>See SetOrigin.</summary>
        public int SetMeasurementUnits(int measurementUnits)
        {
            return 1;
        }

        /// <summary>Limits GetPageText to the area whose top-left corner is (left, top).</summary>
        public int SetTextExtractionArea(double left, double top, double width, double height)
        {
            areaLeft = left;
            areaTop = top;
            areaWidth = width;
            areaHeight = height;
            return 1;
        }

        /// <summary>The words of the selected page whose centres lie in the extraction area, as plain text.</summary>
        public string GetPageText(int extractOptions)
        {
            using (PdfDocument pdf = Read(Selected.Data, Selected.Password))
            {
                return string.Join(" ", pdf.GetPage(Selected.Page).GetWords()
                    .Where(w => w.BoundingBox.Centroid.X >= areaLeft && w.BoundingBox.Centroid.X <= areaLeft + areaWidth
                        && w.BoundingBox.Centroid.Y <= areaTop && w.BoundingBox.Centroid.Y >= areaTop - areaHeight)
                    .Select(w => w.Text));
            }
        }

        /// <summary>Renders the page at the resolution with pdftoppm and returns the PNG file's bytes.</summary>
        public byte[] RenderPageToString(int dpi, int page, int options)
        {
            string pdfFile = Path.GetTempFileName();
            string imageFile = pdfFile + "-page";
            try
            {
                File.WriteAllBytes(pdfFile, Selected.Data);
                string password = string.IsNullOrEmpty(Selected.Password) ? string.Empty : " -opw \"" + Selected.Password + "\" -upw \"" + Selected.Password + "\"";
                ProcessStartInfo start = new ProcessStartInfo("pdftoppm", "-png -singlefile -r " + dpi + " -f " + page + " -l " + page + password + " \"" + pdfFile + "\" \"" + imageFile + "\"");
                start.UseShellExecute = false;
                start.RedirectStandardError = true;
                using (Process pdftoppm = Process.Start(start))
                {
                    string error = pdftoppm.StandardError.ReadToEnd();
                    pdftoppm.WaitForExit();
                    if (pdftoppm.ExitCode != 0)
                    {
                        throw new IOException(error.Trim());
                    }
                }
                return File.ReadAllBytes(imageFile + ".png");
            }
            finally
            {
                File.Delete(pdfFile);
                File.Delete(imageFile + ".png");
            }
        }
        #endregion

        #region Outlines
        /// <summary>Every outline of the selected document, at every depth.</summary>
        public int OutlineCount()
        {
            return Outlines().Count;
        }

        /// <summary>Outline IDs are the 1-based positions in depth-first order, so the ID at an index is the index.</summary>
        public int GetOutlineID(int outlineIndex)
        {
            return outlineIndex >= 1 && outlineIndex <= Outlines().Count ? outlineIndex : 0;
        }

        public int GetFirstChildOutline(int outlineId)
        {
            return Outlines()[outlineId - 1].FirstChild;
        }

        public int GetNextOutline(int outlineId)
        {
            return Outlines()[outlineId - 1].Next;
        }

        public int GetOutlinePage(int outlineId)
        {
            return Outlines()[outlineId - 1].Page;
        }
        #endregion

        #region Form fields
        public int FormFieldCount()
        {
            return Fields().Count;
        }

        /// <summary>The page of the field at the 1-based index.</summary>
        public int GetFormFieldPage(int index)
        {
            return Fields()[index - 1].PageNumber ?? 0;
        }

        public string GetFormFieldTitle(int index)
        {
            return Fields()[index - 1].Information.PartialName;
        }

        public string GetFormFieldValue(int index)
        {
            return Fields()[index - 1].GetFieldValue().Value ?? string.Empty;
        }
        #endregion

        #region Security
        /// <summary>
        /// Packs the flags (print, copy, change, add notes, fill fields, copy for accessibility,
        /// assemble, full-quality print; nonzero = allowed) into the PDF permission bits.
        /// </summary>
        public int EncodePermissions(int canPrint, int canCopy, int canChange, int canAddNotes, int canFillFields, int canCopyAccess, int canAssemble, int canPrintFull)
        {
            int[] flags = { canPrint, canChange, canCopy, canAddNotes, 0, 0, canFillFields, canCopyAccess, canAssemble, canPrintFull };
            int permissions = 0;
            for (int bit = 0; bit < flags.Length; bit++)
            {
                if (flags[bit] != 0)
                {
                    permissions |= 4 << bit;
                }
            }
            return permissions;
        }

        /// <summary>
        /// Writes an encrypted copy of the file. Strength 0: 40-bit RC4, 1: 128-bit RC4, 2: 128-bit
        /// AES, 3: 256-bit AES. 1 on success, 0 on failure.
        /// </summary>
        public int EncryptFile(string inputFileName, string outputFileName, string owner, string user, int strength, int permissions)
        {
            try
            {
                using (SharpDocument doc = PdfReader.Open(inputFileName, PdfDocumentOpenMode.Modify))
                {
                    doc.SecuritySettings.OwnerPassword = owner;
                    doc.SecuritySettings.UserPassword = user;
                    doc.SecuritySettings.PermitPrint = (permissions & 4) != 0;
                    doc.SecuritySettings.PermitModifyDocument = (permissions & 8) != 0;
                    doc.SecuritySettings.PermitExtractContent = (permissions & 16) != 0;
                    doc.SecuritySettings.PermitAnnotations = (permissions & 32) != 0;
                    doc.SecuritySettings.PermitFormsFill = (permissions & 256) != 0;
                    doc.SecuritySettings.PermitAssembleDocument = (permissions & 1024) != 0;
                    doc.SecuritySettings.PermitFullQualityPrint = (permissions & 2048) != 0;
                    switch (strength)
                    {
                        case 0:
                            doc.SecurityHandler.SetEncryptionToV1();
                            break;
                        case 1:
                            doc.SecurityHandler.SetEncryptionToV2With128Bits();
                            break;
                        case 2:
                            doc.SecurityHandler.SetEncryptionToV4UsingAES(true);
                            break;
                        default:
                            doc.SecurityHandler.SetEncryptionToV5(true);
                            break;
                    }
                    doc.Save(outputFileName);
                }
                return 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>Writes an unencrypted copy of the file opened with the (owner) password. 1 on success, 0 on failure.</summary>
        public int DecryptFile(string inputFileName, string outputFileName, string password)
        {
            try
            {
                using (SharpDocument doc = PdfReader.Open(inputFileName, password, PdfDocumentOpenMode.Modify))
                {
                    doc.SecurityHandler.SetEncryptionToNoneAndResetPasswords();
                    doc.Save(outputFileName);
                }
                return 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }
        #endregion

        #region Helpers
        private Document Selected
        {
            get { return documents[selected]; }
        }

        private int Add(byte[] data, string password)
        {
            documents.Add(++lastId, new Document { Data = data, Password = password });
            selected = lastId;
            return lastId;
        }

        private int Extract(IEnumerable<int> pages)
        {
            SharpDocument doc = new SharpDocument();
            AddPages(doc, Selected, pages);
            return Add(Save(doc), null);
        }

        private static void AddPages(SharpDocument target, Document source, IEnumerable<int> pages)
        {
            using (SharpDocument doc = Import(source))
            {
                foreach (int page in pages)
                {
                    target.AddPage(doc.Pages[page - 1]);
                }
            }
        }

        private static SharpDocument Import(Document document)
        {
            return PdfReader.Open(new MemoryStream(document.Data), document.Password, PdfDocumentOpenMode.Import);
        }

        private static byte[] Save(SharpDocument doc)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                doc.Save(stream, false);
                return stream.ToArray();
            }
        }

        private static PdfDocument Read(byte[] data, string password)
        {
            return PdfDocument.Open(data, new ParsingOptions { Password = password });
        }

        private List<AcroFieldBase> Fields()
        {
            if (Selected.Fields == null)
            {
                using (PdfDocument pdf = Read(Selected.Data, Selected.Password))
                {
                    AcroForm form;
                    Selected.Fields = pdf.TryGetForm(out form) ? form.GetFields().ToList() : new List<AcroFieldBase>();
                }
            }
            return Selected.Fields;
        }

        private List<Outline> Outlines()
        {
            if (Selected.Outlines == null)
            {
                Selected.Outlines = new List<Outline>();
                using (PdfDocument pdf = Read(Selected.Data, Selected.Password))
                {
                    Bookmarks bookmarks;
                    if (pdf.TryGetBookmarks(out bookmarks))
                    {
                        AddOutlines(Selected.Outlines, bookmarks.Roots);
                    }
                }
            }
            return Selected.Outlines;
        }

        /// <summary>Appends the nodes and their children depth-first; returns the first node's ID (0 if none).</summary>
        private static int AddOutlines(List<Outline> outlines, IReadOnlyList<BookmarkNode> nodes)
        {
            int first = 0;
            Outline previous = null;
            foreach (BookmarkNode node in nodes)
            {
                DocumentBookmarkNode target = node as DocumentBookmarkNode;
                Outline outline = new Outline { Page = target != null ? target.PageNumber : 0 };
                outlines.Add(outline);
                if (previous == null)
                {
                    first = outlines.Count;
                }
                else
                {
                    previous.Next = outlines.Count;
                }
                previous = outline;
                outline.FirstChild = AddOutlines(outlines, node.Children);
            }
            return first;
        }
        #endregion
    }
}
