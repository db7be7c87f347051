namespace Automation.Common
{
    /// <summary>
    /// Trial-version names and where snapshots are saved.
    /// </summary>
    public static class ApplicationConstants
    {
        /// <summary>Step name, compared lower-cased.</summary>
        public const string TrialMsgInactivity = "trialmsginactivity";
        public const string TrialMessageString = "This is a trial version.";
        /// <summary>Folder under the application path.</summary>
        public const string SnapPointFolder = "SnapPoints";
        /// <summary>Extension without its dot; snapshots are saved as JPEG.</summary>
        public const string SnapPointImageExtension = "jpg";
    }
}
