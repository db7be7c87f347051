using TA.Player.Properties;

namespace TA.Player.Workflow
{
    /// <summary>
    /// Runs a workflow diagram for an executor. Workflows are not available in this player: the
    /// run ends at once with that message.
    /// </summary>
    public class WorkflowRunner
    {
        public ConcreteTaskExecutor dj;
        public volatile bool wfRunCommandDone;
        public string retValue;
        public string error;
        public string ShowUI;

        public void ScanWFRun()
        {
            error = string.Format(GlobalResources.CmdNotAvailableInCurrProduct, System.IO.Path.GetFileName(dj.TaskFilePath), dj.CurrentCertType);
            dj.TaskErrorText = error;
            wfRunCommandDone = true;
        }
    }
}
