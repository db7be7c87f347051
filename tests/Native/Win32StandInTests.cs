/*
 * Calling RegisterGetWord leaves IsRegister true, checked right after the call with no other
 * setup.
 */
using Xunit;

namespace TA.Player.Tests.Native
{
    public class Win32StandInTests
    {
        [Fact]
        public void GetWordRegistersThroughItsOwnImports()
        {
            AppIntegration_GetWord.RegisterGetWord();
            Assert.True(AppIntegration_GetWord.IsRegister);
        }
    }
}
