using BrowserPlayerPlugin;

namespace TA.Player
{
    /// <summary>
    /// The Internet Explorer player that IE browser steps use: the browser-extension player.
    /// </summary>
    internal class IEPlayer : BrowserExtensionPlayer
    {
    }
}
