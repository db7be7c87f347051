using System.Collections.Generic;

namespace TA.Player
{
    /// <summary>
    /// The group-to-action table of block skipping, built on first use.
    /// </summary>
    internal static class ActionCodeMap
    {
        public static Dictionary<string, int> fj;
    }
}
