/*
 * Plain log record with no table attributes that holds the fields of one log event. These are
 * release and build, time, the API version, method, URL and codes of a call, a message and extra
 * info, exception and inner-exception type, message and stack trace, and the response body. Every
 * field except Time is a nullable string.
 */
using System;

namespace TellaRa.SQLiteData.Models.Logging
{
#nullable enable
    public class SQLiteLogItem
    {
        public string? Release { get; set; }

        public string? BuildNumber { get; set; }

        public DateTime Time { get; set; }

        public string? ApiVersion { get; set; }

        public string? UrlMethod { get; set; }

        public string? Url { get; set; }

        public string? UrlCode { get; set; }

        public string? HttpCode { get; set; }

        public string? ServerCode { get; set; }

        public string? ServerSubCode { get; set; }

        public string? Message { get; set; }

        public string? AdditionalInfo { get; set; }

        public string? AdditionalInfoObj { get; set; }

        public string? ExceptionType { get; set; }

        public string? ExceptionMessage { get; set; }

        public string? ExceptionStacktrace { get; set; }

        public string? InnerExceptionType { get; set; }

        public string? InnerExceptionMessage { get; set; }

        public string? InnerExceptionStacktrace { get; set; }

        public string? ResultBody { get; set; }
    }
}
