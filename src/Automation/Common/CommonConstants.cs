/*
 * Keeps in one place the keys the players use to recognise commands, command groups and step
 * parameters, so every caller matches against the same text rather than its own literal.
 */
namespace Automation.Common
{
    /// <summary>
    /// Command, group and parameter names shared by the players. Each is its own name in lower
    /// case, because the callers compare them with lower-cased text.
    /// </summary>
    public static class CommonConstants
    {
        /// <summary>
        /// Values here are matched as exact text, so changing one changes which commands or
        /// parameters the callers recognise.
        /// </summary>
        public const string ACTIVATEAPPLICATION = "activateapplication";
        public const string ARRAYADDITION = "arrayaddition";
        public const string ARRAYDECLARATION = "arraydeclaration";
        public const string ARRAYEND = "arrayend";
        public const string ARRAYINSERT = "arrayinsert";
        public const string ARRAYREMOVE = "arrayremove";
        public const string ARRAYSHUFFLE = "arrayshuffle";
        public const string CALLEXCECUTABLE = "callexcecutable";
        /// <summary>
        /// The else, else-if, end-if, if and then keys are separate, one for each part of a
        /// conditional block.
        /// </summary>
        public const string ELSECOMMAND = "elsecommand";
        public const string ELSEIFCOMMAND = "elseifcommand";
        public const string ENDIFCOMMAND = "endifcommand";
        public const string FOREACH = "foreach";
        public const string IFCOMMAND = "ifcommand";
        public const string LEARNING = "learning";
        public const string MAXIMIZEWINDOW = "maximizewindow";
        public const string MINIMIZEWINDOW = "minimizewindow";
        /// <summary>
        /// Repeat blocks have a start key and an end key, and arrays have a declaration key and an
        /// end key.
        /// </summary>
        public const string REPEATEND = "repeatend";
        public const string REPEATSTART = "repeatstart";
        public const string RESIZEWINDOW = "resizewindow";
        public const string RESTOREWINDOW = "restorewindow";
        public const string THENCOMMAND = "thencommand";
        /// <summary>
        /// From here on the values name a step's parameters rather than commands.
        /// </summary>
        public const string VARIABLE_NAME = "variable_name";
        public const string WHILE = "while";
        public const string WINDOW_HEIGHT = "window_height";
        public const string WINDOW_IDENTIFIER = "window_identifier";
        public const string WINDOW_WIDTH = "window_width";
        public const string X_COORDINATE = "x_coordinate";
        public const string Y_COORDINATE = "y_coordinate";
    }
}
