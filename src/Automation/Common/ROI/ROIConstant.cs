namespace Automation.Common.ROI
{
    /// <summary>
    /// Time-saved estimates for the ROI log. No estimates ship with the program, so each counts
    /// the same one unit that a step without its own estimate gets.
    /// </summary>
    public static class ROIConstant
    {
        public const double ErrorHandingStartTime = 1;
        public const double ImageRecognitionStartTime = 1;
        public const double SnmpCommandStartTime = 1;
        public const double TextCaptureStartTime = 1;
        public const double WebPlayerProcessStartTime = 1;
        public const double TimeSavedPerCompletion = 1;
    }
}
