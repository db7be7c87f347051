/*
 * Plays tasks whose properties set a repeat type, count or time, an interval and repeat on error.
 * Each run writes one line to run.log, so the line count gives the number of runs. The tests also
 * check the status text, the properties and MRU entry written back, and the exit code.
 */
using System.Diagnostics;
using System.IO;
using Automation.Common;
using Automation.Common.Configuration;
using Automation.Core.TaskModel;
using TA.Player.Properties;
using Xunit;

namespace TA.Player.Tests.Rules
{
    /// <summary>
    /// The repeat modes a task's properties ask for, the time between repeats, repeat on error,
    /// the status text of the runs and the exit code.
    /// </summary>
    [Collection("Engine")]
    public class RepeatTests : RuleTasks
    {
        private string Log
        {
            get { return PathOf("run.log"); }
        }

        [Fact]
        public void ACountedRepeatPlaysTheTimesAskedWithTheTimeBetweenRepeatsAndRecordsTheRun()
        {
            // RepeatType 1 is counted: 3 runs with an interval between them. Three runs leave two
            // gaps, which is what the 2000 ms lower bound below allows for.
            string task = WriteTaskWithProperties("counted", string.Empty, "<RepeatType>1</RepeatType><RepeatTimes>3</RepeatTimes><RepeatInterval>0:1</RepeatInterval>", LogStep(Log, "run"));
            Stopwatch watch = Stopwatch.StartNew();
            ConcreteTaskExecutor executor = Play(task);

            Assert.Equal(3, Lines(Log));
            Assert.InRange(watch.ElapsedMilliseconds, 2000, 30000);
            // The status text joins the succeeded count, the succeeded text, the failed count and
            // the failed text; here that is 3 succeeded and 0 failed.
            Assert.Equal("3" + Strings.GetTASucceeded() + "0" + Strings.GetTAFailed(), executor.TaskStatus.ToString());
            TaskProperties properties = PropertiesOf(task);
            Assert.Equal(executor.TaskStatus.ToString(), properties.Status);
            // After the run, the task's properties hold the same status, its last run time
            // formatted with '/' and ':', and a run duration of at least the two intervals.
            Assert.Equal(CommonMethods.FormateDateTime(executor.LastRunTime, '/', ':'), properties.LastRunTime);
            Assert.True(System.TimeSpan.Parse(properties.RunDuration) >= System.TimeSpan.FromSeconds(2));
            // The played task becomes entry "1" of the recently used list.
            Assert.Equal("counted.tsk", ProductConfiguration.GetValue(ProductComponents.MTE, GlobalResources.MRUSectionName, "1", null));
            Assert.Equal(0, Program.ExitCode);
        }
    
        [Fact]
        public void ARepeatUntilATimePlaysAgainUntilTheTimeIsUp()
        {
            // RepeatType 3 repeats until a time is up; here RepeatTimes holds the time "0:0:3",
            // hence the 3000 ms lower bound.
            string task = WriteTaskWithProperties("timed", string.Empty, "<RepeatType>3</RepeatType><RepeatTimes>0:0:3</RepeatTimes>", LogStep(Log, "run"));
            Stopwatch watch = Stopwatch.StartNew();
            ConcreteTaskExecutor executor = Play(task);

            Assert.InRange(watch.ElapsedMilliseconds, 3000, 30000);
            // Every run succeeds, so the log lines, the completed count and the status all agree.
            Assert.True(executor.TaskComplete > 1);
            Assert.Equal(executor.TaskComplete, Lines(Log));
            Assert.Equal(executor.TaskComplete + Strings.GetTASucceeded() + "0" + Strings.GetTAFailed(), PropertiesOf(task).Status);
        }

        [Fact]
        public void ARepeatForeverPlaysUntilTheStopRequest()
        {
            // RepeatType 2 repeats with no end. After at least three runs, the abort request stops
            // the task.
            WrapObject task = Wrap(WriteTaskWithProperties("forever", string.Empty, "<RepeatType>2</RepeatType>", LogStep(Log, "run")));
            task.TaskThread.Start();
            Assert.True(WaitFor(() => Lines(Log) > 2));

            task.TaskObject.FireRequestEvent(CommonMethods.TaskAction.Aborting.ToString());

            Assert.True(task.TaskThread.Join(20000));
            Assert.Equal(CommonMethods.TaskStatus.Completed.ToString(), task.TaskObject.MyStatus);
            // Every run, whether completed or failed, wrote exactly one line.
            Assert.Equal(task.TaskObject.TaskComplete + task.TaskObject.TaskFail, Lines(Log));
        }

        [Fact]
        public void AFailedRunEndsTheRepeatsUnlessTheTaskRepeatsOnError()
        {
            // A file system step with no parameters fails each time it plays.
            string step = Step(Constants.SE_FileSystem, "step");
            ConcreteTaskExecutor onError = Play(WriteTaskWithProperties("onerror", string.Empty, "<RepeatType>1</RepeatType><RepeatTimes>3</RepeatTimes><IsRepeatOnError>true</IsRepeatOnError>", step));
            // With repeat on error, all three runs play and all three fail.
            Assert.Equal("0" + Strings.GetTASucceeded() + "3" + Strings.GetTAFailed(), onError.TaskStatus.ToString());

            ConcreteTaskExecutor stopping = Play(WriteTaskWithProperties("stopping", string.Empty, "<RepeatType>1</RepeatType><RepeatTimes>3</RepeatTimes>", step));
            // Without repeat on error, the first failure ends the repeats, so only one run is
            // counted and the exit code is 1.
            Assert.Equal("0" + Strings.GetTASucceeded() + "1" + Strings.GetTAFailed(), stopping.TaskStatus.ToString());
            Assert.Equal(1, Program.ExitCode);
        }
    }
}
