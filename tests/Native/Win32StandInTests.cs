using System;
using System.Threading;
using Xunit;

namespace TA.Player.Tests.Native
{
    public class Win32StandInTests
    {
        [Fact]
        public void NativeMethodsFindNoWindowAndTheTickCountAdvances()
        {
            Assert.Equal(IntPtr.Zero, NativeMethods.FindWindow("Shell_TrayWnd", null));
            Assert.Equal(IntPtr.Zero, NativeMethods.GetForegroundWindow());
            Assert.Equal(0, NativeMethods.GetKeyState(0x14));
            uint start = NativeMethods.endtX1yie();
            Thread.Sleep(50);
            Assert.InRange(NativeMethods.GetTickCount() - start, 40u, 5000u);
        }

        [Fact]
        public void GetWordRegistersThroughItsOwnImports()
        {
            AppIntegration_GetWord.RegisterGetWord();
            Assert.True(AppIntegration_GetWord.IsRegister);
        }
    }
}
