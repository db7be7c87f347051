using System.Windows.Forms;

namespace TA.PlayerControls
{
    /// <summary>
    /// A horizontal separator line: an etched strip as high as the control.
    /// </summary>
    public class AALineControl : Label
    {
        public AALineControl()
        {
            BorderStyle = BorderStyle.Fixed3D;
        }
    }
}
