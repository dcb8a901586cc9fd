/*
 * Checks that EnvironmentFactory returns the very same TEST1 config object for an enum value
 * outside the known ones, for an unknown name and for null. Names match their stage regardless of
 * case, so DEV11 gives dev11.
 */
using TellaRa.Configuration;

namespace TellaRa.Tests.Configuration
{
    public class EnvironmentFactoryTests
    {
        [Fact]
        public void UnknownStageFallsBackToTest1()
        {
            var test1 = EnvironmentFactory.GetConfig(AulaEnvironment.TEST1);

            Assert.Same(test1, EnvironmentFactory.GetConfig((AulaEnvironment)99));
            Assert.Same(test1, EnvironmentFactory.GetConfigFromString("no-such-stage"));
            Assert.Same(test1, EnvironmentFactory.GetConfigFromString(null));
            Assert.Equal("dev11", EnvironmentFactory.GetConfigFromString("DEV11").EnvironmentName);
        }
    }
}
