// Stand-in for the program's hidden string table (shared/DESIGN.md, Hidden strings).
// Nothing is decoded here: a hidden string is returned as its own id, so every one stays
// distinct and unreadable, and no stage is ever validated.
using System.Globalization;

namespace Payload.Core
{
    public static class PayloadLoader
    {
        public static string LoadConfigString(int id)
        {
            return id.ToString(CultureInfo.InvariantCulture);
        }

        public static bool ValidateStage(int id)
        {
            return false;
        }
    }
}
