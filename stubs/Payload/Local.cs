// Stand-in for the hidden resource lookup OcrPlayCommand calls (shared/DESIGN.md, Hidden
// strings). Nothing is decoded here: the key is returned as it is.
namespace OcrCommands
{
    public static class Local
    {
        public static string getLocalRes(string key)
        {
            return key;
        }
    }
}
