// Stand-in for the avatar file, the store of recorded windows and UI objects that SMART steps
// can name instead of a window (Automation.Core.CommonFiles.Avatar.AvatarFile). The store's
// format is not known here: the file is not read, and the stand-in avatar bridge finds nothing
// in it.
namespace Automation.Core.CommonFiles.Avatar
{
    public class AvatarFile
    {
        public AvatarFile(string path)
        {
        }

        public void Close()
        {
        }
    }
}
