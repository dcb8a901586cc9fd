/*
 * Maps each deployment environment to a fixed set of bare host names for the backend, sign-in,
 * private and staff data, and notifications. The table is built once, when the factory type is
 * first used, and its entries expose only getters, so every caller asking for the same environment
 * receives the same shared, unchanging instance. Lookup by enum value and lookup by name both go
 * through that one table. Both fall back to the TEST1 entry when nothing matches, so a caller gets
 * a config rather than an error.
 */
using System.Collections.Generic;

namespace TellaRa.Configuration
{
    /// <summary>
    /// Holds the host names for one environment, as given in the factory table: bare host names
    /// with no scheme, port or path.
    /// </summary>
    public class EnvironmentConfig
    {
        /// <summary>
        /// In the table this differs from AuthHost only for PROD, PREPROD and HOTFIX; each test and
        /// dev entry, and CI, points both at one host.
        /// </summary>
        public string BackendHost { get; }
        public string AuthHost { get; }
        /// <summary>
        /// Every entry except PROD shares the same pair of dev data hosts, so this value alone does
        /// not identify the environment.
        /// </summary>
        public string PrivateDataHost { get; }
        public string StaffDataHost { get; }
        /// <summary>
        /// Matches the data host for PROD, PREPROD and HOTFIX, but each test and dev entry has its
        /// own. For example, TEST1 gets www1-app-private-test1 while its data host stays the shared
        /// dev one.
        /// </summary>
        public string PrivateNotificationsHost { get; }
        public string StaffNotificationsHost { get; }
        /// <summary>
        /// A lower-case label that is not unique, since the CI entry carries "dev1" just like DEV1.
        /// Code that branches on it cannot tell those two apart.
        /// </summary>
        public string EnvironmentName { get; }
        /// <summary>
        /// True for PROD, PREPROD and HOTFIX, even though PREPROD and HOTFIX use dev data hosts.
        /// This flag therefore does not say whether the data hosts are the production ones.
        /// </summary>
        public bool IsProduction { get; }

        /// <summary>
        /// Stores each argument as given, with no checks, so null or empty hosts are accepted and
        /// only show up where they are used.
        /// </summary>
        public EnvironmentConfig(
            string backendHost,
            string authHost,
            string privateDataHost,
            string staffDataHost,
            string privateNotificationsHost,
            string staffNotificationsHost,
            string environmentName,
            bool isProduction)
        {
            BackendHost = backendHost;
            AuthHost = authHost;
            PrivateDataHost = privateDataHost;
            StaffDataHost = staffDataHost;
            PrivateNotificationsHost = privateNotificationsHost;
            StaffNotificationsHost = staffNotificationsHost;
            EnvironmentName = environmentName;
            IsProduction = isProduction;
        }
    }

    public static class EnvironmentFactory
    {
        /// <summary>
        /// Keyed by enum value, with one entry per listed environment. CI is a separate object
        /// holding the same values as DEV1, so the two compare unequal as references though every
        /// property matches. A new enum member added without an entry here resolves to TEST1
        /// through GetConfig instead of failing, so each new environment needs its own entry.
        /// </summary>
        private static readonly Dictionary<AulaEnvironment, EnvironmentConfig> _configurations =
            new Dictionary<AulaEnvironment, EnvironmentConfig>
            {
                { AulaEnvironment.PROD, new EnvironmentConfig(
                    backendHost: "www.schoolportal.example",
                    authHost: "login.schoolportal.example",
                    privateDataHost: "app-private.schoolportal.example",
                    staffDataHost: "app-staff.schoolportal.example",
                    privateNotificationsHost: "app-private.schoolportal.example",
                    staffNotificationsHost: "app-staff.schoolportal.example",
                    environmentName: "production",
                    isProduction: true
                )},
                { AulaEnvironment.PREPROD, new EnvironmentConfig(
                    backendHost: "www1-preprod.schoolportal.example",
                    authHost: "login-preprod.schoolportal.example",
                    privateDataHost: "www1-app-private-dev.devportal.example",
                    staffDataHost: "www1-app-staff-dev.devportal.example",
                    privateNotificationsHost: "www1-app-private-dev.devportal.example",
                    staffNotificationsHost: "www1-app-staff-dev.devportal.example",
                    environmentName: "preprod",
                    isProduction: true
                )},
                { AulaEnvironment.HOTFIX, new EnvironmentConfig(
                    backendHost: "www1-hotfix.schoolportal.example",
                    authHost: "login-hotfix.schoolportal.example",
                    privateDataHost: "www1-app-private-dev.devportal.example", // NOTE: Uses DEV hosts
                    staffDataHost: "www1-app-staff-dev.devportal.example",     // NOTE: Uses DEV hosts
                    privateNotificationsHost: "www1-app-private-dev.devportal.example", // NOTE: Uses DEV hosts
                    staffNotificationsHost: "www1-app-staff-dev.devportal.example",     // NOTE: Uses DEV hosts
                    environmentName: "hotfix",
                    isProduction: true
                )},
                { AulaEnvironment.TEST1, new EnvironmentConfig(
                    backendHost: "www1-test1.devportal.example",
                    authHost: "www1-test1.devportal.example",
                    privateDataHost: "www1-app-private-dev.devportal.example", // NOTE: Uses DEV hosts
                    staffDataHost: "www1-app-staff-dev.devportal.example",     // NOTE: Uses DEV hosts
                    privateNotificationsHost: "www1-app-private-test1.devportal.example",
                    staffNotificationsHost: "www1-app-staff-test1.devportal.example",
                    environmentName: "test1",
                    isProduction: false
                )},
                { AulaEnvironment.TEST3, new EnvironmentConfig(
                    backendHost: "www1-test3.devportal.example",
                    authHost: "www1-test3.devportal.example",
                    privateDataHost: "www1-app-private-dev.devportal.example", // NOTE: Uses DEV hosts
                    staffDataHost: "www1-app-staff-dev.devportal.example",     // NOTE: Uses DEV hosts
                    privateNotificationsHost: "www1-app-private-test3.devportal.example",
                    staffNotificationsHost: "www1-app-staff-test3.devportal.example",
                    environmentName: "test3",
                    isProduction: false
                )},
                { AulaEnvironment.DEV1, new EnvironmentConfig(
                    backendHost: "www1-dev1.devportal.example",
                    authHost: "www1-dev1.devportal.example",
                    privateDataHost: "www1-app-private-dev.devportal.example", // NOTE: Uses DEV hosts
                    staffDataHost: "www1-app-staff-dev.devportal.example",     // NOTE: Uses DEV hosts
                    privateNotificationsHost: "www1-app-private-dev1.devportal.example",
                    staffNotificationsHost: "www1-app-staff-dev1.devportal.example",
                    environmentName: "dev1",
                    isProduction: false
                )},
                { AulaEnvironment.DEV3, new EnvironmentConfig(
                    backendHost: "www1-dev3.devportal.example",
                    authHost: "www1-dev3.devportal.example",
                    privateDataHost: "www1-app-private-dev.devportal.example", // NOTE: Uses DEV hosts
                    staffDataHost: "www1-app-staff-dev.devportal.example",     // NOTE: Uses DEV hosts
                    privateNotificationsHost: "www1-app-private-dev3.devportal.example",
                    staffNotificationsHost: "www1-app-staff-dev3.devportal.example",
                    environmentName: "dev3",
                    isProduction: false
                )},
                { AulaEnvironment.DEV11, new EnvironmentConfig(
                    backendHost: "www1-dev11.devportal.example",
                    authHost: "www1-dev11.devportal.example",
                    privateDataHost: "www1-app-private-dev.devportal.example", // NOTE: Uses DEV hosts
                    staffDataHost: "www1-app-staff-dev.devportal.example",     // NOTE: Uses DEV hosts
                    privateNotificationsHost: "www1-app-private-dev11.devportal.example",
                    staffNotificationsHost: "www1-app-staff-dev11.devportal.example",
                    environmentName: "dev11",
                    isProduction: false
                )},
                { AulaEnvironment.DEV21, new EnvironmentConfig(
                    backendHost: "www1-dev21.devportal.example",
                    authHost: "www1-dev21.devportal.example",
                    privateDataHost: "www1-app-private-dev.devportal.example", // NOTE: Uses DEV hosts
                    staffDataHost: "www1-app-staff-dev.devportal.example",     // NOTE: Uses DEV hosts
                    privateNotificationsHost: "www1-app-private-dev21.devportal.example",
                    staffNotificationsHost: "www1-app-staff-dev21.devportal.example",
                    environmentName: "dev21",
                    isProduction: false
                )},
                { AulaEnvironment.DEV22, new EnvironmentConfig(
                    backendHost: "www1-dev22.devportal.example",
                    authHost: "www1-dev22.devportal.example",
                    privateDataHost: "www1-app-private-dev.devportal.example", // NOTE: Uses DEV hosts
                    staffDataHost: "www1-app-staff-dev.devportal.example",     // NOTE: Uses DEV hosts
                    privateNotificationsHost: "www1-app-private-dev22.devportal.example",
                    staffNotificationsHost: "www1-app-staff-dev22.devportal.example",
                    environmentName: "dev22",
                    isProduction: false
                )},
                { AulaEnvironment.DEV31, new EnvironmentConfig(
                    backendHost: "www1-dev31.devportal.example",
                    authHost: "www1-dev31.devportal.example",
                    privateDataHost: "www1-app-private-dev.devportal.example", // NOTE: Uses DEV hosts
                    staffDataHost: "www1-app-staff-dev.devportal.example",     // NOTE: Uses DEV hosts
                    privateNotificationsHost: "www1-app-private-dev31.devportal.example",
                    staffNotificationsHost: "www1-app-staff-dev31.devportal.example",
                    environmentName: "dev31",
                    isProduction: false
                )},
                { AulaEnvironment.DEV32, new EnvironmentConfig(
                    backendHost: "www1-dev32.devportal.example",
                    authHost: "www1-dev32.devportal.example",
                    privateDataHost: "www1-app-private-dev.devportal.example", // NOTE: Uses DEV hosts
                    staffDataHost: "www1-app-staff-dev.devportal.example",     // NOTE: Uses DEV hosts
                    privateNotificationsHost: "www1-app-private-dev32.devportal.example",
                    staffNotificationsHost: "www1-app-staff-dev32.devportal.example",
                    environmentName: "dev32",
                    isProduction: false
                )},
                { AulaEnvironment.CI, new EnvironmentConfig(
                    backendHost: "www1-dev1.devportal.example",
                    authHost: "www1-dev1.devportal.example",
                    privateDataHost: "www1-app-private-dev.devportal.example", // NOTE: Uses DEV hosts
                    staffDataHost: "www1-app-staff-dev.devportal.example",     // NOTE: Uses DEV hosts
                    privateNotificationsHost: "www1-app-private-dev1.devportal.example",
                    staffNotificationsHost: "www1-app-staff-dev1.devportal.example",
                    environmentName: "dev1",
                    isProduction: false
                )}
            };

        /// <summary>
        /// Returns the table entry for the value, or TEST1's entry when there is none, for example
        /// for a value cast from an integer outside the listed members.
        /// </summary>
        public static EnvironmentConfig GetConfig(AulaEnvironment environment)
        {
            // TryGetValue avoids the KeyNotFoundException that a plain indexer would throw on a
            // missing key.
            if (_configurations.TryGetValue(environment, out EnvironmentConfig? config))
            {
                // This is the shared table instance, not a copy; that is harmless only because its
                // properties cannot be set.
                return config;
            }
            
            // Default to TEST1 if environment not found
            return _configurations[AulaEnvironment.TEST1];
        }

        /// <summary>
        /// Parses the name case-insensitively, so "dev11", "DEV11" and "Dev11" all give DEV11. A
        /// name with no match, such as "staging", fails to parse and returns TEST1's entry
        /// directly.
        /// </summary>
        public static EnvironmentConfig GetConfigFromString(string environmentCode)
        {
            // Enum.TryParse also accepts numeric strings. "999" parses even when no member has
            // that value, so it reaches GetConfig and falls back to TEST1 there rather than on the
            // line below.
            if (System.Enum.TryParse<AulaEnvironment>(environmentCode, true, out AulaEnvironment environment))
            {
                // Delegating here keeps one fallback rule for names that parse but have no table
                // entry. The final line covers names that do not parse at all. Both paths rely on
                // TEST1 staying in the table, or the indexer would throw.
                return GetConfig(environment);
            }
            
            // Default to TEST1 if parsing fails
            return _configurations[AulaEnvironment.TEST1];
        }
    }
}
