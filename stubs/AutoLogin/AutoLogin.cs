// Stand-in for the Windows session unlock and lock of the player's autologin (AutoLogin,
// CheckMachineStatus). This machine has no Windows session to unlock: no autologin is pending.
namespace Automation.PlayerCommon
{
    public class CheckMachineStatus
    {
        /// <summary>
        /// True when the session is locked and the task waits for autologin; never here.
        /// </summary>
        public bool CheckAutoLogin()
        {
            return false;
        }
    }

    public class AutoLogin
    {
        /// <summary>
        /// Unlocks the session to play the task; false, as there is no session to unlock.
        /// </summary>
        public bool DoUnlockMachine(string task, short logOffOrLock)
        {
            return false;
        }

        /// <summary>
        /// Locks the session or logs off after play; nothing to do here.
        /// </summary>
        public static void DoLockorLogOffMachine(short logOffOrLock)
        {
        }
    }
}
