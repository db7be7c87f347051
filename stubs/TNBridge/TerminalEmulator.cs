// Stand-in for Cybele.TNBridge.TerminalEmulator (a TN3270/5250 terminal bridge). The program only
// names the type, as the key of the terminal sessions in its object pool; no session is opened.
namespace Cybele.TNBridge
{
    public class TerminalEmulator
    {
    }
}
