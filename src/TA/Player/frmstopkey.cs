using System.Windows.Forms;

namespace TA.Player
{
    /// <summary>
    /// Holds the stop and pause hotkeys of a playing task. The desktop this player runs on has
    /// no global hotkeys, so none are registered and the task is stopped or paused through the
    /// task manager's buttons.
    /// </summary>
    public class frmstopkey : Form
    {
        public void RegisterStopAndPauseTaskHotKey(ConcreteTaskExecutor executor)
        {
        }

        public void UnRegisterStopAndPauseTaskHotKey()
        {
        }
    }
}
