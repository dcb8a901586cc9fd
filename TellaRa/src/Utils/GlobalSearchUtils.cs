using System;
using I18NPortable;
using TellaRa.Enums.Search;

namespace TellaRa.Utils
{
    /// <summary>
    /// Converts between the global search's document type names and SearchResultItemType.
    /// </summary>
    public static class GlobalSearchUtils
    {
        /// <summary>
        /// The type named by a search document type from the server ("Profile", "thread", ...),
        /// ignoring case; None for a null or unknown name.
        /// </summary>
        public static SearchResultItemType GenerateSearchResultItemTypeFromString(string docType)
        {
            // Only member names count: a number such as "7" names no document type.
            foreach (var type in Enum.GetValues<SearchResultItemType>())
            {
                if (string.Equals(type.ToString(), docType, StringComparison.OrdinalIgnoreCase))
                {
                    return type;
                }
            }

            return SearchResultItemType.None;
        }

        /// <summary>
        /// The translated display name of a result type, e.g. "SEARCH_RESULT_TYPE_COMMON_FILE" for
        /// CommonFile.
        /// </summary>
        public static string StringFromSearchResultItemType(SearchResultItemType type)
        {
            var key = System.Text.RegularExpressions.Regex.Replace(type.ToString(), "(?<=[a-z])(?=[A-Z])", "_").ToUpperInvariant();
            return ("SEARCH_RESULT_TYPE_" + key).Translate();
        }

        /// <summary>
        /// The creator line of an event hit, worded as the secure documents' "by" line.
        /// </summary>
        public static string GenerateEventCreatorText(string creatorName)
        {
            return "SEARCH_CREATOR_BY_LABEL".Translate() + " " + creatorName;
        }
    }
}
