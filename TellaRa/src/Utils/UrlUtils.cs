using System;
using System.Net;
using System.Web;

namespace TellaRa.Utils
{
    public static class UrlUtils
    {
        /// <summary>
        /// Encodes a string so it is safe to use in a URL
        /// </summary>
        public static string UrlEncodeQuery(string query)
        {
            // Spaces become '+', matching form-style query encoding.
            return WebUtility.UrlEncode(query);
        }

        public static string UrlDecode(this string endcodedUrl)
        {
            // This decodes HTML entities such as "&amp;", not percent-escapes.
            return HttpUtility.HtmlDecode(endcodedUrl);
        }

        /// <summary>
        /// Will evaluate a string. If it is a valid URL, it will return true.
        /// If it is not a valid URL, it will return false.
        /// </summary>
        public static bool IsValidUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
                return false;

            // Relative URLs and schemes other than http and https, such as mailto or ftp, are
            // rejected.
            return Uri.TryCreate(url, UriKind.Absolute, out var result) 
                && (result.Scheme == Uri.UriSchemeHttp
                    || result.Scheme == Uri.UriSchemeHttps);
        }
    }
}
