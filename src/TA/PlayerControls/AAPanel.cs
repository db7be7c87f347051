/*
 * Paints a framed inner area on a panel. OnPaint computes a rectangle inset by XPosition and
 * YPosition, then builds either a plain or a rounded-corner path over it. It fills that path with
 * InnerPanelColor and outlines it with OuterBorderColor, leaving the panel's own background as the
 * margin.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace TA.PlayerControls
{
    /// <summary>
    /// The player's framed panel: the panel's BackColor shows as a margin, inside which an inner
    /// area of InnerPanelColor is drawn, XPosition and YPosition pixels in from the edges, with an
    /// OuterBorderColor border, its corners rounded when IsRoundedPanel is set.
    /// </summary>
    public class AAPanel : Panel
    {
        /// <summary>
        /// Diameter of each corner arc, giving corners a radius of 5 pixels.
        /// </summary>
        private const int CornerDiameter = 10;

        public AAPanel()
        {
            // ResizeRedraw repaints the whole panel on resize so the inset rectangle follows the
            // new size.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public Color InnerPanelColor { get; set; }

        public Color OuterBorderColor { get; set; }

        public bool IsRoundedPanel { get; set; }

        public int XPosition { get; set; }

        public int YPosition { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The -1 keeps the border's right and bottom edge inside the client area. With Width
            // 200 and XPosition 5 the rectangle spans 5 to 194, leaving 5 pixels on each side.
            Rectangle inner = new Rectangle(XPosition, YPosition, Width - 2 * XPosition - 1, Height - 2 * YPosition - 1);
            // Margins as large as the panel leave no inner area, and nothing is drawn.
            if (inner.Width <= 0 || inner.Height <= 0)
            {
                return;
            }
            using (GraphicsPath path = new GraphicsPath())
            {
                if (IsRoundedPanel)
                {
                    // Arcs go clockwise from the top-left corner; CloseFigure joins the last arc
                    // back to the first.
                    path.AddArc(inner.Left, inner.Top, CornerDiameter, CornerDiameter, 180, 90);
                    path.AddArc(inner.Right - CornerDiameter, inner.Top, CornerDiameter, CornerDiameter, 270, 90);
                    path.AddArc(inner.Right - CornerDiameter, inner.Bottom - CornerDiameter, CornerDiameter, CornerDiameter, 0, 90);
                    path.AddArc(inner.Left, inner.Bottom - CornerDiameter, CornerDiameter, CornerDiameter, 90, 90);
                    path.CloseFigure();
                }
                else
                {
                    path.AddRectangle(inner);
                }
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                using (Brush fill = new SolidBrush(InnerPanelColor))
                using (Pen border = new Pen(OuterBorderColor))
                {
                    e.Graphics.FillPath(fill, path);
                    e.Graphics.DrawPath(border, path);
                }
            }
        }
    }
}
