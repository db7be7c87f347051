using System.Windows.Forms;
using TA.PlayerControls;
using Xunit;

namespace TA.Player.Tests.Screens
{
    public class ScreenTests
    {
        [Fact]
        public void StopRunSuiteAnswersYesToStopAndAbortToDontStop()
        {
            using (FrmStopRunSuite form = new FrmStopRunSuite())
            {
                Button stop = (Button)form.Controls.Find("m_CmdYes", true)[0];
                Assert.Equal(DialogResult.Yes, ScreenRunner.Show(form, stop.PerformClick));
            }
            using (FrmStopRunSuite form = new FrmStopRunSuite())
            {
                Button dontStop = (Button)form.Controls.Find("m_CmdNotNow", true)[0];
                Assert.Equal(DialogResult.Abort, ScreenRunner.Show(form, dontStop.PerformClick));
            }
        }
    }
}
