/*
 * Collects screenshots for a visual log and packs them into one .vlog file. SaveSnapshot builds an
 * output folder on its first call and caches it, together with the path segments and session GUID,
 * in instance fields. It then writes each image into that folder, named by action number.
 * BuildVisualLog, run after the snapshots, reads every file in the folder into a VisualLogFile
 * saved beside the folder, then deletes the folder. Because the folder is fixed by the first call,
 * one instance serves one recording session.
 */
using System;
using System.Linq;
using System.Text;
using System.IO.Packaging;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using Automation.Core.CommonFiles.VisualLog;
using Automation.Common;
using System.Drawing.Drawing2D;
using Automation.Core.CommonFiles;

namespace Scripting
{
    internal class VisualLogBuilder
    {
        private string _RelativeTestCasePath;
        private readonly StringBuilder _folderPathBuilder;
        private string[] _pathSegments;
        private const string _defaultSnapShotFolderName = "SnapPoints";
        private string _packageName;
        /// <summary>
        /// Set on the first SaveSnapshot call; while it is non-empty, later calls ignore their
        /// path, fileName and session arguments.
        /// </summary>
        public string OutputFolder;
        private string _sessionGuid;
        private Package _contentPackage;
        public Package ContentPackage
        {
            get { return _contentPackage; }
            set { _contentPackage = value; }
        }
        public string PackageName
        {
            get { return _packageName; }
            set { _packageName = value; }
        }
        public VisualLogBuilder()
        {
            _RelativeTestCasePath =  string.Empty;
            _folderPathBuilder = new StringBuilder();
        }

        #region " Public Methods "

        /// <summary>
        /// Returns the empty string on success or the exception message on failure, and passes out
        /// the saved image path through eSnapshotPath. The caller's image is disposed here after
        /// saving.
        /// </summary>
        public string SaveSnapshot(string notificationAccessbilityLogPath, int actionCount, string path, string fileName, string eSessionGUID, System.Drawing.Image screenCapImage, out string eSnapshotPath)
        {
            string returnvalue = string.Empty;
            eSnapshotPath = string.Empty;
            try
            {
                eSnapshotPath = string.Empty;
                // Taken from the path as passed, before the relative conversion below.
                string eRecFolderName = Path.GetFileName(path);
                if (_pathSegments == null)
                {
                    path = Routines.ConvertToRelativePath(path);
                    _pathSegments = System.Text.RegularExpressions.Regex.Split(path, System.Text.RegularExpressions.Regex.Escape(Path.DirectorySeparatorChar.ToString()));
                }
                //Create SnapshotSession Directory
                if (string.IsNullOrEmpty(_RelativeTestCasePath))
                {
                    // The trailing separator plus the one appended below gives a doubled
                    // separator, which path APIs accept.
                    _RelativeTestCasePath = notificationAccessbilityLogPath + Path.DirectorySeparatorChar;
                }
                if (!Directory.Exists(_RelativeTestCasePath))
                {
                    Directory.CreateDirectory(_RelativeTestCasePath);
                }
                if (_folderPathBuilder.Length == 0)
                {
                    _folderPathBuilder.Append(_RelativeTestCasePath + Path.DirectorySeparatorChar);
                    // Every segment but the last is appended: segments A, B and C give A\B\, and
                    // the recording folder name is appended next. A single segment adds nothing.
                    for (int count = 0; count <= _pathSegments.Length - 2; count++)
                    {
                        _folderPathBuilder.Append(_pathSegments[count] + Path.DirectorySeparatorChar);
                    }
                }

                if (string.IsNullOrEmpty(OutputFolder))
                {
                    // The folder becomes root, segment folders, recording folder, fileName and
                    // session GUID, each created in turn; CreateDirectory also makes any missing
                    // parents.
                    OutputFolder = _folderPathBuilder.Append(eRecFolderName).ToString();
                    Directory.CreateDirectory(OutputFolder);
                    OutputFolder = OutputFolder + Path.DirectorySeparatorChar + fileName;
                    Directory.CreateDirectory(OutputFolder);
                    this._sessionGuid = eSessionGUID;
                    OutputFolder = OutputFolder + Path.DirectorySeparatorChar + eSessionGUID;
                    Directory.CreateDirectory(OutputFolder);
                }
                //Save the images for Snapshot if initialization is successful
                System.Drawing.Image eImage = screenCapImage;
                // Files are named by actionCount plus one, so count 0 writes 1.jpg, and a repeated
                // count overwrites the earlier image.
                eImage.Save(OutputFolder + Path.DirectorySeparatorChar + (actionCount + 1) + ".jpg", System.Drawing.Imaging.ImageFormat.Jpeg);
                eSnapshotPath = OutputFolder + Path.DirectorySeparatorChar + (actionCount + 1) + ".jpg";
                eImage.Dispose();

            }
            catch (Exception ex)
            {
                returnvalue = ex.Message;
                Log.Write(Log.Modules.Player, Log.LogTypes.Error, "Scripting\\VisualLogBuilder.cs:128:Error in SaveSnapshot()", ex.Message, ex);
            }
            return returnvalue;
        }
        public void BuildVisualLog()
        {

            // Packing runs only in standalone mode and only after a SaveSnapshot call has recorded
            // a session GUID; otherwise the snapshots stay on disk.
            if (!StandardFile.IsStandaloneMode())
            {
                return;
            }
            if (_sessionGuid == null)
                return;
            {
                try
                {
                    string[] eFilePaths = Directory.GetFiles(OutputFolder);

                    //Write Logs VLog File AC-7090
                    VisualLogFile eVisualLogFile = new VisualLogFile { Properties = null };
                    // The log file sits next to the session folder, so a folder ending in the GUID
                    // gives a file named GUID.vlog, which survives the folder's deletion.
                    var eFullPath = OutputFolder + ".vlog";
                    foreach (string eFilepath in eFilePaths)
                    {
                        using (Image eImage = Image.FromFile(eFilepath))
                        {
                            using (var ms = new MemoryStream())
                            {
                                // Each entry's LineNumber is the image file name, such as 1.jpg.
                                var eLineNumber = Path.GetFileName(eFilepath);
                                eImage.Save(ms, ImageFormat.Jpeg);

                                // Re-encoding into a new Bitmap detaches the image from the file,
                                // which the using block unlocks before the folder is deleted. The
                                // Bitmap reads from a stream of its own, open as long as it lives,
                                // since ms is disposed before the log is saved.
                                var newBMP = new Bitmap(new MemoryStream(ms.ToArray()));
                                var newVLog = new VisualLog(eVisualLogFile) { VisualImage = newBMP, LineNumber = eLineNumber };

                                eVisualLogFile.Logs.Add(newVLog);
                            }
                        }
                    }

                    eVisualLogFile.Save(eFullPath);
                    eVisualLogFile.Close();

                    //Remover Image files
                    DirectoryInfo eSessionDetails = new DirectoryInfo(OutputFolder);
                    // Deletion comes after the save in the same try, so a failed save leaves the
                    // images in place; failures are logged, not rethrown.
                    Directory.Delete(eSessionDetails.FullName, true);

                }
                catch (Exception ex)
                {
                    Log.Write(Log.Modules.Player, Log.LogTypes.Error, "Scripting\\VisualLogBuilder.cs:185:Error in BuildVisualLog()", ex.Message, ex);
                }
            }
        }

        #endregion
    }
}
