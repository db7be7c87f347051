/*
 * Checks that Routines makes a path relative only when it lies under the overridden application
 * path.
 */
using System.IO;
using Automation.Common;
using Xunit;

namespace TA.Player.Tests.Services
{
    public class RoutinesTests
    {
        [Fact]
        public void APathUnderTheApplicationPathIsMadeRelativeAndOthersAreLeft()
        {
            string root = Path.Combine(Path.GetTempPath(), "app");
            // The root is set with a trailing separator but read back without one. The static
            // override is reset in finally so that other tests see the default again.
            Routines.CustomApplicationPath = root + Path.DirectorySeparatorChar;
            try
            {
                Assert.Equal(root, Routines.GetApplicationPath());
                Assert.Equal(Path.Combine("sub", "a.tsk"), Routines.ConvertToRelativePath(Path.Combine(root, "sub", "a.tsk")));
                Assert.Equal("/elsewhere/a.tsk", Routines.ConvertToRelativePath("/elsewhere/a.tsk"));
            }
            finally
            {
                Routines.CustomApplicationPath = null;
            }
        }
    }
}
