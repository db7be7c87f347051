// Replacement for PDFLibNet's PDFWrapper (a Windows C++/CLI wrapper around xpdf), with only the
// members PdfPageCommand calls. The PDF is copied to a temporary file, PdfPig 0.1.16 counts its
// pages, and Debian's pdftotext (poppler-utils, from the same xpdf line) exports the text.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UglyToad.PdfPig;

namespace PDFLibNet
{
    public class PDFWrapper : IDisposable
    {
        private string pdfFile;

        public PDFWrapper(string fontDirectory)
        {
        }

        public string UserPassword { get; set; }

        public string OwnerPassword { get; set; }

        public int PageCount { get; private set; }

        /// <summary>Reads the PDF from the stream; true once loaded, throws if it cannot be opened with the passwords.</summary>
        public bool LoadPDF(Stream stream)
        {
            pdfFile = Path.GetTempFileName();
            using (FileStream file = File.Create(pdfFile))
            {
                stream.CopyTo(file);
            }
            ParsingOptions options = new ParsingOptions { Passwords = new List<string> { OwnerPassword ?? string.Empty, UserPassword ?? string.Empty } };
            using (PdfDocument pdf = PdfDocument.Open(pdfFile, options))
            {
                PageCount = pdf.NumberOfPages;
            }
            return true;
        }

        /// <summary>
        /// Writes the text of pages firstPage..lastPage to fileName: physLayout keeps the physical
        /// layout (pdftotext -layout), rawOrder keeps the content-stream order (-raw).
        /// </summary>
        public bool ExportText(string fileName, int firstPage, int lastPage, bool physLayout, bool rawOrder)
        {
            string arguments = "-f " + firstPage + " -l " + lastPage + (physLayout ? " -layout" : string.Empty) + (rawOrder ? " -raw" : string.Empty);
            if (!string.IsNullOrEmpty(OwnerPassword))
            {
                arguments += " -opw \"" + OwnerPassword + "\"";
            }
            if (!string.IsNullOrEmpty(UserPassword))
            {
                arguments += " -upw \"" + UserPassword + "\"";
            }
            ProcessStartInfo start = new ProcessStartInfo("pdftotext", arguments + " \"" + pdfFile + "\" \"" + fileName + "\"");
            start.UseShellExecute = false;
            start.RedirectStandardError = true;
            using (Process pdftotext = Process.Start(start))
            {
                pdftotext.StandardError.ReadToEnd();
                pdftotext.WaitForExit();
                return pdftotext.ExitCode == 0;
            }
        }

        public void Dispose()
        {
            if (pdfFile != null)
            {
                File.Delete(pdfFile);
                pdfFile = null;
            }
        }
    }
}
