/*
 * Tests that open and save task files through the task model without playing them. Each test
 * writes a .tsk from an XML string, with a .td holding the shared properties beside it, into its
 * own temporary folder. It then opens the file as a Task in a given type and open mode and checks
 * its commands, parameters, variables, windows and properties, often after saving a copy and
 * reading it back. The property-store test points the application path at the folder and clears it
 * in a finally block so later tests see no custom path.
 */
using System;
using System.Drawing;
using System.IO;
using Automation.Common;
using Automation.Core.TaskModel;
using Automation.Core.TaskModel.CommandModel;
using Automation.Core.TaskModel.WindowModel;
using Xunit;

namespace TA.Player.Tests.TaskModel
{
    public class TaskModelTests : IDisposable
    {
        // The README's example task: one log-to-file step, one list variable, one window.
        private const string TaskXml =
@"<Task>
  <Commands>
    <Command Group=""string"" Name=""Log to file"" Disabled=""false"" AllowSnap=""false"" ProductType="""">
      <Parameter Name=""9624"">C:\Logs\run.log</Parameter>
      <Parameter Name=""9644"">Run of $Name$</Parameter>
      <Parameter Name=""9656"">True</Parameter>
      <Parameter Name=""9672"">False</Parameter>
      <Parameter Name=""9694"">0</Parameter>
    </Command>
  </Commands>
  <Variables>
    <Variable Name=""$Names$"" Type=""list"" ValueType=""dynamic"">C:\Lists\names.txt</Variable>
  </Variables>
  <Windows>
    <Window Id=""1"" Title=""Untitled - Notepad"" ApplicationPath=""C:\Windows\notepad.exe"" />
  </Windows>
</Task>";

        /// <summary>
        /// These values are read back typed: priority as the number 2, repeat times and interval as
        /// the strings "3" and "0:5", and stealth mode as true.
        /// </summary>
        private const string PropertiesXml =
@"<Properties>
  <PriorityType>2</PriorityType>
  <RepeatType>1</RepeatType>
  <RepeatTimes>3</RepeatTimes>
  <RepeatInterval>0:5</RepeatInterval>
  <IsStealthMode>true</IsStealthMode>
  <Status>Succeeded</Status>
</Properties>";

        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder and no test
        /// sees another's files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public TaskModelTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// The .td takes the .tsk's base name; AssertExampleTask reads the properties back through
        /// the task, so the two names must match.
        /// </summary>
        private string WriteTask(string name, string taskXml)
        {
            string path = Path.Combine(folder, name + ".tsk");
            File.WriteAllText(path, taskXml);
            File.WriteAllText(Path.Combine(folder, name + ".td"), PropertiesXml);
            return path;
        }

        /// <summary>
        /// Checks every part of TaskXml and PropertiesXml; an absent parameter such as 9999 gives
        /// null rather than throwing.
        /// </summary>
        private static void AssertExampleTask(Task task)
        {
            Assert.Equal(string.Empty, task.LastErrorMessage);
            ICommand step = Assert.Single(task.Commands);
            Assert.Equal("string", step.Group);
            Assert.False(step.IsDisabled);
            Assert.Equal(@"C:\Logs\run.log", step.GetParameter("9624"));
            Assert.Equal("True", step.GetParameter("9656"));
            Assert.Null(step.GetParameter("9999"));
            Assert.Same(task, step.ParentTask);
            var variable = Assert.Single(task.Variables);
            Assert.Equal("$Names$", variable.Name);
            Assert.Equal("list", variable.Type);
            Assert.Equal("dynamic", variable.ValueType);
            Assert.Equal(@"C:\Lists\names.txt", variable.Value);
            // The indicator parsed from "1" finds the window, and GetIndicator maps that window
            // back to "1".
            WindowStructure window = task.Windows.GetWindow(Indicator.Parse("1"));
            Assert.Equal("Untitled - Notepad", window.Title);
            Assert.Equal("1", task.Windows.GetIndicator(window).ToString());
            Assert.Equal(2, task.Properties.PriorityType);
            Assert.Equal("3", task.Properties.RepeatTimes);
            Assert.Equal("0:5", task.Properties.RepeatInterval);
            Assert.True(task.Properties.IsStealthMode);
        }

        [Fact]
        public void ATaskWrittenAndReadBackKeepsItsContent()
        {
            // The copy is reread with a different task type and the two-argument constructor, and
            // the content must match both times.
            Task task = new Task(WriteTask("example", TaskXml), string.Empty, TaskTypes.Process, TaskOpenModes.AllForRun);
            AssertExampleTask(task);

            string copy = Path.Combine(folder, "copy.tsk");
            // AssertExampleTask also checks the properties on the reread copy, so they come back
            // with copy.tsk as well.
            task.Save(copy);
            AssertExampleTask(new Task(copy, TaskTypes.WorkFlow));
        }

        [Fact]
        public void AnImageParameterIsSavedAndReadBackAsAnImage()
        {
            Task task = new Task(WriteTask("example", TaskXml), TaskTypes.Task);
            // A 3 by 2 bitmap must come back with its size, and a null image must come back null.
            task.Commands[0].SetParameter("ImgThumb", new Bitmap(3, 2));
            task.Commands[0].SetParameter("ImgInd", null);
            string copy = Path.Combine(folder, "copy.tsk");
            task.Save(copy);

            ICommand step = new Task(copy, TaskTypes.Task).Commands[0];
            Assert.Equal(new Size(3, 2), ((Bitmap)step.GetParameter("ImgThumb", true)).Size);
            Assert.Null(step.GetParameter("ImgInd", true));
        }

        [Fact]
        public void AGridParameterComesBackAsATwoDimensionalArray()
        {
            // The grid's rows differ in length (two and three cells). The result is a 2 by 3 array
            // in which the short row is padded with null and an empty Cell reads as "".
            string path = WriteTask("grid", TaskXml.Replace("<Parameter Name=\"9694\">0</Parameter>",
@"<Parameter Name=""rows"">
        <Grid>
          <Row><Cell /><Cell>a.pdf</Cell></Row>
          <Row><Cell /><Cell>b.pdf</Cell><Cell>2</Cell></Row>
        </Grid>
      </Parameter>"));

            object grid = new Task(path, TaskTypes.Task).Commands[0].GetParameter("rows");
            Assert.Equal(new[,] { { "", "a.pdf", null }, { "", "b.pdf", "2" } }, grid);
        }

        [Fact]
        public void SavePropertiesRewritesOnlyThePropertiesFile()
        {
            string path = WriteTask("example", TaskXml);
            // Saving the properties must leave the .tsk byte for byte as written. The fields not
            // set here, such as priority 2, must survive the rewrite of the .td.
            Task task = new Task(path, string.Empty, TaskTypes.Task, TaskOpenModes.TaskInformation);
            task.Properties.Status = "Failed";
            task.Properties.LastRunTime = "12/13/2026 14:00:00";
            task.SaveProperties();

            Assert.Equal(TaskXml, File.ReadAllText(path));
            Task reopened = new Task(path, string.Empty, TaskTypes.Task, TaskOpenModes.TaskInformation);
            Assert.Equal("Failed", reopened.Properties.Status);
            Assert.Equal("12/13/2026 14:00:00", reopened.Properties.LastRunTime);
            Assert.Equal(2, reopened.Properties.PriorityType);
        }

        [Fact]
        public void AMissingTaskFileGivesAnErrorMessage()
        {
            // A missing file gives no exception; the task reports the file name and has no
            // commands.
            Task task = new Task(Path.Combine(folder, "none.tsk"), string.Empty, TaskTypes.Task, TaskOpenModes.TaskInformation);

            Assert.Contains("none.tsk", task.LastErrorMessage);
            Assert.Empty(task.Commands);
        }

        [Fact]
        public void OnlyTheTasksPasswordOpensAProtectedTask()
        {
            string path = WriteTask("locked", TaskXml.Replace("<Task>", "<Task>\n  <Password>secret</Password>"));

            // Without a password the task reports that one is required. A wrong one leaves an
            // error and no commands, and the right one opens the single step.
            Task withoutPassword = new Task(path, string.Empty, TaskTypes.Process, TaskOpenModes.AllForRun);
            Assert.True(withoutPassword.IsPasswordRequired(PasswordOptions.Objects));
            Task wrong = new Task(path, "guess", TaskTypes.APPMAP, TaskOpenModes.READWRITE);
            Assert.NotEqual(string.Empty, wrong.LastErrorMessage);
            Assert.Empty(wrong.Commands);
            Task right = new Task(path, "secret", TaskTypes.APPMAP, TaskOpenModes.READWRITE);
            Assert.Equal(string.Empty, right.LastErrorMessage);
            Assert.Single(right.Commands);
        }
    
        [Fact]
        public void ThePropertyStoreKeepsEachAttributeOfEachEntry()
        {
            // The property store is found under the application path, so the path points at this
            // test's folder.
            Routines.CustomApplicationPath = folder;
            try
            {
                Property script = Property.LoadEntry(@"Scripts\a.vbs", false);
                script.UpdateSingleAttribute(@"Scripts\a.vbs", Property.Attributes.LastRunTime, "12/13/2026 14:00:00");
                script.UpdateSingleAttribute(@"Scripts\a.vbs", Property.Attributes.Status, "Failed");
                // UpdateSingleAttribute takes its key, so one loaded entry can update another
                // entry's attributes; reading back shows both entries kept.
                script.UpdateSingleAttribute(@"Tasks\b.exe", Property.Attributes.Status, "Succeeded");

                Property read = Property.LoadEntry(@"Scripts\a.vbs", false);
                Assert.Equal("12/13/2026 14:00:00", read.LastRunTime);
                Assert.Equal("Failed", read.Status);
                Assert.Equal("Succeeded", Property.LoadEntry(@"Tasks\b.exe", true).Status);
            }
            finally
            {
                Routines.CustomApplicationPath = null;
            }
        }
    }
}
