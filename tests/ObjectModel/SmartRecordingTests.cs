/*
 * Loads a recorded smart step whose ObjInfo parameter carries an object's stored XML, then checks
 * what the recorder reads back from it. Load builds the step, asserts that LoadCommand reports no
 * error and hands the recorder to each test. From that recorder the tests check the selected
 * action and technology, the AAObject converted from the stored object, and the property grid. A
 * last test converts a SMARTInfo built in code whose only attribute has no known name.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Automation.ObjectModel;
using TA.SMARTRecording;
using Xunit;

namespace TA.Player.Tests.ObjectModel
{
    public class SmartRecordingTests : TaskFiles
    {
        /// <summary>
        /// Stored object with two properties, four attributes and one extra item, each entry with
        /// CK, PN, PV and SH. CK true on Name is what the grid's CheckedStatus for row 0 checks,
        /// and SH true on Window is what CheckpointStatus for row 1 checks.
        /// </summary>
        private const string ObjInfo =
@"<SI>
  <SmartObject>
    <PropertyInformation>
      <AAPropertyInfo><CK>true</CK><PN>Type Mode</PN><PV>Edit</PV><SH>false</SH></AAPropertyInfo>
      <AAPropertyInfo><CK>false</CK><PN>Html Tag</PN><PV>INPUT</PV><SH>false</SH></AAPropertyInfo>
    </PropertyInformation>
    <AttributeInformation>
      <AAPropertyInfo><CK>true</CK><PN>Name</PN><PV>OK</PV><SH>false</SH></AAPropertyInfo>
      <AAPropertyInfo><CK>false</CK><PN>Window</PN><PV>Login</PV><SH>true</SH></AAPropertyInfo>
      <AAPropertyInfo><CK>false</CK><PN>Type</PN><PV>Button</PV><SH>false</SH></AAPropertyInfo>
      <AAPropertyInfo><CK>false</CK><PN>Left</PN><PV>120</PV><SH>false</SH></AAPropertyInfo>
    </AttributeInformation>
    <ExtraItemProperty>
      <AAPropertyInfo><CK>false</CK><PN>ItemName</PN><PV>First</PV><SH>false</SH></AAPropertyInfo>
    </ExtraItemProperty>
  </SmartObject>
  <TEC>Win32</TEC>
  <SA>Click</SA>
</SI>";

        private SMARTRecorderCommand Load()
        {
            SMARTRecorderCommand recorder = new SMARTRecorderCommand { MyCommand = ReadStep(Step("SMARTActions", "Click", "CmdOpt", "Window", "Wait", "5", "ObjInfo", ObjInfo)) };
            // LoadCommand returns an empty string when the step loads, so any error text fails
            // every test here before its own assertions run.
            Assert.Equal(string.Empty, recorder.LoadCommand());
            return recorder;
        }

        [Fact]
        public void StoredObjectBecomesAnAAObjectWithFieldsAndProperties()
        {
            SMARTRecorderCommand recorder = Load();

            AAObject recorded = recorder.ConvertSMARTInfoToAAobject(recorder.AASmartObject.SmartObject);

            Assert.Equal(AAOABObjectAction.Click, recorder.SelectedAction);
            Assert.Equal(AAOABTechnologyType.Win32, recorder.Technology);
            Assert.Equal("OK", recorded.Name);
            Assert.Equal("Login", recorded.WindowTitle);
            Assert.Equal("Button", recorded.Role);
            // The stored value is the text "120"; the object's Left holds it as the number 120.
            Assert.Equal(120, recorded.Left);
            // A display name maps to its property name; one that maps to none is kept as it is.
            Assert.Equal(new[] { "TypeMode", "Html Tag" }, recorded.Properties.Select(p => p.Name));
            Assert.Equal("Edit", recorded.GetProperty(AAOABObjectPropertyName.TypeMode));
        }

        [Fact]
        public void PropertyGridListsAttributesThenPropertiesThenItems()
        {
            SMARTRecorderCommand recorder = Load();

            DataTable grid = recorder.GetPropertyDetails();

            // In the grid both property names lose their space, including "Html Tag", which the
            // AAObject kept as written.
            Assert.Equal(new[] { "Name", "Window", "Type", "Left", "TypeMode", "HtmlTag", "ItemName" },
                grid.Rows.Cast<DataRow>().Select(r => (string)r["Property"]));
            // The single extra item's row has an empty PropType, not "Item".
            Assert.Equal(new[] { "Attribute", "Attribute", "Attribute", "Attribute", "Property", "Property", "" },
                grid.Rows.Cast<DataRow>().Select(r => (string)r["PropType"]));
            Assert.True((bool)grid.Rows[0]["CheckedStatus"]);
            Assert.True((bool)grid.Rows[1]["CheckpointStatus"]);
            Assert.Equal("Login", recorder.GetPropertyValue("Window"));
        }

        [Fact]
        public void AnAttributeOfNoKnownNameLeavesNoObject()
        {
            SMARTInfo info = new SMARTInfo();
            info.AttributeInformation.Add(new AAPropertyInfo(true, "Colour", "red"));

            // With "Colour" as its only attribute, the SMARTInfo converts to null rather than to
            // an empty object.
            Assert.Null(new SMARTRecorderCommand().ConvertSMARTInfoToAAobject(info));
        }
    }
}
