using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Automation.Common;
using Automation.Common.Configuration;
using Automation.Common.SystemLog;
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
    public class ReportTests : TaskFiles
    {
        // An OCR step reading an image file; with no OCR engine here it fails after its snapshot,
        // so it stands in an error-handling block and play goes on.
        private static string OcrStep(string image)
        {
            return Step(Constants.SE_ErrorHandlingStart, "step") +
                Step(Constants.SE_Ocr, "ocr file", "e7Bg", image, "eBee", "False", "eBe8", "$Msg$").Replace("AllowSnap=\"false\"", "AllowSnap=\"true\"") +
                Step(Constants.SE_ErrorHandlingEnd, "step");
        }

        /// <summary>
        /// Writes name.runsuite, whose steps name the tests to play, with its name.td.
        /// </summary>
        private string WriteSuite(string name, params string[] tests)
        {
            string path = PathOf(name + ".runsuite");
            File.WriteAllText(path, "<Task><Commands>" + string.Join("", tests) + "</Commands></Task>");
            File.WriteAllText(Path.ChangeExtension(path, ".td"), "<Properties><RepeatBrowsers>0</RepeatBrowsers></Properties>");
            return path;
        }

        private static string Test(string path, bool disabled)
        {
            return "<Command Group=\"\" Name=\"test\" Disabled=\"" + disabled.ToString().ToLower() + "\" AllowSnap=\"false\" ProductType=\"\"><EventData>" + path + "</EventData></Command>";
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
            Play(WriteTask("task", Variable("Msg", ""), VariableStep, VariableStep));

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
            string image = PathOf("page.png");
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
            ConcreteTaskExecutor executor;
            try
            {
                executor = Play(WriteTask("task", Variable("Msg", ""), OcrStep(image), VariableStep, OcrStep(image)));
            }
            finally
            {
                ProductConfiguration.SetValue(ProductComponents.Player, GlobalResources.RuntimeSectionName, CommonMethods.CongfigurationSettings.CaptureScreenShotPlay.ToString(), string.Empty);
            }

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
            string first = WriteTask("first", Variable("Msg", ""), VariableStep);
            string second = WriteTask("second", Variable("Msg", ""), VariableStep, VariableStep);
            ConcreteTaskExecutor suite = Play(WriteSuite("suite", Test(first, false), Test(second, true), Test(second, false)));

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
        public void TheStopKeyInATestAsksWhetherToStopTheSuiteAndStoppingLeavesTheRestNotRun()
        {
            // The first test shows a message for three seconds, long enough to press the stop key.
            string first = WriteTask("first", null, Step(Constants.SE_MessageDialog, "step", "260912", "message", "260930", "title", "260948", "3"));
            string second = WriteTask("second", Variable("Msg", ""), VariableStep);
            ConcreteTaskExecutor suite = null;
            Thread player = new Thread(() => Play(WriteSuite("suite", Test(first, false), Test(second, false)), e => suite = e));
            player.Start();

            WaitForWindow<MessageCommand>();
            suite.MyChild.HotkeyFired();
            FrmStopRunSuite ask = WaitForWindow<FrmStopRunSuite>();
            ask.Invoke((Action)((Button)ask.Controls.Find("m_CmdYes", true)[0]).PerformClick);
            Assert.True(player.Join(30000));

            RunSuiteLogFile report = ReadReport(Assert.Single(Directory.GetFiles(Path.Combine(folder, "RunReports", "suite.runsuite"))));
            Assert.Equal("first.tsk", Assert.Single(report.Logs).Path);
            Assert.Equal("1", report.Properties.NotRun);
            Assert.Equal(1, suite.TaskFail);
        }

        [Fact]
        public void AReportIsNamedAfterTheSuiteAndItsStartOnATwentyFourHourClock()
        {
            RunSuiteLogReport report = new RunSuiteLogReport();
            report.CreateRunSuiteLogFileObject();
            report.RunsuiteName = Path.Combine("suites", "nightly.runsuite");
            report.RunsuiteStartTime = new DateTime(2024, 1, 1, 14, 5, 9);
            report.TestFailed = 2;
            report.TestFailedCP = 1;
            report.SaveRunSuiteReport();

            RunSuiteLogFile saved = ReadReport(Path.Combine(folder, "RunReports", "suites", "nightly.runsuite", "nightly_20240101140509.xml"));
            // Checkpoint failures are part of the failed tests, not added to the total again.
            Assert.Equal("2", saved.Properties.Total);
            Assert.Equal("Completed", saved.Properties.Status);
        }

        [Fact]
        public void APlayedScriptAndAWorkflowPlayedFromASuiteWriteTheirEntriesToTheSystemLog()
        {
            string script = PathOf("script.tst");
            File.WriteAllText(script, string.Empty);
            Play(script);
            // With no diagram preview here, the workflow's run fails; played from a suite, its
            // entry names the suite.
            string workflow = PathOf("flow.workflow");
            File.WriteAllText(workflow, "<Task />");
            File.WriteAllText(PathOf("flow.td"), "<Properties />");
            Play(WriteSuite("suite", Test(workflow, false)));

            XElement[] entries = File.ReadAllLines(PathOf("SystemLog.xml")).Select(XElement.Parse).ToArray();
            Assert.Equal(2, entries.Length);
            Assert.Equal(new[] { "0", ((int)RunStatus.Pass).ToString(), "", "Script run, Pass, script.tst" },
                new[] { "SubCategory", "Status", "Suite", "Description" }.Select(a => (string)entries[0].Attribute(a)));
            Assert.Equal(new[] { "1", ((int)RunStatus.Failure).ToString(), "suite.runsuite", "Workflow run, Failure, run suite .runsuite" },
                new[] { "SubCategory", "Status", "Suite", "Description" }.Select(a => (string)entries[1].Attribute(a)));
        }
    }
}
