using System.Windows.Forms;

namespace TA.PlayerControls
{
    /// <summary>
    /// The player's text box, with a tool tip.
    /// </summary>
    public class AATextBox : TextBox
    {
        private readonly System.Windows.Forms.ToolTip _toolTip = new System.Windows.Forms.ToolTip();

        /// <summary>
        /// Set by the forms for boxes whose designer font is to be kept.
        /// </summary>
        public bool DoNotChangeFont { get; set; }

        /// <summary>
        /// Whether the box offers F2Form on F2; kept for the forms that set it.
        /// </summary>
        public bool EnableF2Support { get; set; }

        /// <summary>
        /// The form offered on F2; the forms set none.
        /// </summary>
        public Form F2Form { get; set; }

        /// <summary>
        /// The text shown when the mouse rests on the box.
        /// </summary>
        public string ToolTip
        {
            get { return _toolTip.GetToolTip(this); }
            set { _toolTip.SetToolTip(this, value); }
        }
    }
}
