/*
 * Plays generated tasks made of log-to-file steps through Play and checks the files they write and
 * the executor's TaskErrorText. LogStep takes the path, the text, append, timestamp and the
 * encoding index in that order.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using TA.Player.Properties;
using Xunit;

namespace TA.Player.Tests.Steps
{
    /// <summary>
    /// The log-to-file step (group string): file, text, append, timestamp and encoding index are
    /// parameters 9624 to 9694.
    /// </summary>
    [Collection("Engine")]
    public class LogToFileStepTests : TaskFiles
    {
        [Fact]
        public void WritesAppendsAndStampsOneLineEach()
        {
            string log = PathOf("run.log");
            string stamped = PathOf("stamped.log");
            // For run.log the steps give: old, then first, which overwrites old, then the $Msg$
            // variable appended as "second", then "third" appended with a timestamp. For
            // stamped.log, "only" overwrites "old".
            ConcreteTaskExecutor executor = Play(WriteTask("task", Variable("Msg", "second"),
                LogStep(log, "old", false, false, 0), LogStep(log, "first", false, false, 0), LogStep(log, "$Msg$", true, false, 0),
                LogStep(log, "third", true, true, 0), LogStep(stamped, "old", false, false, 0), LogStep(stamped, "only", false, true, 0)));

            Assert.Equal(string.Empty, executor.TaskErrorText);
            string[] lines = File.ReadAllLines(log);
            Assert.Equal(new[] { "first", "second" }, new[] { lines[0], lines[1] });
            // The timestamp's frame is hidden: the stand-in gives its numbers.
            Assert.StartsWith("9806", lines[2]);
            Assert.EndsWith("9812third", lines[2]);
            // Exactly three lines shows that the first overwrite removed "old".
            Assert.Equal(3, lines.Length);
            // The overwrite leaves stamped.log with the single stamped line.
            Assert.Matches("^9820.+9826only$", File.ReadAllLines(stamped)[0]);
        }

        [Fact]
        public void EachEncodingIndexWritesItsEncodingAndAppendingInAnotherIsRefused()
        {
            // The fifth step appends to 1.log in its own index and is allowed. The last step
            // appends to the UTF-16 2.log with index 3 and is refused, which stops the task after
            // every file has been written.
            ConcreteTaskExecutor executor = Play(WriteTask("task", string.Empty,
                LogStep(PathOf("0.log"), "é", false, false, 0), LogStep(PathOf("1.log"), "é", false, false, 1),
                LogStep(PathOf("2.log"), "é", false, false, 2), LogStep(PathOf("3.log"), "é", false, false, 3),
                LogStep(PathOf("1.log"), "é", true, false, 1), LogStep(PathOf("2.log"), "é", true, false, 3)));

            // Index 0 is the system's default encoding (on Mono, UTF-8 with its mark).
            Assert.Equal(Encoding.Default.GetPreamble().Concat(Encoding.Default.GetBytes("é" + Environment.NewLine)), File.ReadAllBytes(PathOf("0.log")));
            // Two lines with a single preamble show that appending did not write a second mark.
            Assert.Equal(Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes("é" + Environment.NewLine + "é" + Environment.NewLine)), File.ReadAllBytes(PathOf("1.log")));
            // Only the first two bytes are compared, because they hold the byte-order mark of each
            // UTF-16 file.
            Assert.Equal(Encoding.Unicode.GetPreamble(), Head(PathOf("2.log")));
            Assert.Equal(Encoding.BigEndianUnicode.GetPreamble(), Head(PathOf("3.log")));
            Assert.Equal("é" + Environment.NewLine, File.ReadAllText(PathOf("3.log"), Encoding.BigEndianUnicode));
            // The task's error text is the same message that IsValidEncoding gives for appending
            // to 2.log in index 3.
            Assert.Equal(CommonMethods.IsValidEncoding(PathOf("2.log"), 3), executor.TaskErrorText);
            Assert.NotEqual(string.Empty, executor.TaskErrorText);
        }

        /// <summary>
        /// Returns the file's first two bytes. Array.Copy throws when the file is shorter than
        /// that.
        /// </summary>
        private static byte[] Head(string path)
        {
            byte[] head = new byte[2];
            Array.Copy(File.ReadAllBytes(path), head, 2);
            return head;
        }

        [Fact]
        public void ABlankPathAndAnUnwritablePathStopTheTaskWithTheirMessages()
        {
            ConcreteTaskExecutor blank = Play(WriteTask("blank", string.Empty, LogStep(string.Empty, "x", false, false, 0)));
            ConcreteTaskExecutor unwritable = Play(WriteTask("unwritable", string.Empty,
                LogStep(PathOf(Path.Combine("no such folder", "run.log")), "x", false, false, 0)));

            // A blank path gives the blank-path message, formatted with the empty path.
            Assert.Equal(string.Format(GlobalResources.LogToFileBlankPath, string.Empty), blank.TaskErrorText);
            // The exception's type name is compared with hidden names, so every failure gets
            // the general message.
            Assert.Equal(GlobalResources.LogToFileUnableWrite, unwritable.TaskErrorText);
            // Program.ExitCode is static and set to 1 by the failed plays.
            Assert.Equal(1, Program.ExitCode);
        }
    }
}
