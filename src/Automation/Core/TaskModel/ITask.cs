using Automation.Core.CommonFiles.Avatar;
using Automation.Core.TaskModel.WindowModel;

namespace Automation.Core.TaskModel
{
    /// <summary>
    /// A task as its commands see it.
    /// </summary>
    public interface ITask
    {
        TaskProperties Properties { get; }

        WindowCollection Windows { get; }

        AvatarFile LocalAvatar { get; }
    }
}
