using System.Windows.Forms;

namespace TA.Player
{
    /// <summary>
    /// Keystrokes. This player types no keystrokes, so the step reports that it is not
    /// available; ReleaseKeys lets go of modifier keys left pressed.
    /// </summary>
    public class KeysStrokeEvent : NotAvailableCommand
    {
        /// <summary>
        /// Sends key-up for Shift, Control and Alt.
        /// </summary>
        public void ReleaseKeys()
        {
            foreach (Keys key in new Keys[] { Keys.ShiftKey, Keys.ControlKey, Keys.Menu })
            {
                NativeMethods.keybd_event((byte)key, 0, (uint)NativeMethods.KeyeventKeys.KEYEVENTF_KEYUP, 0);
            }
        }
    }
}
