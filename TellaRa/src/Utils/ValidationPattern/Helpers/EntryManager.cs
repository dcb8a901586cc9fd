/*
 * Validates optional phone and email fields with regular expressions, treating null or empty input
 * as valid for both.
 */
using System.Text.RegularExpressions;

namespace TellaRa.Utils.ValidationPattern.Helpers
{
    public static class EntryManager
    {
        public static bool IsValidPhoneNumber(string phoneNumber)
        {
            if (string.IsNullOrEmpty(phoneNumber))
                return true;

            // Permits any mix of digits, '-', '(', ')', '/', '+' and whitespace, so "+45 (12)
            // 34-56" passes and any letter fails.
            var regularExpression = new Regex(@"^[0-9\-\(\)\/\+\s]*$");
            return regularExpression.Match(phoneNumber).Success;
        }

        public static bool IsValidEmail(string email)
        {
            if (string.IsNullOrEmpty(email))
                return true;
            
            string regularExpression = @"^(?(\"")(\"".+?(?<!\\)\""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
                                       @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$";

            // IgnoreCase lets uppercase letters match the a-z classes in the pattern.
            RegexOptions options = RegexOptions.Multiline | RegexOptions.IgnoreCase;

            var regexGlobal = new Regex(regularExpression, options);
            return regexGlobal.Match(email).Success;
        }
    }
}
