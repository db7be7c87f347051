// Stand-in for MouseKeyboardLibrary.MouseSimulator (Windows input simulation). There is no
// Windows desktop here, so the mouse actions go nowhere.
namespace MouseKeyboardLibrary
{
    public static class MouseSimulator
    {
        public static void MouseWheel(int delta)
        {
        }

        public static void MouseMove(int x, int y)
        {
        }
    }
}
