namespace TellaRa.Configuration
{
    /// <summary>
    /// The kind of backend the app talks to, as Conf.Environment gives it: the production stage,
    /// the preprod and hotfix stages (Staging), the test stages (Test), or a dev stage, CI or a
    /// stand-in on this machine (LOCAL).
    /// </summary>
    public enum AulaEnv
    {
        LOCAL,
        Test,
        Staging,
        PRODUCTION
    }
}
