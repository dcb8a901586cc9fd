using System;

namespace TellaRa.Configuration
{
    /// <summary>
    /// App-wide settings. The backend, auth and data addresses are built from the EnvironmentFactory
    /// entry of the stage named by the TELLARA_STAGE setting (a stage name such as "test1" or its
    /// number); unset means PROD. TELLARA_HOST, when set (e.g. "127.0.0.1:8080"), replaces every
    /// host of that entry, and TELLARA_SCHEME (default https) the scheme, so that a stand-in server
    /// on this machine can be chosen without a code edit. All values are read once, when Conf is
    /// first used.
    /// </summary>
    public static class Conf
    {
        public const string StageSetting = "TELLARA_STAGE";
        public const string HostSetting = "TELLARA_HOST";
        public const string SchemeSetting = "TELLARA_SCHEME";

        public const int API_VERSION = 22;

        public static readonly AulaEnvironment Stage = ReadStage(System.Environment.GetEnvironmentVariable(StageSetting));

        public static readonly EnvironmentConfig EnvConfig =
            WithHost(EnvironmentFactory.GetConfig(Stage), System.Environment.GetEnvironmentVariable(HostSetting));

        public static readonly AulaEnv Environment = ToAulaEnv(Stage);

        private static readonly string Scheme =
            string.IsNullOrWhiteSpace(System.Environment.GetEnvironmentVariable(SchemeSetting))
                ? "https"
                : System.Environment.GetEnvironmentVariable(SchemeSetting).Trim();

        /// <summary>
        /// Every address below ends with "/", so paths and "?method=" queries are appended directly.
        /// </summary>
        public static readonly string BackendUrl = $"{Scheme}://{EnvConfig.BackendHost}/";
        public static readonly string BackendUrlApi = $"{BackendUrl}api/v{API_VERSION}/";
        public static readonly string AuthBackendUrl = $"{Scheme}://{EnvConfig.AuthHost}/";
        public static readonly string PortalUrl = $"{BackendUrl}#/";

        /// <summary>
        /// Basic-auth credentials of the dev auth hosts; empty unless set.
        /// </summary>
        public static readonly string BasicAuthUserName = System.Environment.GetEnvironmentVariable("TELLARA_BASIC_AUTH_USER") ?? string.Empty;
        public static readonly string BasicAuthUserPassword = System.Environment.GetEnvironmentVariable("TELLARA_BASIC_AUTH_PASSWORD") ?? string.Empty;

        public const string AppSetting = "TELLARA_APP";

        /// <summary>
        /// The code builds two apps: the private one (guardians and children) and, where the
        /// TELLARA_APP setting says "staff", the staff one (employees). Read on each use.
        /// </summary>
        public static bool IsStaffApp =>
            string.Equals(System.Environment.GetEnvironmentVariable(AppSetting)?.Trim(), "staff", StringComparison.OrdinalIgnoreCase);

        public const string DBName = "TellaRa.db3";

        public static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(60);
        public static readonly TimeSpan NotificationCacheLifetime = TimeSpan.FromMinutes(5);
        public static readonly TimeSpan GALLERY_CACHE_TIMEOUT = TimeSpan.FromMinutes(5);
        public const long MAXIMUM_CACHE_SIZE_IN_BYTES = 100L * 1024 * 1024;

        public const int NUMBER_OF_MAXIMUM_EVENT_RECIPIENTS = 500;
        public const int NUMBER_OF_MAXIMUM_EDITABLE_RECIPIENTS = 500;

        /// <summary>
        /// The outdated-OS notice: off unless enabled; MinimalSupportedVersion must parse as a
        /// Version.
        /// </summary>
        public static readonly bool EnableOSDeprecateNotification = false;
        public const string MinimalSupportedVersion = "8.0";
        public const string EndOfSupportDate = "";

        public const string LinkToPrivateInGooglePlay = "market://details?id=com.calsavik.tellaraprivate";
        public const string LinkToStaffInGooglePlay = "market://details?id=com.calsavik.tellarastaff";

        /// <summary>
        /// Unset or blank gives PROD; a name (any case) or number of a stage gives that stage; any
        /// other text gives TEST1, the same fallback as EnvironmentFactory.GetConfigFromString.
        /// </summary>
        public static AulaEnvironment ReadStage(string setting)
        {
            if (string.IsNullOrWhiteSpace(setting))
            {
                return AulaEnvironment.PROD;
            }

            return Enum.TryParse(setting.Trim(), true, out AulaEnvironment stage) && Enum.IsDefined(typeof(AulaEnvironment), stage)
                ? stage
                : AulaEnvironment.TEST1;
        }

        public static AulaEnv ToAulaEnv(AulaEnvironment stage)
        {
            switch (stage)
            {
                case AulaEnvironment.PROD:
                    return AulaEnv.PRODUCTION;
                case AulaEnvironment.PREPROD:
                case AulaEnvironment.HOTFIX:
                    return AulaEnv.Staging;
                case AulaEnvironment.TEST1:
                case AulaEnvironment.TEST3:
                    return AulaEnv.Test;
                default:
                    return AulaEnv.LOCAL;
            }
        }

        /// <summary>
        /// A blank host keeps the stage's hosts; otherwise all of them point at the given host.
        /// </summary>
        public static EnvironmentConfig WithHost(EnvironmentConfig config, string host)
        {
            if (string.IsNullOrWhiteSpace(host))
            {
                return config;
            }

            host = host.Trim();
            return new EnvironmentConfig(host, host, host, host, host, host, config.EnvironmentName, config.IsProduction);
        }
    }
}
