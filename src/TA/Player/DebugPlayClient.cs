namespace TA.Player
{
    /// <summary>
    /// The editor's debugger connection for a debug play. Nothing connects on this machine.
    /// </summary>
    public class DebugPlayClient
    {
        public bool IsConnected;

        /// <summary>
        /// The line the debugger shows; -1 when play has ended.
        /// </summary>
        public int CurrentLine = -1;
    }
}
