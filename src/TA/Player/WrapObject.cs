/*
 * Wraps one task executor with the thread that runs it, a progress control, a priority and the
 * current action, so tasks can be built from input text and then ordered. GetWraperObject parses
 * the input into a fresh executor and marks it Failed with an error text when parsing or the
 * priority lookup reports a problem. It then hands the executor to the one-argument constructor,
 * which prepares an unstarted thread on ExecuteTask. CompareTo orders wrappers by ThreadPriority,
 * and FindTaskStatus reduces the executor's status text to one status name.
 */
using System;
using System.Threading;
using Automation.Common;

namespace TA.Player {
    /// <summary>
    /// This class is a Wrapper class to hold player thread and all related information
    /// </summary>
    public class WrapObject : WrapManager, IComparable<WrapObject> {
        private Thread threadObject;
        private ConcreteTaskExecutor concreteTaskObject;
        private ConcreteTaskExecutor temptask2;
        public UserControlTaskProgress ProgressControl;
        public string TaskAction;
        private int iThreadPriority;

        /// <summary>
        /// Only this constructor creates a ProgressControl; the other two leave it null.
        /// </summary>
        public WrapObject(ConcreteTaskExecutor TaskObj) {
            this.concreteTaskObject = TaskObj;
            ProgressControl = new UserControlTaskProgress();
            this.threadObject = new Thread(this.concreteTaskObject.ExecuteTask);
        }

        public WrapObject(ConcreteTaskExecutor TaskObj, Thread Task_Thread) {
            this.concreteTaskObject = TaskObj;
            this.threadObject = Task_Thread;
        }

        public WrapObject() {
            this.concreteTaskObject = new ConcreteTaskExecutor();
            this.threadObject = new Thread(this.concreteTaskObject.ExecuteTask);
        }

        public int ThreadPriority {
            get { return iThreadPriority; }
            set { iThreadPriority = value; }
        }

        public Thread TaskThread {
            get { return this.threadObject; }
            set { this.threadObject = value; }
        }

        public ConcreteTaskExecutor TaskObject {
            get { return concreteTaskObject; }
            set { concreteTaskObject = value; }
        }

        /// <summary>
        /// Returns a new wrapper rather than this one, or null if any step throws. A task with
        /// parse errors or a failing priority check is still returned, with Failed in TaskStatus
        /// and TaskErrorText set, so callers must check the status.
        /// </summary>
        public WrapObject GetWraperObject(string inputData) {
            try {
                string isTaskProcess = string.Empty;
				this.temptask2 = new ConcreteTaskExecutor();

                InisilizeObjects();
                CommandLineProperty commandLineProperty = SwitchFound(inputData);
				this.temptask2.SetCommandLinePropertyToTask(commandLineProperty);
				if (!string.IsNullOrEmpty(commandLineProperty.ErrorText)) {
					this.temptask2.TaskErrorText = commandLineProperty.ErrorText;
					this.temptask2.TaskStatus.Append(CommonMethods.TaskStatus.Failed.ToString());
					return new WrapObject(this.temptask2);
				}

				// Tasks whose source is act skip the priority lookup, so isTaskProcess stays empty
				// and they cannot fail at this step.
				if (!this.temptask2.TaskSource.Equals(CommonMethods.PlayerSource.act.ToString()))
					isTaskProcess = this.temptask2.FindTaskPriority();

				this.temptask2.SetTaskSoruce();
                // A non-empty result from FindTaskPriority means the task cannot run; a missing
                // task file replaces the returned text as the error.
                if (!isTaskProcess.Equals(string.Empty)) {
                    if (!System.IO.File.Exists(this.temptask2.TaskFilePath))
						this.temptask2.TaskErrorText = "The File not Found at the specified path :" + this.temptask2.TaskFilePath + " . Hence the task has been aborted.";
                    else 
                        this.temptask2.TaskErrorText = isTaskProcess;

					this.temptask2.TaskStatus.Append(CommonMethods.TaskStatus.Failed.ToString());
                }
				return new WrapObject(this.temptask2);
            }
            catch(Exception ex){
                Log.Write(Log.Modules.Player, Log.LogTypes.Error, "Error While Creating Wrapper Object. --> ", string.Empty, ex);
                return null;
            }
        }

        #region IComparable<WrapObject> Members

        /// <summary>
        /// Never returns 0. Example: this has priority 2 and the other has priority 5 with an
        /// action other than Suspending, giving -1, so this sorts first; if the other is Suspending
        /// or its priority is not higher, the result is 1.
        /// </summary>
        int IComparable<WrapObject>.CompareTo(WrapObject otherObj) {
            if ((otherObj.ThreadPriority > this.ThreadPriority) && otherObj.TaskAction != CommonMethods.TaskAction.Suspending.ToString()) {
                return -1;
            } else {
                return 1;
            }
        }

        #endregion

        /// <summary>
        /// Passed only for status text equal to Passed; text containing Exception maps to
        /// Exception, other non-empty text to Failed, and empty status gives an empty string.
        /// </summary>
        public string FindTaskStatus() {
            string returnVal = string.Empty;
            if (!string.IsNullOrEmpty(this.concreteTaskObject.TaskStatus.ToString())) {
                if (this.concreteTaskObject.TaskStatus.ToString().Equals("Passed"))
                    returnVal = CommonMethods.TaskStatus.Passed.ToString();
                else if (this.concreteTaskObject.TaskStatus.ToString().IndexOf("Exception") >= 0)
                    returnVal = CommonMethods.TaskStatus.Exception.ToString();
                else
                    returnVal = CommonMethods.TaskStatus.Failed.ToString();
            }

            return returnVal;
        }

        /// <summary>
        /// Drops this wrapper's references and forces a collection; the thread is neither stopped
        /// nor joined here.
        /// </summary>
        public void Dispose() {
            this.threadObject = null;
            this.concreteTaskObject = null;
            this.temptask2 = null;

            this.TaskAction = null;
            this.ProgressControl = null;
            GC.Collect();
        }
    }
}
