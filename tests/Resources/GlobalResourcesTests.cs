/*
 * Checks through reflection that each static non-public string property of GlobalResources gives a
 * value, since a null marks a name with no embedded resource.
 */
using System.Linq;
using System.Reflection;
using TA.Player.Properties;
using Xunit;

namespace TA.Player.Tests.Resources
{
    public class GlobalResourcesTests
    {
        [Fact]
        public void EveryStringIsFoundInTheEmbeddedResources()
        {
            var missing = typeof(GlobalResources).GetProperties(BindingFlags.Static | BindingFlags.NonPublic)
                .Where(p => p.PropertyType == typeof(string) && p.GetValue(null) == null)
                .Select(p => p.Name);
            Assert.Empty(missing);
            // Also checks that a formatted message fills its placeholder.
            Assert.Equal("The task file a.tsk was not found.", string.Format(GlobalResources.RunTaskFileNotFound, "a.tsk"));
        }
    }
}
