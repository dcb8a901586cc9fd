/*
 * Checks how the configuration reads the stage setting and maps stages to environments, and how a
 * host setting overrides the hosts of a stage config.
 */
using TellaRa.Configuration;

namespace TellaRa.Tests.Plumbing;

public class ConfTests
{
    [Fact]
    public void StageSettingPicksTheStageAndHostSettingReplacesItsHosts()
    {
        Assert.Equal(AulaEnvironment.PROD, Conf.ReadStage(null));
        Assert.Equal(AulaEnvironment.PROD, Conf.ReadStage("  "));
        Assert.Equal(AulaEnvironment.TEST3, Conf.ReadStage("test3"));
        Assert.Equal(AulaEnvironment.DEV11, Conf.ReadStage(((int)AulaEnvironment.DEV11).ToString()));
        // A blank or missing stage gives PROD, but an unknown name or an out-of-range number falls
        // back to TEST1.
        Assert.Equal(AulaEnvironment.TEST1, Conf.ReadStage("no-such-stage"));
        Assert.Equal(AulaEnvironment.TEST1, Conf.ReadStage("99"));
        Assert.Equal(AulaEnv.Staging, Conf.ToAulaEnv(AulaEnvironment.HOTFIX));
        Assert.Equal(AulaEnv.LOCAL, Conf.ToAulaEnv(AulaEnvironment.CI));

        var stage = EnvironmentFactory.GetConfig(AulaEnvironment.DEV3);
        // A blank host returns the very same config instance.
        Assert.Same(stage, Conf.WithHost(stage, ""));
        // The surrounding spaces are trimmed, and all three hosts are replaced while the
        // environment name stays.
        var local = Conf.WithHost(stage, " 127.0.0.1:8080 ");
        Assert.Equal("127.0.0.1:8080", local.BackendHost);
        Assert.Equal("127.0.0.1:8080", local.AuthHost);
        Assert.Equal("127.0.0.1:8080", local.StaffDataHost);
        Assert.Equal("dev3", local.EnvironmentName);
    }
}
