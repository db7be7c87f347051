// Stand-in for the bridge that reads recorded windows and UI objects out of an avatar file
// (AAAvatarAccessBridge.AvatarAccessBridge, AvatarInfo). No avatar can be read here: no avatar
// is present, and every lookup finds nothing (null). Built into the program (TA.Player.csproj),
// since it uses the program's object and window models.
using System.Drawing;
using Automation.Core.CommonFiles.Avatar;
using Automation.Core.TaskModel.WindowModel;
using Automation.ObjectAccessibility;
using Automation.ObjectModel;

namespace AAAvatarAccessBridge
{
    /// <summary>
    /// One avatar: its first recorded object.
    /// </summary>
    public class AvatarInfo
    {
        public AAObjectNode FirstChild;
    }

    public class AvatarAccessBridge
    {
        public AvatarAccessBridge(AvatarFile avatarFile)
        {
        }

        public bool IsAvatarPresent(string avatarId)
        {
            return false;
        }

        public AvatarInfo GetAvatarInfoFromID(string avatarId)
        {
            return null;
        }

        /// <summary>
        /// No avatar window: an empty window structure.
        /// </summary>
        public WindowStructure GetAvatarWindowDetails(string avatarId)
        {
            return new WindowStructure();
        }

        public string GetAvatarWindowTitleIDFromID(string avatarId)
        {
            return null;
        }

        public string GetAvatarUniqueIDFromID(string avatarId)
        {
            return null;
        }

        public AAObjectNode GetAAObjectNodeFromObjectID(string avatarId, string objectId)
        {
            return null;
        }

        public AAObject GetAAObjectFromObjectID(string avatarId, string objectId)
        {
            return null;
        }

        public Image GetObjectImageFromObjectID(string avatarId, string objectId)
        {
            return null;
        }
    }
}
