using Automation.Core.Shared.Enums;

namespace Automation.Core.Shared
{
    /// <summary>
    /// Product facts handed over once at an entry point of the program. Nothing in the player
    /// reads them back, so none is kept.
    /// </summary>
    public static class Common
    {
        public static void Initialize(string productName, string productVersion, string buildNo, string productType, CertificateTypes certificateType, bool isPlayer)
        {
        }
    }
}
