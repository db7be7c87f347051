// Stand-in for TCaptureXLib's TextCaptureX COM class (TextCaptureX text capture, Windows only).
// There are no Windows windows here, so it captures no text.
namespace TCaptureXLib
{
    public interface TextCaptureX
    {
        string CaptureActiveWindow();
        string GetTextFromRect(int hWnd, int x, int y, int width, int height);
    }

    public class TextCaptureXClass : TextCaptureX
    {
        public string CaptureActiveWindow()
        {
            return string.Empty;
        }

        public string GetTextFromRect(int hWnd, int x, int y, int width, int height)
        {
            return string.Empty;
        }
    }
}
