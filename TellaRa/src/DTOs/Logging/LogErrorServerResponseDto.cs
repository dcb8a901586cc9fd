/*
 * HTTP request and response details for a log entry, all stored as strings. ResultBody is set only
 * for non-200 responses.
 */
namespace TellaRa.DTOs.Logging
{
    public class LogErrorServerResponseDto
    {
        public string Url { get; set; }
        public string UrlMethod { get; set; }
        public string UrlCode { get; set; }
        public string HttpCode { get; set; }
        public string ServerCode { get; set; }
        public string ServerSubCode { get; set; }
        public string ResultBody { get; set; }
    }
}
