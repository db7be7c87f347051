/*
 * Writes and reads user settings through CommonMethods, UserConfiguration and
 * ProductConfiguration, under a section name that is new on each run.
 */
using System;
using System.IO;
using Automation.Common.Configuration;
using Xunit;

namespace TA.Player.Tests.Services
{
    public class SettingsTests
    {
        /// <summary>
        /// A new GUID on each run keeps these keys apart from any section that earlier runs left in
        /// the user configuration.
        /// </summary>
        private static readonly string Section = Guid.NewGuid().ToString("N");

        [Fact]
        public void AWrittenSettingIsReadBackAndReplacedOnTheNextWrite()
        {
            CommonMethods.WriteUserConfigurationSettings(ProductComponents.User, Section, "InstanceStarted", "True");
            CommonMethods.WriteUserConfigurationSettings(ProductComponents.User, Section, "Other", "a=b");
            // The second write to InstanceStarted replaces "True", and the unrelated key written
            // in between is left as it was.
            CommonMethods.WriteUserConfigurationSettings(ProductComponents.User, Section, "InstanceStarted", "False");

            Assert.Equal("False", CommonMethods.ReadUserConfigurationSettings(ProductComponents.User, Section, "InstanceStarted"));
            // A value that contains "=" is read back whole.
            Assert.Equal("a=b", CommonMethods.ReadConfigurationSettings(ProductComponents.User, Section, "Other", "x"));
        }

        [Fact]
        public void AMissingFileOrKeyGivesTheDefault()
        {
            // With saaa.ini deleted, the read cannot find the key and returns the default that was
            // passed in.
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "saaa.ini"));
            Assert.Equal("8061", CommonMethods.ReadConfigurationSettings(ProductComponents.SAAA, "Configuration/Port/Default", "Number", "8061"));

            CommonMethods.WriteUserConfigurationSettings(ProductComponents.User, Section, "Present", "1");
            Assert.Equal("No", ProductConfiguration.GetValue(ProductComponents.User, Section, "Absent", "No"));
            // The key exists only under Section, so the same key name under another section reads
            // as empty.
            Assert.Equal(string.Empty, CommonMethods.ReadUserConfigurationSettings(ProductComponents.User, Section + "x", "Present"));
        }

        [Fact]
        public void TheRecentListPutsAnEntryFirstOnceAndKeepsTheMaximum()
        {
            // With a maximum of 2 the list runs: a; then b, a; then a, b, since the repeated a
            // moves to the front and is not added twice; then c, a, since b drops off. So key 1 is
            // c, key 2 is a, and key 3 is absent.
            UserConfiguration.AddEntryInFixedList(ProductComponents.MTE, Section, 2, "a.tsk");
            UserConfiguration.AddEntryInFixedList(ProductComponents.MTE, Section, 2, "b.tsk");
            UserConfiguration.AddEntryInFixedList(ProductComponents.MTE, Section, 2, "a.tsk");
            UserConfiguration.AddEntryInFixedList(ProductComponents.MTE, Section, 2, "c.tsk");

            Assert.Equal("c.tsk", ProductConfiguration.GetValue(ProductComponents.MTE, Section, "1", null));
            Assert.Equal("a.tsk", ProductConfiguration.GetValue(ProductComponents.MTE, Section, "2", null));
            Assert.Null(ProductConfiguration.GetValue(ProductComponents.MTE, Section, "3", null));
        }
    }
}
