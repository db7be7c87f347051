/*
 * Checks two CommonMethods helpers. IsValidEncoding returns an empty string when appending in a
 * given encoding index is allowed and a message when it is not. IsValidRowOrColumnNo turns a
 * one-based column number into a zero-based index.
 */
using System.IO;
using System.Text;
using Xunit;

namespace TA.Player.Tests.Services
{
    public class CommonMethodsTests
    {
        [Fact]
        public void AppendingIsAllowedOnlyInTheEncodingTheFileIsIn()
        {
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, "line", CommonMethods.SetFileEncoding(2));

                Assert.Equal(string.Empty, CommonMethods.IsValidEncoding(path, 2));
                Assert.NotEqual(string.Empty, CommonMethods.IsValidEncoding(path, 1));
                Assert.NotEqual(string.Empty, CommonMethods.IsValidEncoding(path, 3));

                // WriteAllText of an empty string leaves a file with no bytes and no preamble, so
                // appending in any index is accepted.
                File.WriteAllText(path, string.Empty);
                Assert.Equal(string.Empty, CommonMethods.IsValidEncoding(path, 1));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ADataTableColumnIsANumberFromOneOrAName()
        {
            int index;
            // The text "2" is column two, which gives index 1. "0" is out of range and "Name" is
            // not a number, so both are refused.
            Assert.True(CommonMethods.IsValidRowOrColumnNo("2", out index));
            Assert.Equal(1, index);
            Assert.False(CommonMethods.IsValidRowOrColumnNo("0", out index));
            Assert.False(CommonMethods.IsValidRowOrColumnNo("Name", out index));
        }
    }
}
