using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Automation.Core.Shared.Enums;
using Automation.ObjectModel;

namespace Automation.Common
{
    /// <summary>
    /// Product facts and helpers shared by the player's parts: paths, product name, version and
    /// type, the player type and the names of a few enumerations.
    /// </summary>
    public class Routines
    {
        #region Enumerations
        /// <summary>
        /// The kinds of player the program can run as.
        /// </summary>
        public enum PlayerTypes
        {
            TAPlayer,
            None,
            MISM,
            MTE,
            MTM,
            Desktop,
            Interactive,
            Local,
            NormalExecution,
            NormalPlayer,
            SDI,
            TaskAgent,
            UL
        }

        /// <summary>
        /// The browsers a task can be played in; the numbers are those of a task's repeat browsers.
        /// </summary>
        public enum BrowserType
        {
            None = 0,
            [StringValue("Internet Explorer")]
            Internet_Explorer = 1,
            [StringValue("Mozilla Firefox")]
            Mozilla_Firefox = 2,
            [StringValue("Mozilla Firefox")]
            Firefox = Mozilla_Firefox,
            [StringValue("Google Chrome")]
            Chrome = 3,
            Native = 4
        }

        /// <summary>
        /// Names of the objects the executor keeps in its object pool.
        /// </summary>
        public enum ObjectName
        {
            WorkItemObject,
            PlayerObject
        }
        #endregion

        #region Product
        /// <summary>
        /// The kind of player this program is.
        /// </summary>
        public static PlayerTypes PlayerType = PlayerTypes.TAPlayer;

        /// <summary>
        /// The licence type; none is known without a licence.
        /// </summary>
        public static LicenseTypes LicenseType = LicenseTypes.None;

        /// <summary>
        /// The number of tasks the licence lets play at the same time; none without a licence.
        /// </summary>
        public static int MTPCount = 0;

        /// <summary>
        /// The application path set by the caller, used instead of the program's folder.
        /// </summary>
        public static string CustomApplicationPath;

        public static string ProductVersion
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(3); }
        }

        public static string BuildNo
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.Revision.ToString(CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// The image file extension of saved snapshots.
        /// </summary>
        public static string ImageFileExtension = ".jpg";

        /// <summary>
        /// Label text of the collapsed tips; it starts with "&lt;&lt;".
        /// </summary>
        public static string TryThese_ShowLabel = "<< Try These!";

        /// <summary>
        /// Label text of the expanded tips.
        /// </summary>
        public static string TryThese_RemoveLabel = "Try These! >>";

        /// <summary>
        /// The product's name, with its version when asked for.
        /// </summary>
        public static string GetProductName(bool withVersion)
        {
            return withVersion ? "TA Player " + ProductVersion : "TA Player";
        }

        public static string GetProductType()
        {
            return PlayerType.ToString();
        }

        /// <summary>
        /// The certificate the product runs under; without a licence it is the free one.
        /// </summary>
        public static CertificateTypes GetCertificateType()
        {
            return CertificateTypes.Free;
        }
        #endregion

        #region Paths
        /// <summary>
        /// The application path: the custom one when set, otherwise the program's folder, without
        /// a trailing separator.
        /// </summary>
        public static string GetApplicationPath()
        {
            string path = string.IsNullOrEmpty(CustomApplicationPath) ? AppDomain.CurrentDomain.BaseDirectory : CustomApplicationPath;
            return path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        /// <summary>
        /// A path under the application path made relative to it; any other path is returned as
        /// it is.
        /// </summary>
        public static string ConvertToRelativePath(string path)
        {
            string applicationPath = GetApplicationPath();
            if (!string.IsNullOrEmpty(path) && path.StartsWith(applicationPath, StringComparison.OrdinalIgnoreCase))
            {
                return path.Substring(applicationPath.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            }
            return path;
        }

        /// <summary>
        /// The avatar file shared by all tasks, in the application path.
        /// </summary>
        public static string GetGlobalAvatarFilePath()
        {
            return Path.Combine(GetApplicationPath(), "GlobalAvatar.avt");
        }

        /// <summary>
        /// Whether another process holds the global avatar file open.
        /// </summary>
        public static bool IsGlobalAvatarFileOpened()
        {
            string path = GetGlobalAvatarFilePath();
            if (!File.Exists(path))
            {
                return false;
            }
            try
            {
                using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    return false;
                }
            }
            catch (IOException)
            {
                return true;
            }
        }
        #endregion

        #region Display
        /// <summary>
        /// The icon of the program's windows.
        /// </summary>
        public static Icon GetWindowIcon()
        {
            return SystemIcons.Application;
        }

        /// <summary>
        /// The date format of the user's date variables: the short date of the current culture.
        /// </summary>
        public static string GetCustomDateFormat()
        {
            return CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
        }

        /// <summary>
        /// The name under which a command's action is reported: its group and its name.
        /// </summary>
        public static string GetActionName(string group, string name)
        {
            return string.IsNullOrEmpty(name) ? group : group + ": " + name;
        }

        /// <summary>
        /// Opens a topic of the help file beside the program; no help file ships, so nothing opens
        /// without one.
        /// </summary>
        public static void ShowHelp(int helpIndex, bool isTopic)
        {
            string helpFile = Path.Combine(GetApplicationPath(), "Help.chm");
            if (File.Exists(helpFile))
            {
                Help.ShowHelp(null, helpFile, isTopic ? HelpNavigator.TopicId : HelpNavigator.TableOfContents, helpIndex.ToString(CultureInfo.InvariantCulture));
            }
        }
        #endregion
    }
}
