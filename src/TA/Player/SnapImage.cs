using System;
using System.Drawing;

namespace TA.Player
{
    /// <summary>
    /// Takes pictures of windows from the screen.
    /// </summary>
    public class SnapImage
    {
        /// <summary>
        /// The window's picture during play; null when the window has no area on the screen.
        /// </summary>
        public Image CaptureRunTimeImage(IntPtr windowHandle)
        {
            return CaptureWindow(windowHandle);
        }

        /// <summary>
        /// The window's picture; null when the window has no area on the screen.
        /// </summary>
        public Image CaptureWindow(IntPtr windowHandle)
        {
            Rectangle area = NativeMethods.GetWindowRectangle(windowHandle);
            if (area.Width <= 0 || area.Height <= 0)
            {
                return null;
            }
            Bitmap image = new Bitmap(area.Width, area.Height);
            using (Graphics graphics = Graphics.FromImage(image))
            {
                graphics.CopyFromScreen(area.Location, Point.Empty, area.Size);
            }
            return image;
        }
    }
}
