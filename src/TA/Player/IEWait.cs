namespace TA.Player
{
    /// <summary>
    /// Waits for an Internet Explorer window to finish loading its page. This machine has no
    /// Internet Explorer, so there is never a page to wait for.
    /// </summary>
    public static class IEWait
    {
        public static void WaitForComplete(long windowHandle)
        {
        }
    }
}
