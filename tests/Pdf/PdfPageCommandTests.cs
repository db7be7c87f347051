/*
 * Runs PdfPageCommand's sub-actions on PDFs built here and checks the files and variables they
 * produce. Each test gets its own temporary folder and a command with a fresh task and a fresh
 * PDFLibrary in its private field; Dispose closes any file that export text left open and then
 * deletes the folder. Run calls a sub-action's private method by name with a Command that Step
 * builds from name/value pairs, and an empty result means success. PdfSharp prepares the inputs
 * (document info, a form field, passwords), and PdfPig both writes the source PDFs and reads the
 * results back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using Automation.Core.TaskModel;
using Automation.Core.TaskModel.CommandModel;
using PdfPageTools;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using QuickPDFDLL0816;
using TA.Player.PlayerUtilities;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;
using PigDocument = UglyToad.PdfPig.PdfDocument;

namespace TA.Player.Tests.Pdf
{
    /// <summary>
    /// The PDF step's sub-actions, run behind the library's licence check (which never passes) on
    /// PDFs made here. Parameter names are hidden strings, so they stand as their numbers.
    /// </summary>
    public class PdfPageCommandTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own folder; the GUID
        /// keeps separate runs from sharing a folder.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ta-pdf-" + Guid.NewGuid().ToString("N"))).FullName;
        private readonly PdfPageCommand command = new PdfPageCommand();

        public PdfPageCommandTests()
        {
            command.SetTask(new ConcreteTaskExecutor());
            // Puts a fresh library instance in the private field before any sub-action runs, since
            // every sub-action calls through it.
            typeof(PdfPageCommand).GetField("d0816Lib", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(command, new PDFLibrary(string.Empty));
        }

        public void Dispose()
        {
            // Closes what export text leaves open, as the step does after it.
            typeof(PdfPageCommand).GetMethod("CloseFile", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(command, null);
            // The true argument removes the folder along with every file the test created in it.
            Directory.Delete(dir, true);
        }

        [Fact]
        public void StepStopsAtTheLicenceCheck()
        {
            // Through the public entry point the step returns this text rather than the empty
            // string a finished sub-action gives.
            Assert.Equal("247000", command.ReadAndPlayCommand(new Command()));
        }

        [Fact]
        public void ExportTextWritesTheTextOfEveryPageAndPublishesTheDocumentInformation()
        {
            string input = MakePdf("in.pdf", "alpha", "beta");
            // The document is opened for modification so the info can be set and saved back over
            // the same path.
            using (PdfDocument doc = PdfReader.Open(input, PdfDocumentOpenMode.Modify))
            {
                doc.Info.Title = "Report";
                doc.Info.Author = "Ann";
                doc.Info.Subject = "Sales";
                doc.Save(input);
            }
            string output = Path.Combine(dir, "out.txt");
            Command step = Step("247306", input, "247326", "", "247354", "",
                "247384", output, "247404", "1", "247434", "1", "247460", "", "247474", "true");

            Assert.Equal(string.Empty, Run("exportpdf", step));
            string text = File.ReadAllText(output);
            // Both page texts must appear, with the first page's text before the second's.
            Assert.True(text.IndexOf("alpha") >= 0 && text.IndexOf("beta") > text.IndexOf("alpha"), text);
            // Title, author and subject are system variables until the step ends.
            string title, author, subject;
            // The three values are read from the task's system variables after the sub-action has
            // returned.
            command.CmdTask.GlobalSysVars.IfSystemVariableGetValue("252338", out title);
            command.CmdTask.GlobalSysVars.IfSystemVariableGetValue("252358", out author);
            command.CmdTask.GlobalSysVars.IfSystemVariableGetValue("252380", out subject);
            Assert.Equal(new[] { "Report", "Ann", "Sales" }, new[] { title, author, subject });
        }

        [Fact]
        public void ExportTextReadsAPdfThatMayNotBeWritten()
        {
            string input = MakePdf("in.pdf", "shared");
            string output = Path.Combine(dir, "out.txt");
            Command step = Step("247306", input, "247326", "", "247354", "",
                "247384", output, "247404", "1", "247434", "1", "247460", "", "247474", "true");

            // Held open by a reader that lets others only read it, as a viewer may (a read-only
            // file would not do here: the tests run as root, who may write it all the same).
            using (File.Open(input, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // FileShare.Read lets another open succeed only if it asks for read access alone,
                // so the step must open its input read-only.
                Assert.Equal(string.Empty, Run("exportpdf", step));
            }
            // The output is read after the holder closes, so only the step's own result is
            // checked.
            Assert.Contains("shared", File.ReadAllText(output));
        }

        [Fact]
        public void ImageExportRendersThePageAt200DpiInTheAskedFormatAndColours()
        {
            Command step = Step("247750", MakePdf("in.pdf", "one", "two"), "247770", "", "247798", "",
                "247828", dir, "247852", "pg", "247874", "PNG", "247896", "90", "247922", "150",
                "247948", "150", "247974", "3", "247988", "1", "248014", "None", "248034", "0",
                "248060", "2", "248074", "true");

            Assert.Equal(string.Empty, Run("PDFImageExtract", step));
            // The file name is the prefix and two hidden pieces, without the page number.
            using (Bitmap image = new Bitmap(Path.Combine(dir, "pg248252248384png")))
            {
                // Letter is 612 x 792 points, so at 200 dpi the page is 612 / 72 x 200 = 1700 by
                // 792 / 72 x 200 = 2200 pixels.
                Assert.Equal(new Size(1700, 2200), image.Size);
                Assert.Equal(ImageFormat.Png.Guid, image.RawFormat.Guid);
                Assert.Equal(PixelFormat.Format8bppIndexed, image.PixelFormat);
            }
        }

        [Fact]
        public void ImageExportWithTheColourOptionSavesATiff()
        {
            Command step = Step("247750", MakePdf("in.pdf", "one"), "247770", "", "247798", "",
                "247828", dir, "247852", "pg", "247874", "TIFF", "247896", "90", "247922", "150",
                "247948", "150", "247974", "0", "247988", "2", "248014", "LZW", "248034", "0",
                "248060", "1", "248074", "true");

            Assert.Equal(string.Empty, Run("PDFImageExtract", step));
            using (Bitmap image = new Bitmap(Path.Combine(dir, "pg248252248360tiff")))
            {
                Assert.Equal(ImageFormat.Tiff.Guid, image.RawFormat.Guid);
            }
        }

        [Fact]
        public void GetFieldReadsAFormFieldAndTheTextInAnArea()
        {
            // Page 1 carries "Total 42" at (72, 700) for the area read, and page 2 gets a Name
            // field.
            string path = MakePdf("form.pdf", "Total 42", "Name:");
            AddTextField(path, 2, "Name", "Alice");
            // Row 1: the hidden type that means a text area, its variable, the area (left, top,
            // width, height) on page 1. Row 2: a field's title and type, its variable, its page.
            string[][] rows =
            {
                new[] { "", "", "250286", "", "area", "60", "720", "200", "40", "1" },
                new[] { "", "Name", "text", "", "name", "", "", "", "", "2" },
            };
            // A string[][] value becomes the step's grid rows instead of a text value.
            Command step = Step("250024", path, "250044", "", "250072", "", "250218", rows);
            // The value goes to the name wrapped in two hidden delimiters, less their outer characters.
            PlayVariable area = AddVariable("51974area25198");
            PlayVariable name = AddVariable("51974name25198");

            // The variables are the same objects the step writes to, so their values are checked
            // directly.
            Assert.Equal(string.Empty, Run("getpdffield", step));
            Assert.Equal("Total 42", area.VarString.VariableValue);
            Assert.Equal("Alice", name.VarString.VariableValue);
        }

        [Fact]
        public void MergeJoinsAllPagesOfOneFileAndTheChosenPageOfAnother()
        {
            string output = Path.Combine(dir, "merged.pdf");
            // Per row: the file, its user and owner passwords, all pages (1) or the page range.
            string[][] files =
            {
                new[] { "", MakePdf("a.pdf", "a1", "a2", "a3"), "", "", "1", "" },
                new[] { "", MakePdf("b.pdf", "b1", "b2"), "", "", "0", "2" },
            };
            Command step = Step("248460", output, "248480", files, "248504", "true");

            Assert.Equal(string.Empty, Run("Merge", step));
            // Row 1's flag takes every page of a.pdf and row 2's range takes page 2 of b.pdf,
            // joined in row order.
            Assert.Equal(new[] { "a1", "a2", "a3", "b2" }, PageTexts(output, null));
        }

        [Fact]
        public void SplitEveryPageWritesOneFilePerPage()
        {
            Command step = Step("248686", MakePdf("in.pdf", "s1", "s2", "s3"), "248706", "", "248734", "",
                "248764", Path.Combine(dir, "out"), "248788", "part", "248924", "true", "248946", "1", "248986", "1");

            Assert.Equal(string.Empty, Run("Splitpdf", step));
            // Hidden pieces make the names: folder + 249014 + name + 249020 + 249508 + index.
            for (int index = 1; index <= 3; index++)
            {
                // Each part holds exactly one page, with the index counting from 1.
                Assert.Equal(new[] { "s" + index }, PageTexts(Path.Combine(dir, "out249014part249020249508" + index), null));
            }
        }

        [Fact]
        public void EncryptedCopyOpensOnlyWithItsPassword()
        {
            string output = Path.Combine(dir, "locked.pdf");
            Command step = Step("250338", MakePdf("in.pdf", "secret"), "250358", "user", "250386", "owner",
                "250622", output, "250642", "true", "250744", "1");
            // Sets the eight permission flags to 1 as step parameters.
            foreach (string flag in new[] { "250778", "250792", "250804", "250820", "250844", "250864", "250894", "250930" })
            {
                step.SetParameter(flag, "1");
            }

            Assert.Equal(string.Empty, Run("EncryptPdf", step));
            // Without the password PdfPig cannot open the copy and throws; with the user password
            // the page text comes back.
            Assert.ThrowsAny<Exception>(() => PageTexts(output, null));
            Assert.Equal(new[] { "secret" }, PageTexts(output, "user"));
        }

        [Fact]
        public void DecryptWritesACopyThatOpensWithoutPassword()
        {
            string locked = MakePdf("in.pdf", "plain");
            using (PdfDocument doc = PdfReader.Open(locked, PdfDocumentOpenMode.Modify))
            {
                // PdfSharp encrypts the file on save once passwords are set.
                doc.SecuritySettings.UserPassword = "user";
                doc.SecuritySettings.OwnerPassword = "owner";
                doc.Save(locked);
            }
            string output = Path.Combine(dir, "open.pdf");
            // Only the owner password is given, and the output must then open with no password.
            Command step = Step("250988", locked, "251008", "owner", "251154", output, "251174", "true");

            Assert.Equal(string.Empty, Run("Decrypt", step));
            Assert.Equal(new[] { "plain" }, PageTexts(output, null));
        }

        private string Run(string subAction, Command step)
        {
            // The sub-action name must match a non-public instance method that takes one Command
            // and returns a string.
            return (string)typeof(PdfPageCommand).GetMethod(subAction, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(command, new object[] { step });
        }

        /// <summary>
        /// A letter-size PDF with one page per text, the text at (72, 700).
        /// </summary>
        private string MakePdf(string name, params string[] pageTexts)
        {
            // A standard 14 font needs no embedding, so Helvetica adds no font file; Letter is 612
            // by 792 points.
            PdfDocumentBuilder builder = new PdfDocumentBuilder();
            PdfDocumentBuilder.AddedFont font = builder.AddStandard14Font(Standard14Font.Helvetica);
            foreach (string text in pageTexts)
            {
                builder.AddPage(PageSize.Letter).AddText(text, 12, new PdfPoint(72, 700), font);
            }
            string path = Path.Combine(dir, name);
            // Build returns the whole file as bytes, and the path is returned so it can go into
            // the step's parameters.
            File.WriteAllBytes(path, builder.Build());
            return path;
        }

        private PlayVariable AddVariable(string name)
        {
            // A text-option string variable with no value, which the sub-action fills in.
            PlayVariable variable = new PlayVariable { VariableName = name, VariableType = Constants.StringVarTypeValue, IsValueType = true };
            variable.VarString = new StringVariable { VariableOption = Constants.TextValue };
            command.CmdTask.GlobalVars.Add(variable);
            return variable;
        }

        /// <summary>
        /// Adds an AcroForm text field with its value on the page.
        /// </summary>
        private static void AddTextField(string path, int page, string title, string value)
        {
            using (PdfDocument doc = PdfReader.Open(path, PdfDocumentOpenMode.Modify))
            {
                PdfDictionary field = new PdfDictionary(doc);
                // AddObject makes the dictionary an indirect object, so it has the Reference that
                // the page and the form point to.
                doc.Internals.AddObject(field);
                field.Elements["/FT"] = new PdfName("/Tx");
                field.Elements["/T"] = new PdfString(title);
                field.Elements["/V"] = new PdfString(value);
                // The one dictionary acts as both the field (FT, T, V) and its widget annotation
                // (Subtype, P, Rect).
                field.Elements["/Subtype"] = new PdfName("/Widget");
                // Pages are counted from 0 here, so page 2 is Pages[1].
                field.Elements["/P"] = doc.Pages[page - 1].Reference;
                field.Elements["/Rect"] = new PdfArray(doc, new PdfInteger(72), new PdfInteger(600), new PdfInteger(200), new PdfInteger(620));
                // The page's annotation list is replaced with a list holding only this widget.
                doc.Pages[page - 1].Elements["/Annots"] = new PdfArray(doc, field.Reference);
                PdfDictionary form = new PdfDictionary(doc);
                doc.Internals.AddObject(form);
                form.Elements["/Fields"] = new PdfArray(doc, field.Reference);
                // The catalog's AcroForm entry lists the field, which is where readers look for
                // form fields.
                doc.Internals.Catalog.Elements["/AcroForm"] = form.Reference;
                doc.Save(path);
            }
        }

        private static string[] PageTexts(string path, string password)
        {
            // A null password opens an unencrypted file, while an encrypted file without its
            // password makes Open throw.
            using (PigDocument pdf = PigDocument.Open(path, new UglyToad.PdfPig.ParsingOptions { Password = password }))
            {
                // page.Text is the page's letters in content order, so a page with one text gives
                // back that text.
                return pdf.GetPages().Select(page => page.Text).ToArray();
            }
        }

        /// <summary>
        /// A step as the task file gives it: its parameters (name, value, ...) as text, a grid
        /// (string[][]) as rows of cells.
        /// </summary>
        private static Command Step(params object[] parameters)
        {
            Command step = new Command();
            // Names and values alternate, so the count must be even; an odd count makes
            // parameters[i + 1] run past the end of the array.
            for (int i = 0; i < parameters.Length; i += 2)
            {
                // The as operator yields null on a mismatch, so a string sets Value and a
                // string[][] sets Grid, never both.
                step.Parameters.Add(new Parameter { Name = (string)parameters[i], Value = parameters[i + 1] as string, Grid = parameters[i + 1] as string[][] });
            }
            return step;
        }
    }
}
