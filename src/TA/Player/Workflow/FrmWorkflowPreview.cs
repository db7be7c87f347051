using Automation.Core.TaskModel.CommandModel;

namespace TA.Player.Workflow
{
    /// <summary>
    /// The preview of a workflow diagram while it runs. Workflows are not available in this
    /// player, so there is no diagram.
    /// </summary>
    public class FrmWorkflowPreview
    {
        public void RemoveDiagramCommand()
        {
        }

        /// <summary>
        /// The diagram as a command of the workflow task.
        /// </summary>
        public ICommand SetDiagram()
        {
            return null;
        }
    }
}
