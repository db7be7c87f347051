/*
 * LicenseManager.IsValid returns false for a class whose ByteTableLicenseProvider grants no
 * licence, where LicenseManager.Validate would throw.
 */
using System.ComponentModel;
using App.Licensing;
using Xunit;

namespace TA.Player.Tests.Licensing
{
    public class LicenceTests
    {
        [LicenseProvider(typeof(ByteTableLicenseProvider))]
        private class Licensed
        {
        }

        [Fact]
        public void IsValidGivesFalseWithoutThrowing()
        {
            Assert.False(LicenseManager.IsValid(typeof(Licensed)));
        }
    }
}
