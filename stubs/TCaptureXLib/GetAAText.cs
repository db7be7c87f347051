// Stand-in for TCaptureXLib's GetAAText COM class (accessibility text of a window, Windows only).
// There are no Windows windows here, so it reads no text.
namespace TCaptureXLib
{
    public interface GetAAText
    {
        string GetFullTextAA(int hWnd);
    }

    public class GetAATextClass : GetAAText
    {
        public string GetFullTextAA(int hWnd)
        {
            return string.Empty;
        }
    }
}
