using System.Windows.Forms;

namespace TA.PlayerControls
{
    /// <summary>
    /// The player's label.
    /// </summary>
    public class AALabel : Label
    {
        /// <summary>
        /// Set by the forms for labels whose designer font is to be kept.
        /// </summary>
        public bool DoNotChangeFont { get; set; }
    }
}
