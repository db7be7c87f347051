using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Packaging;

namespace Automation.Core.CommonFiles.VisualLog
{
    /// <summary>
    /// A visual log: the snapshots of a run's steps, saved together in one package file.
    /// </summary>
    public class VisualLogFile
    {
        public object Properties;
        public List<VisualLog> Logs = new List<VisualLog>();

        /// <summary>
        /// Saves each snapshot as a JPEG part named after its line.
        /// </summary>
        public void Save(string fileName)
        {
            using (Package package = Package.Open(fileName, FileMode.Create))
            {
                foreach (VisualLog log in Logs)
                {
                    Uri partUri = PackUriHelper.CreatePartUri(new Uri("/" + log.LineNumber, UriKind.Relative));
                    PackagePart part = package.CreatePart(partUri, "image/jpeg");
                    using (Stream stream = part.GetStream())
                    {
                        log.VisualImage.Save(stream, ImageFormat.Jpeg);
                    }
                }
            }
        }

        /// <summary>
        /// Lets go of the snapshots.
        /// </summary>
        public void Close()
        {
            foreach (VisualLog log in Logs)
            {
                log.VisualImage.Dispose();
            }
            Logs.Clear();
        }
    }

    /// <summary>
    /// The snapshot of one step in a visual log.
    /// </summary>
    public class VisualLog
    {
        public Bitmap VisualImage;
        public string LineNumber;

        public VisualLog(VisualLogFile logFile)
        {
        }
    }
}
