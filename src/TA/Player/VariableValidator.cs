using Automation.Core.TaskModel;

namespace TA.Player
{
    /// <summary>
    /// Checks the variable references of a task's steps.
    /// </summary>
    public class VariableValidator
    {
        public VariableValidator(Task task)
        {
        }

        /// <summary>
        /// True when the text is one variable reference, such as $name$.
        /// </summary>
        public bool ValidateVariable(string text)
        {
            return text.Length > 2 && text.StartsWith(Constants.StartVariableChar) && text.EndsWith(Constants.StartVariableChar);
        }
    }
}
