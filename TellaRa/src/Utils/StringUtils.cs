/*
 * String helpers built on a Danish culture for case-insensitive comparison and capitalization.
 * They also strip or shorten text marked with @@n@@ markers, toggle chosen/not-chosen
 * accessibility prefixes, extract text between tags and truncate with an ellipsis.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using I18NPortable;

namespace TellaRa.Utils
{
    public static class StringUtils
    {
        public static readonly CultureInfo CultureInfo = new CultureInfo("da-DK");
        
        /// <summary>
        /// The true argument makes the comparer ignore case.
        /// </summary>
        public static readonly StringComparer DanishStringComparer = StringComparer.Create(CultureInfo, true);

        public static string BulletPointChar => "•";
        public static string MidDotChar => "·";
        public static string CheckmarkChar => "✓";

        /// <summary>
        /// Upper-cases the first character and lower-cases the rest with invariant rules: "hELLO"
        /// becomes "Hello", unlike CapitalizeFirstCharacter, which keeps the rest as it is.
        /// </summary>
        public static string ToUpperFirstCharacter(this string str)
        {
            if (str.IsNullOrEmpty())
            {
                return str;
            }
            
            if (str.Length == 1)
            {
                return char.ToUpperInvariant(str[0]).ToString();
            }
            
            return char.ToUpperInvariant(str[0]) + str[1..].ToLowerInvariant();
        }

        /// <summary>
        /// Upper-cases only the first character and leaves the rest as it is, so "mandag d. 3. Marts"
        /// becomes "Mandag d. 3. Marts".
        /// </summary>
        public static string CapitalizeFirstCharacter(this string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }

            return char.ToUpper(str[0], CultureInfo) + str[1..];
        }

        public static string ShortenText(string text, int priority)
        {
            var openTag = $"@@{priority}@@";

            var openIndex = text.IndexOf(openTag, StringComparison.Ordinal);

            if (openIndex == -1)
                return text;

            var closingIndex = text.LastIndexOf(openTag, StringComparison.Ordinal);

            // A lone marker has equal first and last indexes and leaves the text unchanged.
            if (closingIndex == -1 || openIndex == closingIndex)
                return text;

            text = text.Remove(openIndex, (closingIndex - openIndex) + openTag.Length);

            return text;
        }

        public static string TrunctateText(string textToTruncate) => Regex.Replace(textToTruncate, "@@[0-9]@@", " ", RegexOptions.Multiline).Trim();

        /// <summary>
        /// Results are yielded lazily. The search restarts one position after each hit, so
        /// overlapping matches are reported: "aaa" searched for "aa" gives 0 and 1.
        /// </summary>
        public static IEnumerable<int> AllIndexesOf(this string str, string searchString, StringComparison? comparison = null)
        {
            var minIndex = str.IndexOf(searchString, comparison ?? StringComparison.Ordinal);
            while (minIndex != -1)
            {
                yield return minIndex;
                minIndex = str.IndexOf(searchString, minIndex + 1, comparison ?? StringComparison.Ordinal);
            }
        }

        public static string AddSelectedAccessibilityLabel(this string label, bool isSelected)
        {
            var currentLabel = label;
            var chosenString = "ACCESS_CHOSEN".Translate();
            var notChosenString = "ACCESS_NOT_CHOSEN".Translate();
            var selected = isSelected ? chosenString : notChosenString;
            
            if (currentLabel?.StartsWith(chosenString) == true)
            {
                // The extra 2 removes the ", " separator added below, so repeated calls swap the
                // prefix instead of stacking it.
                currentLabel = currentLabel?.Remove(0, chosenString.Length + 2);
            }
            else if (currentLabel?.StartsWith(notChosenString) == true)
            {
                currentLabel = currentLabel?.Remove(0, notChosenString.Length + 2);
            }

            // A null label yields just the prefix followed by ", ".
            currentLabel = $"{selected}, {currentLabel}";
           
            return currentLabel;
        }

        public static string GetStringBetweenTags(this string value, string startTag, string endTag)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            
            if (value.Contains(startTag) && value.Contains(endTag))
            {
                // Only the first start tag and the first end tag after it are used.
                var start = value.IndexOf(startTag, StringComparison.Ordinal) + startTag.Length;
                // The end tag is searched only after the start tag, so "x[a]y" with "[" and "]"
                // gives "a".
                var end = value.IndexOf(endTag, start, StringComparison.Ordinal);
                if (end == -1)
                {
                    return string.Empty;
                }
                return value.Substring(start, end - start);
            }

            return string.Empty;
        }

        public static bool IsNullOrEmpty(this string text)
        {
            return string.IsNullOrEmpty(text);
        }

        public static bool IsNotNullOrEmpty(this string text)
        {
            return !string.IsNullOrEmpty(text);
        }

        /// <summary>
        /// The portal role named by a role string from the server ("employee", "guardian", ...),
        /// ignoring case; Other for a string that names no role.
        /// </summary>
        public static Enums.PortalRole GetInstitutionRole(this string role)
        {
            return Enums.PortalRoleHelpers.ToPortalRoleEnum(role) ?? Enums.PortalRole.Other;
        }

        public static string GetTruncatedTextAtMaxLength(this string text, int maxLength)
        {
            if (string.IsNullOrEmpty(text) || text.Length <= maxLength)
            {
                return text;
            }

            // Trailing whitespace is trimmed before "...: " is appended, so the result can be up
            // to five characters longer than maxLength: "Hello world" at 6 gives "Hello...: ".
            return text[..maxLength].TrimEnd() + "...: ";
        }
    }
}
