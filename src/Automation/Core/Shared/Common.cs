using Automation.Core.Shared.Enums;

namespace Automation.Core.Shared
{
    /// <summary>
    /// Product facts handed over once at an entry point of the program.
    /// </summary>
    public static class Common
    {
        public static string ProductName;
        public static string ProductVersion;
        public static string BuildNo;
        public static string ProductType;
        public static CertificateTypes CertificateType;
        public static bool IsPlayer;

        public static void Initialize(string productName, string productVersion, string buildNo, string productType, CertificateTypes certificateType, bool isPlayer)
        {
            ProductName = productName;
            ProductVersion = productVersion;
            BuildNo = buildNo;
            ProductType = productType;
            CertificateType = certificateType;
            IsPlayer = isPlayer;
        }
    }
}
