// Stand-in for the start-up hook frmBrowseFolder calls before it builds its controls
// (AppBootstrap.Initializer). Nothing in the program says what it prepares, and the stand-ins
// the form then uses need nothing prepared, so it does nothing.
namespace AppBootstrap
{
    public static class Initializer
    {
        public static void Initialize()
        {
        }
    }
}
