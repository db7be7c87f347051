using System;
using System.IO;

namespace Automation.Common.ROI
{
    /// <summary>
    /// What a run's ROI entry is for.
    /// </summary>
    public enum TaskStatusEnum
    {
        ExecutionCompleted,
        BusinessProcess
    }

    /// <summary>
    /// A task's ROI entry: the time the run saved, in milliseconds.
    /// </summary>
    public class TaskROIProperty
    {
        public string taskName;
        public TaskStatusEnum taskStatus;
        public double taskRoi;
        public string renameTaskName;
    }

    /// <summary>
    /// Writes ROI entries to ROILog.txt in the application folder, one tab-separated line each.
    /// </summary>
    public class ROILogClass
    {
        private TaskROIProperty property;

        public ROILogClass(TaskROIProperty property)
        {
            this.property = property;
        }

        public void WriteToRoiLogFile()
        {
            File.AppendAllText(Path.Combine(Routines.GetApplicationPath(), "ROILog.txt"),
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + property.taskName + "\t" + property.taskStatus + "\t" + property.taskRoi + Environment.NewLine);
        }
    }
}
