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
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ta-pdf-" + Guid.NewGuid().ToString("N"))).FullName;
        private readonly PdfPageCommand command = new PdfPageCommand();

        public PdfPageCommandTests()
        {
            command.SetTask(new ConcreteTaskExecutor());
            typeof(PdfPageCommand).GetField("d0816Lib", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(command, new PDFLibrary(string.Empty));
        }

        public void Dispose()
        {
            // Closes what export text leaves open, as the step does after it.
            typeof(PdfPageCommand).GetMethod("CloseFile", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(command, null);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void StepStopsAtTheLicenceCheck()
        {
            Assert.Equal("247000", command.ReadAndPlayCommand(new Step()));
        }

        [Fact]
        public void ExportTextWritesTheTextOfEveryPage()
        {
            string output = Path.Combine(dir, "out.txt");
            Step step = new Step { { "247306", MakePdf("in.pdf", "alpha", "beta") }, { "247326", "" }, { "247354", "" },
                { "247384", output }, { "247404", "1" }, { "247434", "1" }, { "247460", "" }, { "247474", "true" } };

            Assert.Equal(string.Empty, Run("exportpdf", step));
            string text = File.ReadAllText(output);
            Assert.True(text.IndexOf("alpha") >= 0 && text.IndexOf("beta") > text.IndexOf("alpha"), text);
        }

        [Fact]
        public void ImageExportRendersThePageAt200DpiInTheAskedFormatAndColours()
        {
            Step step = new Step { { "247750", MakePdf("in.pdf", "one", "two") }, { "247770", "" }, { "247798", "" },
                { "247828", dir }, { "247852", "pg" }, { "247874", "PNG" }, { "247896", "90" }, { "247922", "150" },
                { "247948", "150" }, { "247974", "3" }, { "247988", "1" }, { "248014", "None" }, { "248034", "0" },
                { "248060", "2" }, { "248074", "true" } };

            Assert.Equal(string.Empty, Run("PDFImageExtract", step));
            // The file name is the prefix and two hidden pieces, without the page number.
            using (Bitmap image = new Bitmap(Path.Combine(dir, "pg248252248384png")))
            {
                Assert.Equal(new Size(1700, 2200), image.Size);
                Assert.Equal(ImageFormat.Png.Guid, image.RawFormat.Guid);
                Assert.Equal(PixelFormat.Format8bppIndexed, image.PixelFormat);
            }
        }

        [Fact]
        public void GetFieldReadsAFormFieldAndTheTextInAnArea()
        {
            string path = MakePdf("form.pdf", "Total 42", "Name:");
            AddTextField(path, 2, "Name", "Alice");
            object[,] rows = new object[2, 10];
            // Row 1: the hidden type that means a text area, the area (left, top, width, height) on page 1.
            rows[0, 2] = "250286";
            rows[0, 4] = "area";
            rows[0, 5] = "60";
            rows[0, 6] = "720";
            rows[0, 7] = "200";
            rows[0, 8] = "40";
            rows[0, 9] = "1";
            rows[1, 1] = "Name";
            rows[1, 2] = "text";
            rows[1, 4] = "name";
            rows[1, 9] = "2";
            Step step = new Step { { "250024", path }, { "250044", "" }, { "250072", "" }, { "250218", rows } };
            // The value goes to the name wrapped in two hidden delimiters, less their outer characters.
            PlayVariable area = AddVariable("51974area25198");
            PlayVariable name = AddVariable("51974name25198");

            Assert.Equal(string.Empty, Run("getpdffield", step));
            Assert.Equal("Total 42", area.VarString.VariableValue);
            Assert.Equal("Alice", name.VarString.VariableValue);
        }

        [Fact]
        public void MergeJoinsAllPagesOfOneFileAndTheChosenPageOfAnother()
        {
            string output = Path.Combine(dir, "merged.pdf");
            object[,] files = new object[2, 6];
            files[0, 1] = MakePdf("a.pdf", "a1", "a2", "a3");
            files[0, 4] = "1";
            files[1, 1] = MakePdf("b.pdf", "b1", "b2");
            files[1, 4] = "0";
            files[1, 5] = "2";
            Step step = new Step { { "248460", output }, { "248480", files }, { "248504", "true" } };

            Assert.Equal(string.Empty, Run("Merge", step));
            Assert.Equal(new[] { "a1", "a2", "a3", "b2" }, PageTexts(output, null));
        }

        [Fact]
        public void SplitEveryPageWritesOneFilePerPage()
        {
            Step step = new Step { { "248686", MakePdf("in.pdf", "s1", "s2", "s3") }, { "248706", "" }, { "248734", "" },
                { "248764", Path.Combine(dir, "out") }, { "248788", "part" }, { "248924", "true" }, { "248946", "1" }, { "248986", "1" } };

            Assert.Equal(string.Empty, Run("Splitpdf", step));
            // Hidden pieces make the names: folder + 249014 + name + 249020 + 249508 + index.
            for (int index = 1; index <= 3; index++)
            {
                Assert.Equal(new[] { "s" + index }, PageTexts(Path.Combine(dir, "out249014part249020249508" + index), null));
            }
        }

        [Fact]
        public void EncryptedCopyOpensOnlyWithItsPassword()
        {
            string output = Path.Combine(dir, "locked.pdf");
            Step step = new Step { { "250338", MakePdf("in.pdf", "secret") }, { "250358", "user" }, { "250386", "owner" },
                { "250622", output }, { "250642", "true" }, { "250744", "1" } };
            foreach (string flag in new[] { "250778", "250792", "250804", "250820", "250844", "250864", "250894", "250930" })
            {
                step.Add(flag, "1");
            }

            Assert.Equal(string.Empty, Run("EncryptPdf", step));
            Assert.ThrowsAny<Exception>(() => PageTexts(output, null));
            Assert.Equal(new[] { "secret" }, PageTexts(output, "user"));
        }

        [Fact]
        public void DecryptWritesACopyThatOpensWithoutPassword()
        {
            string locked = MakePdf("in.pdf", "plain");
            using (PdfDocument doc = PdfReader.Open(locked, PdfDocumentOpenMode.Modify))
            {
                doc.SecuritySettings.UserPassword = "user";
                doc.SecuritySettings.OwnerPassword = "owner";
                doc.Save(locked);
            }
            string output = Path.Combine(dir, "open.pdf");
            Step step = new Step { { "250988", locked }, { "251008", "owner" }, { "251154", output }, { "251174", "true" } };

            Assert.Equal(string.Empty, Run("Decrypt", step));
            Assert.Equal(new[] { "plain" }, PageTexts(output, null));
        }

        private string Run(string subAction, Step step)
        {
            return (string)typeof(PdfPageCommand).GetMethod(subAction, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(command, new object[] { step });
        }

        /// <summary>
        /// A letter-size PDF with one page per text, the text at (72, 700).
        /// </summary>
        private string MakePdf(string name, params string[] pageTexts)
        {
            PdfDocumentBuilder builder = new PdfDocumentBuilder();
            PdfDocumentBuilder.AddedFont font = builder.AddStandard14Font(Standard14Font.Helvetica);
            foreach (string text in pageTexts)
            {
                builder.AddPage(PageSize.Letter).AddText(text, 12, new PdfPoint(72, 700), font);
            }
            string path = Path.Combine(dir, name);
            File.WriteAllBytes(path, builder.Build());
            return path;
        }

        private PlayVariable AddVariable(string name)
        {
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
                doc.Internals.AddObject(field);
                field.Elements["/FT"] = new PdfName("/Tx");
                field.Elements["/T"] = new PdfString(title);
                field.Elements["/V"] = new PdfString(value);
                field.Elements["/Subtype"] = new PdfName("/Widget");
                field.Elements["/P"] = doc.Pages[page - 1].Reference;
                field.Elements["/Rect"] = new PdfArray(doc, new PdfInteger(72), new PdfInteger(600), new PdfInteger(200), new PdfInteger(620));
                doc.Pages[page - 1].Elements["/Annots"] = new PdfArray(doc, field.Reference);
                PdfDictionary form = new PdfDictionary(doc);
                doc.Internals.AddObject(form);
                form.Elements["/Fields"] = new PdfArray(doc, field.Reference);
                doc.Internals.Catalog.Elements["/AcroForm"] = form.Reference;
                doc.Save(path);
            }
        }

        private static string[] PageTexts(string path, string password)
        {
            using (PigDocument pdf = PigDocument.Open(path, new UglyToad.PdfPig.ParsingOptions { Password = password }))
            {
                return pdf.GetPages().Select(page => page.Text).ToArray();
            }
        }

        /// <summary>
        /// A step whose parameters can hold a grid, which merge and get-field read as an Array.
        /// </summary>
        private class Step : Dictionary<string, object>, ICommand
        {
            public string Group { get { return string.Empty; } }
            public string Name { get { return string.Empty; } }
            public bool IsDisabled { get { return false; } }
            public bool AllowSnap { get { return false; } }
            public string UnderProductType { get { return string.Empty; } }
            public string EventData { get { return string.Empty; } }
            public ITask ParentTask { get { return null; } }

            public object GetParameter(string name)
            {
                object value;
                TryGetValue(name, out value);
                return value;
            }

            public object GetParameter(string name, bool isImage)
            {
                return GetParameter(name);
            }

            public string SetParameter(string name, object value)
            {
                this[name] = value;
                return string.Empty;
            }

            public void InitializeParameters()
            {
                Clear();
            }

            public string Validate()
            {
                return string.Empty;
            }
        }
    }
}
