namespace TA.Player
{
    /// <summary>
    /// The editor's debugger connection for a debug play. Nothing connects on this machine.
    /// </summary>
    public class DebugPlayClient
    {
        public bool IsConnected;
    }
}
