/*
 * Checks the shared data helpers the player relies on: CSV text parsed into a DataTable, XML
 * serialization as UTF-8 and as text, enum attribute lookups, role names, the web property bag and
 * the web step settings serializer. Each test builds its input in memory and reads the result back
 * through the same family of helpers.
 */
using System;
using System.Data;
using System.IO;
using EnumDescriptions;
using TA.EditorX.UI.Common_Files;
using TA.EditorX.UI.WebAutomation.CommonFiles;
using TA.Primer.MWC;
using XmlSerialization;
using Xunit;

namespace TA.Player.Tests.Common
{
    public class DataHelperTests
    {
        /// <summary>
        /// The type and its fields are public because XmlSerializer only handles public types and
        /// members.
        /// </summary>
        public class Sample
        {
            public string Name;
            public int Count;
        }

        private enum Described
        {
            [EnumDescription("Cannot open {0}")]
            Open,
            [PDFStringValue("merge")]
            Merge,
            Plain
        }

        [Fact]
        public void CsvTextBecomesATableWithQuotedFieldsAndRepairedHeaders()
        {
            // Trace: the empty second header becomes Column1, the repeated Name becomes Column2,
            // and the data row's fourth field adds Column3. A quoted field keeps its comma, and a
            // doubled quote inside quotes becomes one quote.
            DataTable table = CsvReader.Parse(new StringReader("Name,,Name\n\"a,b\",\"say \"\"hi\"\"\",c,extra\n"), true, ',', "t");

            Assert.Equal(new[] { "Name", "Column1", "Column2", "Column3" }, new[] { table.Columns[0].ColumnName, table.Columns[1].ColumnName, table.Columns[2].ColumnName, table.Columns[3].ColumnName });
            Assert.Equal("a,b", table.Rows[0][0]);
            Assert.Equal("say \"hi\"", table.Rows[0][1]);
            Assert.Equal("extra", table.Rows[0][3]);
            // Empty input returns no table at all rather than an empty one.
            Assert.Null(CsvReader.Parse(new StringReader(""), true, ',', "t"));
        }

        [Fact]
        public void XmlHelpersRoundTripAnObject()
        {
            Sample sample = new Sample { Name = "ä task", Count = 3 };

            Sample viaUtf8 = (Sample)XmlHelper.DeserializeFromXml(XmlHelper.SerializeToUtf8Xml(sample, typeof(Sample)), typeof(Sample));
            Sample viaText = (Sample)XmlHelper.DeserializeFromXmlText(XmlHelper.SerializeToXmlText(sample, typeof(Sample)), typeof(Sample));

            Assert.Equal("ä task", viaUtf8.Name);
            Assert.Equal(3, viaText.Count);
            // Serializing with a type the object does not have returns null instead of throwing.
            Assert.Null(XmlHelper.SerializeToUtf8Xml(sample, typeof(DataHelperTests)));
        }

        [Fact]
        public void Utf8XmlReadsBackAsText()
        {
            string xml = XmlHelper.SerializeToUtf8Xml(new Sample { Name = "ä task" }, typeof(Sample));

            Assert.Equal("ä task", ((Sample)XmlHelper.DeserializeFromXmlText(xml, typeof(Sample))).Name);
        }

        [Fact]
        public void EnumMembersGiveTheirDescriptionAndStringValue()
        {
            // The description is a format string, and "a.tsk" fills its {0}.
            Assert.Equal("Cannot open a.tsk", EnumDescriptionAttribute.GetDescription(Described.Open, "a.tsk"));
            // A member without the attribute yields null, and so does the string value lookup
            // below.
            Assert.Null(EnumDescriptionAttribute.GetDescription(Described.Plain));
            Assert.Equal("merge", PdfStringEnum.GetStringValue(Described.Merge));
            Assert.Null(PdfStringEnum.GetStringValue(Described.Plain));
        }

        [Fact]
        public void RoleIdGivesItsName()
        {
            Assert.Equal("System Push Button", MSAARoles.GetRoleText(15));
        }

        [Fact]
        public void ARoleIdWithoutANameIsOther()
        {
            Assert.Equal("OTHER", MSAARoles.GetRoleText(13));
        }

        [Fact]
        public void WebPropertyBagKeepsEveryEntryAsText()
        {
            WebCommandProps bag = new WebCommandProps();
            // Setting the same key again adds a second entry instead of replacing the first; 2 is
            // stored as "2" and null is stored as an empty string.
            bag.setProperties("index", 2);
            bag.setProperties("index", null);

            Assert.Equal(2, bag.props.Count);
            Assert.Equal("2", bag.props[0].value);
            Assert.Equal("", bag.props[1].value);
        }

        [Fact]
        public void WebStepSettingsRoundTripThroughSerializeDeserialize()
        {
            SerializeDeserialize serializer = new SerializeDeserialize();
            AAHtmlControl control = new AAHtmlControl { CommandIndex = 1, PageURL = "http://127.0.0.1/", IsTitleChecked = true };

            AAHtmlControl back = (AAHtmlControl)serializer.DeserializeHTMLObject(serializer.SerializeHTMLObject(control));

            Assert.Equal(1, back.CommandIndex);
            Assert.Equal("http://127.0.0.1/", back.PageURL);
            Assert.True(back.IsTitleChecked);
            // A root element of another type makes the serializer throw InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => serializer.DeserializeHTMLObject("<Other />"));
        }
    }
}
