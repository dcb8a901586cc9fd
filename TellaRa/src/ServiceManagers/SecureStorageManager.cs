/*
 * Stores small app settings and login state in secure storage under fixed keys. Every value goes
 * through SetValue and GetValue. These save each key as a one-entry string dictionary under that
 * same key and read it back, returning null when nothing or an empty string is stored. Typed
 * accessors convert on top of that, some with JSON and some with plain integer text, so each key
 * must be written and read by its matching pair. DeleteLoginSettings clears the login-related
 * keys.
 */
namespace TellaRa.ServiceManagers
{
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using Utils;

    using PortalRole = Enums.PortalRole;
    using LoginAuthenticationMethod = Enums.LoginAuthenticationMethod;

    public static class SecureStorageManager
    {
        public const string KEYSTORE_PINCODE_KEY = "PRIVATE_KEYSTORE_PINCODE_KEY";

        private const string MIGRATION_COUNT_KEY = "PRIVATE_MIGRATION_COUNT_KEY";

        private const string PORTAL_ROLE_KEY = "PRIVATE_PORTAL_ROLE_KEY";

        private const string AUTH_LEVEL_KEY = "PRIVATE_PORTAL_AUTHENTICATOR_LEVEL_KEY";

        private const string BIO_AUTH_ACTIVATED_KEY = "PRIVATE_BIO_AUTH_ACTIVATED_KEY";

        private const string PERSISTED_AUTH_TYPE = "PRIVATE_SENSITIVITY_LEVEL_KEY";

        private const string COUNT_USAGE_MESSAGE_MODULE = "PRIVATE_COUNT_USAGE_MESSAGE_MODULE";

        private const string DID_PROMPT_REVIEW = "PRIVATE_DID_PROMPT_REVIEW";

        public static int GetMigrationsCount()
        {
            string migrations = GetValue(MIGRATION_COUNT_KEY);

            if (string.IsNullOrWhiteSpace(migrations))
            {
                return 0;
            }

            // Missing or blank values read as 0; Int32.Parse throws FormatException if the stored
            // text is not an integer.
            return Int32.Parse(migrations);
        }

        public static void SetMigrationCount(int count)
        {
            string migrationsStr = count.ToString();

            SetValue(MIGRATION_COUNT_KEY, migrationsStr);
        }

        public static int GetUsageCountMessageModule()
        {
            string count = GetValue(COUNT_USAGE_MESSAGE_MODULE);

            if (string.IsNullOrWhiteSpace(count))
            {
                return 0;
            }

            return Int32.Parse(count);
        }

        public static void SetUsageCountMessageModule(int count)
        {
            string countStr = count.ToString();

            SetValue(COUNT_USAGE_MESSAGE_MODULE, countStr);
        }

        public static void IncrementCountMessageModule()
        {
            // Example: a stored "14" becomes "15", which reaches the threshold checked in
            // ShouldPromptUsersToReview.
            int count = GetUsageCountMessageModule() + 1;

            SetUsageCountMessageModule(count);
        }

        public static bool DidPromptUsersForReview()
        {
            string hasReviewd = GetValue(DID_PROMPT_REVIEW);

            // The flag is stored as a JSON string, so the result is true only when the stored text
            // deserializes to "1"; a missing key gives false.
            bool wasPromptForReviewVal = hasReviewd != null
                && JsonConvert.DeserializeObject<string>(hasReviewd) == "1";

            return wasPromptForReviewVal;
        }

        public static void SaveUserReviewed()
        {
            string hasReviewedString = JsonConvert.SerializeObject("1");

            SetValue(DID_PROMPT_REVIEW, hasReviewedString);
        }

        public static bool ShouldPromptUsersToReview()
        {
            int usageCount = GetUsageCountMessageModule();
            bool wasPromptForReview = DidPromptUsersForReview();

            // Prompt once the message module has been used at least 15 times and no prompt was
            // recorded. Example: 15 uses with no flag gives true; 14 uses gives false.
            bool shouldPrompt = usageCount >= 15
                && !wasPromptForReview;

            return shouldPrompt;
        }

        public static bool IsBiometricsSet()
        {
            string s = GetValue(BIO_AUTH_ACTIVATED_KEY);

            bool res = s != null && JsonConvert.DeserializeObject<string>(s) == "1";

            return res;
        }

        public static void SaveBiometricsIsSet(bool fingerprintActivated)
        {
            // Disabling writes "0" rather than deleting the key; IsBiometricsSet treats both "0"
            // and a missing key as false.
            string loginPasswordJson = JsonConvert.SerializeObject(fingerprintActivated ? "1" : "0");

            SetValue(BIO_AUTH_ACTIVATED_KEY, loginPasswordJson);
        }

        public static void SetAuthenticatorLevelDuringLogin(int level)
        {
            string rootJson = JsonConvert.SerializeObject(level);

            SetValue(AUTH_LEVEL_KEY, rootJson);
        }

        public static int? GetAuthenticatorLevelDuringLogin()
        {
            string levelString = GetValue(AUTH_LEVEL_KEY);

            // Null means no level is stored, for example after DeleteLoginSettings removed the
            // key.
            if (string.IsNullOrEmpty(levelString))
            {
                return null;
            }

            int level = JsonConvert.DeserializeObject<int>(levelString);

            return level;
        }

        public static void SetPortalRole(PortalRole role)
        {
            string flowDataJson = JsonConvert.SerializeObject(role);

            SetValue(PORTAL_ROLE_KEY, flowDataJson);
        }

        public static PortalRole? GetPortalRole()
        {
            string root = GetValue(PORTAL_ROLE_KEY);

            if (string.IsNullOrEmpty(root))
            {
                return null;
            }

            PortalRole sensitivityLevel = JsonConvert.DeserializeObject<PortalRole>(root);

            return sensitivityLevel;
        }

        public static LoginAuthenticationMethod? GetPersistedAuthType()
        {
            string persistedLoginType = GetValue(PERSISTED_AUTH_TYPE);

            if (string.IsNullOrWhiteSpace(persistedLoginType))
            {
                return null;
            }

            // Stored as the enum's integer value in plain text rather than JSON;
            // SetPersistenAuthType writes the matching form.
            return (LoginAuthenticationMethod)Int32.Parse(persistedLoginType);
        }

        public static void SetPersistenAuthType(LoginAuthenticationMethod sensitivityLevel)
        {
            string loginMethodAsString = ((int)sensitivityLevel).ToString();

            SetValue(PERSISTED_AUTH_TYPE, loginMethodAsString);
        }

        public static string GetPinCode()
        {
            return GetValue(KEYSTORE_PINCODE_KEY);
        }

        public static void SetPinCode(string pin)
        {
            SetValue(KEYSTORE_PINCODE_KEY, pin);
        }

        public static void SetValue(string key, string value)
        {
            // Each key is saved as its own one-entry dictionary, stored under the key itself;
            // GetValue expects this shape.
            SecureStorageHelper.Save(new Dictionary<string, string>() { { key, value } }, key);
        }

        public static string GetValue(string key)
        {
            var valueExist = SecureStorageHelper.FindValueForKey<Dictionary<string, string>>(key);

            // A missing entry, a missing key inside it, or an empty value all map to null, so a
            // stored empty string cannot be told apart from no value.
            if (valueExist == null || !valueExist.ContainsKey(key) || string.IsNullOrEmpty(valueExist[key]))
            {
                return null;
            }

            return valueExist[key];
        }

        /// <summary>
        /// The usage count is reset by writing 0 rather than deleted; the migration count is not
        /// cleared here.
        /// </summary>
        public static void DeleteLoginSettings()
        {
            // Usage count for emails
            SetUsageCountMessageModule(0);

            // Has now reviewed
            SecureStorageHelper.Delete(DID_PROMPT_REVIEW);

            SecureStorageHelper.Delete(KEYSTORE_PINCODE_KEY);

            SecureStorageHelper.Delete(PORTAL_ROLE_KEY);

            SecureStorageHelper.Delete(BIO_AUTH_ACTIVATED_KEY);

            SecureStorageHelper.Delete(PERSISTED_AUTH_TYPE);

            SecureStorageHelper.Delete(AUTH_LEVEL_KEY);
        }
    }
}
