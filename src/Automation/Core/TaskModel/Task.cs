using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Automation.Common;
using Automation.Core.CommonFiles.Avatar;
using Automation.Core.TaskModel.CommandModel;
using Automation.Core.TaskModel.VariableModel;
using Automation.Core.TaskModel.WindowModel;

namespace Automation.Core.TaskModel
{
    /// <summary>
    /// A task on disk: the .tsk file (commands, variables, windows) and, beside it, the .td file
    /// with the task's properties. Both are read whole when the task opens; a failure leaves the
    /// task empty and says why in <see cref="LastErrorMessage"/>.
    /// </summary>
    public class Task : ITask
    {
        private string password;

        /// <summary>
        /// Opens the task at <paramref name="filePath"/>. With no password given, a task that has
        /// one opens too (callers ask <see cref="IsPasswordRequired"/>); a password given that is
        /// not the task's leaves the task empty.
        /// </summary>
        public Task(string filePath, string password, TaskTypes taskType, TaskOpenModes openMode)
        {
            FilePath = filePath;
            TaskType = taskType;
            LastErrorMessage = string.Empty;
            Commands = new List<ICommand>();
            Variables = new List<IVariable>();
            Windows = new WindowCollection();
            Properties = new TaskProperties();

            string propertiesPath = Path.ChangeExtension(filePath, EnvironmentVariables.EXT_TASK_RES_FILE);
            if (!File.Exists(filePath))
            {
                LastErrorMessage = "The task file " + filePath + " does not exist.";
                return;
            }
            if (!File.Exists(propertiesPath))
            {
                LastErrorMessage = "The task properties file " + propertiesPath + " does not exist.";
                return;
            }

            TaskFile file;
            try
            {
                file = Read<TaskFile>(filePath);
                Properties = Read<TaskProperties>(propertiesPath);
            }
            catch (Exception ex)
            {
                LastErrorMessage = "The task " + filePath + " could not be read: " + ex.Message;
                return;
            }

            this.password = file.Password;
            if (!string.IsNullOrEmpty(password) && password != file.Password)
            {
                LastErrorMessage = "The password for the task " + Path.GetFileName(filePath) + " is wrong.";
                return;
            }
            foreach (Command command in file.Commands)
            {
                command.ParentTask = this;
                Commands.Add(command);
            }
            Variables.AddRange(file.Variables);
            Windows = file.Windows;
        }

        public Task(string filePath, TaskTypes taskType)
            : this(filePath, string.Empty, taskType, TaskOpenModes.AllForRun)
        {
        }

        public string FilePath { get; private set; }

        public TaskTypes TaskType { get; private set; }

        /// <summary>Empty when the task opened; otherwise what went wrong.</summary>
        public string LastErrorMessage { get; private set; }

        public List<ICommand> Commands { get; private set; }

        public List<IVariable> Variables { get; private set; }

        public WindowCollection Windows { get; private set; }

        public TaskProperties Properties { get; private set; }

        /// <summary>
        /// The task's own avatar store, which SMART steps can name objects from. Task files hold
        /// none, so it is null.
        /// </summary>
        public AvatarFile LocalAvatar { get; private set; }

        /// <summary>
        /// Whether the task has a password; the task's one password protects all of it.
        /// </summary>
        public bool IsPasswordRequired(PasswordOptions option)
        {
            return !string.IsNullOrEmpty(password);
        }

        /// <summary>
        /// Writes the task to <paramref name="filePath"/> and its properties beside it.
        /// </summary>
        public void Save(string filePath)
        {
            TaskFile file = new TaskFile();
            file.Password = password;
            file.Commands = Commands.Cast<Command>().ToList();
            file.Variables = Variables.Cast<Variable>().ToList();
            file.Windows = Windows;
            Write(file, filePath);
            Write(Properties, Path.ChangeExtension(filePath, EnvironmentVariables.EXT_TASK_RES_FILE));
        }

        /// <summary>
        /// Writes the properties back to the task's .td file; the .tsk file is left as it is.
        /// </summary>
        public void SaveProperties()
        {
            Write(Properties, Path.ChangeExtension(FilePath, EnvironmentVariables.EXT_TASK_RES_FILE));
        }

        /// <summary>
        /// Ends the use of the task. The files are read and written whole, so none stays open.
        /// </summary>
        public void Close()
        {
        }

        private static T Read<T>(string path)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        private static void Write(object content, string path)
        {
            using (FileStream stream = File.Create(path))
            {
                new XmlSerializer(content.GetType()).Serialize(stream, content);
            }
        }
    }
}
