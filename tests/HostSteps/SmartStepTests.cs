/*
 * Drives SmartRecorderPlayCommand in two ways: by playing a SMART step through a task, and by
 * calling its private members through reflection on a step loaded from ObjInfo. Record must run
 * first, because it gives the command a task, loads the recorded command and sets the action and
 * object type fields that the other private calls read. Prepare follows the step's own order: it
 * prepares the two action values, stores them in the fields the validator reads, and then
 * validates. The checkpoint test calls CreateResultTable before VerifyProperties, which fills that
 * table.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using Automation.ObjectAccessibility;
using Automation.ObjectModel;
using Payload.Core;
using PlayerCommands;
using TA.Player.PlayerUtilities;
using TA.SMARTRecording;
using Xunit;

namespace TA.Player.Tests.HostSteps
{
    /// <summary>
    /// The SMART step: played in a task, and its own rules (search criteria, action values,
    /// their validators, checkpoint comparison) on a recorded object.
    /// </summary>
    [Collection("Engine")]
    public class SmartStepTests : TaskFiles
    {
        /// <summary>
        /// CK marks a property as checked for the search, and {0} puts the action name into SA. The
        /// template has no other braces, so string.Format leaves the rest unchanged.
        /// </summary>
        private const string ObjInfo =
@"<SI><SmartObject>
  <PropertyInformation>
    <AAPropertyInfo><CK>true</CK><PN>Type Mode</PN><PV>Edit</PV></AAPropertyInfo>
    <AAPropertyInfo><CK>true</CK><PN>Html Tag</PN><PV>INPUT</PV></AAPropertyInfo>
    <AAPropertyInfo><CK>false</CK><PN>Label</PN><PV>User</PV></AAPropertyInfo>
  </PropertyInformation>
  <AttributeInformation>
    <AAPropertyInfo><CK>true</CK><PN>Window</PN><PV>Login</PV></AAPropertyInfo>
    <AAPropertyInfo><CK>false</CK><PN>Name</PN><PV>User</PV></AAPropertyInfo>
  </AttributeInformation>
  <ExtraItemProperty>
    <AAPropertyInfo><CK>true</CK><PN>TypeMode</PN><PV>Paste</PV></AAPropertyInfo>
    <AAPropertyInfo><CK>true</CK><PN>Colour</PN><PV>Red</PV></AAPropertyInfo>
  </ExtraItemProperty>
</SmartObject><TEC>Win32</TEC><SA>{0}</SA></SI>";

        private readonly SmartRecorderPlayCommand smart = new SmartRecorderPlayCommand();
        private SMARTRecorderCommand recorded;

        private object Field(string name)
        {
            // Matches both public and non-public instance fields, so a field can be read whatever
            // its access.
            return typeof(SmartRecorderPlayCommand).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(smart);
        }

        private object Call(string method, params object[] arguments)
        {
            // Only non-public instance methods are found, so a public or misspelled name makes
            // GetMethod return null and the Invoke throw.
            return typeof(SmartRecorderPlayCommand).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(smart, arguments);
        }

        /// <summary>
        /// Loads the recorded object with its action, as the step does, for an object of the type.
        /// </summary>
        private void Record(AAOABObjectAction action, AAOABObjectType type)
        {
            // The task has to be set first, because the recorded command is read from the
            // playCommand field only after that.
            smart.SetTask(new ConcreteTaskExecutor());
            recorded = (SMARTRecorderCommand)Field("playCommand");
            recorded.MyCommand = ReadStep(Step("SMARTActions", action.ToString(), "CmdOpt", "Window", "ObjInfo", string.Format(ObjInfo, action)));
            // LoadCommand returns an empty string when it parses the step without error.
            Assert.Equal(string.Empty, recorded.LoadCommand());
            // Sets the action and the object type as strings, in the form the step stores them
            // after loading.
            typeof(SmartRecorderPlayCommand).GetField("selectedActionName", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(smart, action.ToString());
            typeof(SmartRecorderPlayCommand).GetField("objectType", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(smart, type.ToString());
        }

        /// <summary>
        /// The action's two values as the step prepares them, and whether they pass its checks
        /// (with the error when not).
        /// </summary>
        private string[] Prepare()
        {
            // The third argument is the object the values are prepared for; the call fills the
            // first two.
            object[] values = { null, null, new AAObject { Technology = new AAOABTechnology(AAOABTechnologyType.Win32, AAOABPlatformType.None) } };
            // Reflection copies ref and out results back into the array, so after this call
            // values[0] and values[1] hold the prepared values.
            Call("PrepareActionValues", values);
            typeof(SmartRecorderPlayCommand).GetField("firstActionValue", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(smart, values[0]);
            typeof(SmartRecorderPlayCommand).GetField("secondActionValue", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(smart, values[1]);
            // The validator reads the stored fields rather than the array, which is why the two
            // assignments come before it.
            bool valid = (bool)Call("ValidateActionParameters");
            return new[] { (string)values[0], (string)values[1], valid ? "valid" : (string)Field("errorMessage") };
        }

        /// <summary>
        /// Adds a string variable to the step's task: of text value, or read from a CSV file.
        /// </summary>
        private void AddVariable(string name, string option, string value)
        {
            // IsValueType is true only for the text option. FileName and VariableValue both take
            // the value so that either option finds it, and CSV reads use the City column.
            smart.CmdTask.GlobalVars.Add(new PlayVariable
            {
                VariableName = name, VariableType = Constants.StringVarTypeValue, IsValueType = option == Constants.TextValue,
                VarString = new StringVariable { VariableOption = option, VariableValue = value, FileName = value, ColumnName = "City" }
            });
        }

        private static string Hidden(params int[] ids)
        {
            string text = string.Empty;
            foreach (int id in ids)
            {
                // Joins the loaded string of each id in order; with no ids the result is the empty
                // string.
                text += PayloadLoader.LoadConfigString(id);
            }
            return text;
        }

        [Fact]
        public void AStepPlayedInATaskLoadsItsActionValuesAndReportsItsWindowNotFound()
        {
            // The group as a task file writes it; the executor matches it lower-cased.
            ConcreteTaskExecutor executor = PlayTask(null, Step("SMARTActions", "SendKeys", "CmdOpt", "Window", "WndInd", "1", "Wait", "1",
                "ObjInfo", string.Format(ObjInfo, AAOABObjectAction.SendKeys), "Text", "hello", "Delay", "10"));

            // The exit code shows that the failure reaches the program and does not stop at the
            // error text.
            Assert.Equal(Constants.ERR_WIN_NOT_FOUND + "Untitled - Notepad" + Constants.ERR_WINDOW_NOT_FOUND, executor.TaskErrorText);
            Assert.Equal(1, Program.ExitCode);
        }

        [Fact]
        public void AStepWhoseWindowLookupFailsStopsWithThatError()
        {
            // This desktop has no taskbar, so the lookup goes on to read "Taskbar" as an
            // indicator, which throws.
            ConcreteTaskExecutor executor = PlayTask(null, Step("SMARTActions", "Click", "CmdOpt", "Window", "WndInd", "Taskbar", "Wait", "1",
                "ObjInfo", string.Format(ObjInfo, AAOABObjectAction.Click)));

            Assert.Equal("Input string was not in a correct format.", executor.TaskErrorText);
        }

        [Fact]
        public void TheCheckedPropertiesBecomeTheSearchCriteriaAndNoneCheckedLeavesTheDefault()
        {
            Record(AAOABObjectAction.Click, AAOABObjectType.Button);

            // From ObjInfo the checked entries are the attribute Window, the properties Type Mode
            // and Html Tag, and the items TypeMode and Colour. Window maps to WindowTitle and
            // TypeMode to its member, while Colour has no member and is dropped.
            Call("UpdateSearchCriteria", recorded.AASmartObject.SmartObject);
            AAOABSearchCriteria criteria = (AAOABSearchCriteria)Field("searchCriteria");

            // Attributes, then properties (a name of no member is kept as it is), then items
            // (one of no member is left out).
            Assert.False(criteria.bAuto);
            Assert.Equal(new object[] { AAOABObjectPropertyName.WindowTitle, "Type Mode", "Html Tag", AAOABObjectPropertyName.TypeMode }, criteria.MatchProperties);

            // An object with nothing checked leaves the criteria at the automatic default.
            Call("UpdateSearchCriteria", new SMARTInfo());
            Assert.True(((AAOABSearchCriteria)Field("searchCriteria")).bAuto);
            Assert.Empty(((AAOABSearchCriteria)Field("searchCriteria")).MatchProperties);
        }

        [Fact]
        public void TypedTextLosesItsLeadingSpaceAndTakesTheTypeModeOnlyOnObjectsThatTakeOne()
        {
            Record(AAOABObjectAction.Type, AAOABObjectType.GenericObject);
            // Record replaces recorded, so the text has to be set again after each Record call.
            recorded.TextValue = "  admin";
            // On a generic object the leading spaces are removed, and the checked TypeMode item's
            // value, Paste, becomes the second value.
            Assert.Equal(new[] { "admin", "Paste", "valid" }, Prepare());

            Record(AAOABObjectAction.Type, AAOABObjectType.Button);
            recorded.TextValue = "  admin";
            // A button keeps the text exactly as typed and gets no type mode.
            Assert.Equal(new[] { "  admin", "", "valid" }, Prepare());

            recorded.TextValue = "";
            // Empty text fails validation with the message built from that id.
            Assert.Equal(new[] { "", "", Hidden(34388) }, Prepare());
        }

        [Fact]
        public void APropertyToGetIsPassedByItsMemberNameOrAsEntered()
        {
            Record(AAOABObjectAction.GetProperty, AAOABObjectType.Button);
            recorded.PropertyName = "Window";
            // Window maps to its member name WindowTitle, while Colour names no member and passes
            // through as entered.
            Assert.Equal("WindowTitle", Prepare()[0]);

            recorded.PropertyName = "Colour";
            Assert.Equal("Colour", Prepare()[0]);

            AddVariable("Prop", Constants.TextValue, "Colour");
            recorded.PropertyName = "$Prop$";
            // The variable reference is resolved first, and the resolved text is then looked up as
            // a property name.
            Assert.Equal("Colour", Prepare()[0]);
        }

        [Fact]
        public void AValueThatFailsToResolveEndsTheStepWithItsErrorThoughALaterOneResolves()
        {
            Record(AAOABObjectAction.SelectCell, AAOABObjectType.Table);
            // The CSV option points at a missing file, so resolving $City$ fails, while Row and
            // Column are plain numbers that resolve.
            AddVariable("City", Constants.ExcelCSVValue, PathOf("missing.csv"));
            recorded.TextValue = "$City$";
            recorded.Row = "2";
            recorded.Column = "3";
            recorded.Wait = "0";

            // PlayObject returns the first resolve error as its result.
            string error = (string)Call("PlayObject", recorded.ConvertSMARTInfoToAAobject(recorded.AASmartObject.SmartObject));

            Assert.StartsWith("Could not find file", error);
        }

        /// <summary>
        /// Dates take month, day and a four-digit year joined by / or .: 1/13/2020 and 12.25.2020
        /// pass, while month 13, day 32, a three-digit year, a missing part and spaces each fail
        /// with their own message. A five-digit year, month 13 and a non-numeric combo index also
        /// fail.
        /// </summary>
        [Theory]
        [InlineData(AAOABObjectAction.SelectCombo, "2", null, "valid")]
        [InlineData(AAOABObjectAction.SelectCombo, "second", null, "34288SelectCombo34330")]
        [InlineData(AAOABObjectAction.SelectDate, "1/2/2020", null, "valid")]
        [InlineData(AAOABObjectAction.SelectDate, "1/13/2020", null, "valid")]
        [InlineData(AAOABObjectAction.SelectDate, "12.25.2020", null, "valid")]
        [InlineData(AAOABObjectAction.SelectDate, "13/2/2020", null, "33068SelectDate3311033242")]
        [InlineData(AAOABObjectAction.SelectDate, "1/32/2020", null, "33068SelectDate3311033286")]
        [InlineData(AAOABObjectAction.SelectDate, "1/2/202", null, "33068SelectDate3311033326")]
        [InlineData(AAOABObjectAction.SelectDate, "1/2", null, "33068SelectDate3311033476")]
        [InlineData(AAOABObjectAction.SelectDate, "1 2 2020", null, "33068SelectDate3311033134")]
        [InlineData(AAOABObjectAction.SelectYear, "20201", null, "33726SelectYear3376833792")]
        [InlineData(AAOABObjectAction.SelectMonth, "13", null, "33726SelectMonth3376833836")]
        [InlineData(AAOABObjectAction.SelectCalendar, "1-2-2020", "2-2-2020", "valid")]
        [InlineData(AAOABObjectAction.SelectCalendar, "1-2-2020", "2-x-2020", "33068SelectCalendar3311033368")]
        [InlineData(AAOABObjectAction.GetPropertyValue, null, null, "34008")]
        public void EachActionValueIsCheckedByTheRuleOfItsAction(AAOABObjectAction action, string first, string second, string result)
        {
            Record(action, AAOABObjectType.Button);
            // All four value fields get the same inputs, so each action reads whichever field it
            // uses; GetPropertyValue gets null and fails for lack of a value.
            recorded.Index = first;
            recorded.PropertyValue = first;
            recorded.FromDate = first;
            recorded.ToDate = second;

            // The messages are the action's name between hidden strings (their numbers here).
            Assert.Equal(result, Prepare()[2]);
        }

        [Fact]
        public void AnObjectMapMustGoToAFileInAnExistingFolder()
        {
            Record(AAOABObjectAction.GetObjectMap, AAOABObjectType.Table);
            // The file sits in a folder named missing that does not exist, so validation fails.
            recorded.CsvPath = Path.Combine(folder, "missing", "map.csv");
            Assert.Equal(Hidden(34682), Prepare()[2]);

            // A path in the existing folder passes even without an extension.
            recorded.CsvPath = Path.Combine(folder, "map");
            Assert.Equal("valid", Prepare()[2]);
        }

        [Fact]
        public void ACheckpointRecordsEachPropertyWhoseFoundValueDiffersAndStatesMatchInAnyOrder()
        {
            Record(AAOABObjectAction.Click, AAOABObjectType.Button);
            DataTable grid = new DataTable();
            foreach (string column in new[] { "CheckedStatus", "Property", "Value", "PropType", "CheckpointStatus" })
            {
                grid.Columns.Add(column);
            }
            // The recorded " User " matches the found "User", so values are compared after
            // trimming and this row is not recorded.
            DataRow same = grid.Rows.Add("True", "Label", " User ", "Property", "True");
            // Window is looked up as WindowTitle on the found object; Login differs from Sign in,
            // so this row goes into the result.
            DataRow differs = grid.Rows.Add("True", "Window", "Login", "Attribute", "True");
            // Colour is not on the found object, so nothing is compared or recorded for it.
            DataRow absent = grid.Rows.Add("True", "Colour", "Red", "Property", "True");
            AAObject found = new AAObject(new List<AAOABObjectProperty>(), new List<AAOABObjectProperty>
            {
                new AAOABObjectProperty("Label", "User"), new AAOABObjectProperty("WindowTitle", "Sign in")
            });

            // Builds the empty result table that VerifyProperties adds rows to; VerifyProperties
            // needs it to exist first.
            Call("CreateResultTable");
            Call("VerifyProperties", new[] { same, differs, absent }, new AAObjectNode { objNode = found });

            DataTable result = (DataTable)Field("resultTable");
            Assert.Equal(1, result.Rows.Count);
            // Each result row holds the property, its recorded value, the found value and the
            // property's kind.
            Assert.Equal(new object[] { "Window", "Login", "Sign in", "Attribute" }, result.Rows[0].ItemArray);

            // States are comma-separated and compared without regard to case or order; two empty
            // lists match, while a different count or a different member does not.
            Assert.True((bool)Call("ComparePropertyValues", "Focused,Checked", "checked,focused"));
            Assert.True((bool)Call("ComparePropertyValues", "", ""));
            Assert.False((bool)Call("ComparePropertyValues", "focused", ""));
            Assert.False((bool)Call("ComparePropertyValues", "focused,checked", "focused"));
            Assert.False((bool)Call("ComparePropertyValues", "focused,checked", "focused,pressed"));
        }
    }
}
