using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Automation.Common;
using Automation.Common.Configuration;
using Automation.Core.CommonFiles.RunSuiteLog;
using Payload.Core;
using TA.Player.Properties;
using Xunit;

namespace TA.Player.Tests.Reports
{
    /// <summary>
    /// What a played task leaves behind: its test log, its visual log, the report of the run suite
    /// that played it and the system log.
    /// </summary>
    [Collection("Engine")]
    public class ReportTests : IDisposable
    {
        private const string VariableStep =
@"<Command Group=""variable"" Name=""223202"" Disabled=""false"" AllowSnap=""false"" ProductType="""">
      <Parameter Name=""223260"">$Msg$</Parameter>
      <Parameter Name=""223280"">hello</Parameter>
    </Command>";

        // An OCR step reading an image file; with no OCR engine here it fails after its snapshot,
        // so it stands in an error-handling block and play goes on.
        private const string OcrStep =
@"<Command Group=""errorhandlingstart"" Name=""step"" Disabled=""false"" AllowSnap=""false"" ProductType="""" />
    <Command Group=""ocr"" Name=""ocr file"" Disabled=""false"" AllowSnap=""true"" ProductType="""">
      <Parameter Name=""e7Bg"">{0}</Parameter>
      <Parameter Name=""eBee"">False</Parameter>
      <Parameter Name=""eBe8"">$Msg$</Parameter>
    </Command>
    <Command Group=""errorhandlingend"" Name=""step"" Disabled=""false"" AllowSnap=""false"" ProductType="""" />";

        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public ReportTests()
        {
            Directory.CreateDirectory(folder);
            Routines.CustomApplicationPath = folder;
            Routines.PlayerType = Routines.PlayerTypes.TaskAgent;
            Program.ExitCode = 0;
        }

        public void Dispose()
        {
            ProductConfiguration.SetValue(ProductComponents.Player, GlobalResources.RuntimeSectionName, CommonMethods.CongfigurationSettings.CaptureScreenShotPlay.ToString(), string.Empty);
            Routines.CustomApplicationPath = null;
            Routines.PlayerType = Routines.PlayerTypes.TAPlayer;
            Directory.Delete(folder, true);
        }

        private string WriteTask(string name, params string[] steps)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, "<Task><Commands>" + string.Join("", steps) +
                "</Commands><Variables><Variable Name=\"$Msg$\" Type=\"string\" ValueType=\"text\"></Variable></Variables></Task>");
            File.WriteAllText(Path.ChangeExtension(path, ".td"), "<Properties><RepeatBrowsers>0</RepeatBrowsers></Properties>");
            return path;
        }

        private static string Test(string path, bool disabled)
        {
            return "<Command Group=\"\" Name=\"test\" Disabled=\"" + disabled.ToString().ToLower() + "\" AllowSnap=\"false\" ProductType=\"\"><EventData>" + path + "</EventData></Command>";
        }

        /// <summary>
        /// What the task manager does for one task (as in the engine tests).
        /// </summary>
        private static ConcreteTaskExecutor Play(string taskPath)
        {
            ConcreteTaskExecutor executor = new ConcreteTaskExecutor();
            executor.SetCommandLinePropertyToTask(new CommandLineProperty { FilePath = taskPath });
            Assert.Equal(string.Empty, executor.FindTaskPriority());
            executor.SetTaskSoruce();
            WrapObject task = new WrapObject(executor);
            task.TaskThread.Start();
            task.TaskThread.Join();
            return executor;
        }

        private static RunSuiteLogFile ReadReport(string path)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                return (RunSuiteLogFile)new System.Xml.Serialization.XmlSerializer(typeof(RunSuiteLogFile)).Deserialize(stream);
            }
        }

        [Fact]
        public void APlayedTaskLeavesItsTestLogWithARowPerStep()
        {
            Play(WriteTask("task.tsk", VariableStep, VariableStep));

            string[] logs = Directory.GetFiles(Path.Combine(folder, "TestLogs", "task"), "*.xml", SearchOption.AllDirectories);
            DataSet log = new DataSet();
            log.ReadXml(Assert.Single(logs));
            DataTable steps = log.Tables["Step"];
            Assert.Equal(new[] { "1", "2" }, steps.Rows.Cast<DataRow>().Select(r => (string)r["Line"]));
            Assert.All(steps.Rows.Cast<DataRow>(), r => Assert.Equal(MessageData.Completed, r["Status"]));
            Assert.All(steps.Rows.Cast<DataRow>(), r => Assert.False(string.IsNullOrEmpty(r["StartTime"] as string)));
            DataRow test = log.Tables["Test"].Rows[0];
            // The run's status texts are hidden strings; a run with no error keeps the first one.
            Assert.Equal(PayloadLoader.LoadConfigString(40408), test["Status"]);
            Assert.Equal("0", test["CheckpointsPassed"]);
            Assert.Equal("0", test["CheckpointsFailed"]);
        }

        [Fact]
        public void SnapshotsOfAPlayedTaskLandInItsSessionFolderAndBundleIntoAVisualLog()
        {
            string image = Path.Combine(folder, "page.png");
            using (Bitmap bitmap = new Bitmap(40, 20))
            {
                bitmap.Save(image);
            }
            // The player saves snapshots only as the local player, and the switch compares the
            // setting with a hidden string: the stand-in's text of it switches it on.
            Routines.PlayerType = Routines.PlayerTypes.Local;
            // Snapshots go under the application path, in folders named after the task's path
            // and file name; here the task lies outside that path.
            string applicationPath = Path.Combine(folder, "app");
            Routines.CustomApplicationPath = applicationPath;
            ProductConfiguration.SetValue(ProductComponents.Player, GlobalResources.RuntimeSectionName, CommonMethods.CongfigurationSettings.CaptureScreenShotPlay.ToString(), PayloadLoader.LoadConfigString(38448));
            ConcreteTaskExecutor executor = Play(WriteTask("task.tsk", string.Format(OcrStep, image), VariableStep, string.Format(OcrStep, image)));

            string session = Assert.Single(Directory.GetDirectories(applicationPath + folder, "*", SearchOption.AllDirectories), d => Directory.GetFiles(d).Length > 0);
            Assert.Equal(new[] { "2.jpg", "6.jpg" }, Directory.GetFiles(session).Select(Path.GetFileName).OrderBy(n => n));

            // The bundle is built only for the TA player, which takes no snapshots; the builder
            // the run used is asked for it here.
            object builder = typeof(ConcreteTaskExecutor).GetField("playerWindow", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(executor);
            builder.GetType().GetMethod("BuildVisualLog").Invoke(builder, null);

            Assert.False(Directory.Exists(session));
            using (Package package = Package.Open(session + ".vlog", FileMode.Open, FileAccess.Read))
            {
                Assert.Equal(new[] { "/2.jpg", "/6.jpg" }, package.GetParts().Select(p => p.Uri.ToString()).OrderBy(n => n));
                using (Image picture = Image.FromStream(package.GetPart(new Uri("/2.jpg", UriKind.Relative)).GetStream()))
                {
                    Assert.Equal(new Size(40, 20), picture.Size);
                }
            }
        }

        [Fact]
        public void ARunSuitePlaysItsTestsAndReportsEachInItsReport()
        {
            string first = WriteTask("first.tsk", VariableStep);
            string second = WriteTask("second.tsk", VariableStep, VariableStep);
            ConcreteTaskExecutor suite = Play(WriteTask("suite.runsuite", Test(first, false), Test(second, true), Test(second, false)));

            RunSuiteLogFile report = ReadReport(Assert.Single(Directory.GetFiles(Path.Combine(folder, "RunReports", "suite.runsuite"))));
            Assert.Equal(new[] { "first.tsk", "second.tsk" }, report.Logs.Select(l => l.Path));
            Assert.All(report.Logs, l => Assert.Equal(PayloadLoader.LoadConfigString(40408), l.Status));
            Assert.Equal(Path.Combine("TestLogs", "second"), Path.GetDirectoryName(Path.GetDirectoryName(report.Logs[1].Name)));
            Assert.Equal("suite.runsuite", report.Properties.RunSuiteName);
            // A test counts as passed only when its status is the "Passed" text, which the hidden
            // status texts never are: both played tests count as failed.
            Assert.Equal(new[] { "1", "0", "0", "2", "3" }, new[] { report.Properties.Disabled, report.Properties.NotRun, report.Properties.Passed, report.Properties.Failed, report.Properties.Total });
            Assert.Equal(1, suite.TaskComplete);
        }

        [Fact]
        public void AReportIsNamedAfterTheSuiteAndItsStartOnATwelveHourClock()
        {
            RunSuiteLogReport report = new RunSuiteLogReport();
            report.CreateRunSuiteLogFileObject();
            report.RunsuiteName = Path.Combine("suites", "nightly.runsuite");
            report.RunsuiteStartTime = new DateTime(2024, 1, 1, 14, 5, 9);
            report.TestFailed = 2;
            report.TestFailedCP = 1;
            report.SaveRunSuiteReport();

            RunSuiteLogFile saved = ReadReport(Path.Combine(folder, "RunReports", "suites", "nightly.runsuite", "nightly_20240101020509.xml"));
            // Checkpoint failures are part of the failed tests, not added to the total again.
            Assert.Equal("2", saved.Properties.Total);
            Assert.Equal("Completed", saved.Properties.Status);
        }

        [Fact]
        public void APlayedScriptWritesItsEntryToTheSystemLog()
        {
            string script = Path.Combine(folder, "script.tst");
            File.WriteAllText(script, string.Empty);
            Play(script);

            XElement entry = XElement.Parse(Assert.Single(File.ReadAllLines(Path.Combine(folder, "SystemLog.xml"))));
            Assert.Equal("8", (string)entry.Attribute("Status"));
            Assert.Equal("Script run, Pass, script.tst", (string)entry.Attribute("Description"));
        }
    }
}
