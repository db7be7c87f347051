namespace Automation.Common.SystemLog
{
    /// <summary>
    /// The status a system-log entry records; the number is written with it.
    /// </summary>
    public enum RunStatus
    {
        Success = 0,
        Started = 1,
        Running = 2,
        Command_Stopped = 3,
        Run_Suite_Failed = 4,
        Run_Suite_Success = 5,
        Post_Success = 6,
        Failure = 7,
        Pass = 8
    }

    /// <summary>
    /// The status text of a run-suite test's system-log entry.
    /// </summary>
    public enum RunSuiteTestStatus
    {
        Post_Test_Success,
        Run_Suite_Failed,
        Run_Suite_Success
    }

    /// <summary>
    /// The part of the player a system-log entry comes from.
    /// </summary>
    public enum SysLogSubCat
    {
        Play,
        PlayModule
    }
}
