// Stand-in for MouseKeyboardLibrary.KeyboardSimulator (Windows input simulation). There is no
// Windows desktop here, so there is no wallpaper to reapply.
namespace MouseKeyboardLibrary
{
    public static class KeyboardSimulator
    {
        public static void ActiveWallPaper(string osName)
        {
        }
    }
}
