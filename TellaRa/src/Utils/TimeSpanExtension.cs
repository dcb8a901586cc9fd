using System;
using System.Collections.Generic;
using System.Linq;
using I18NPortable;

namespace TellaRa.Utils
{
    public static class TimeSpanExtension
    {
        /// <summary>
        /// Converts a TimeSpan to a readable string with full words instead of abbreviations.
        /// Days, Hours and Minutes are only included if they are greater than zero.
        /// The last part is separated from the others using the word "and"
        /// </summary>
        public static string ToReadableString(this TimeSpan span)
        {
            // Seconds, milliseconds and whole weeks beyond the Days count are ignored; a span
            // under one minute, or a negative span, gives an empty string.
            var parts = new List<string>();

            // Each unit uses the TimeSpan component, not the total, so 1 day 3 hours 5 minutes
            // yields "1 day, 3 hours and 5 minutes".
            if (span.Days > 0)
            {
                var dayWord = span.Days == 1 ? "DAY_SINGULAR".Translate() : "DAY_PLURAL".Translate();
                parts.Add($"{span.Days} {dayWord}");
            }

            if (span.Hours > 0)
            {
                var hourWord = span.Hours == 1 ? "HOUR_SINGULAR".Translate() : "HOUR_PLURAL".Translate();
                parts.Add($"{span.Hours} {hourWord}");
            }

            if (span.Minutes > 0)
            {
                var minuteWord = span.Minutes == 1 ? "MINUTE_SINGULAR".Translate() : "MINUTE_PLURAL".Translate();
                parts.Add($"{span.Minutes} {minuteWord}");
            }

            // With one part there is no separator and the result is returned unchanged.
            var result = string.Join(", ", parts);

            // Only the last separator is replaced, so three parts become "a, b and c" and two
            // parts "a and b".
            var lastCommaIndex = result.LastIndexOf(", ", StringComparison.Ordinal);
            if (lastCommaIndex != -1)
            {
                return string.Concat(result.AsSpan(0, lastCommaIndex),
                    " " + "AND".Translate() + " ",
                    result.AsSpan(lastCommaIndex + 2));
            }

            return result;
        }
    }
}
