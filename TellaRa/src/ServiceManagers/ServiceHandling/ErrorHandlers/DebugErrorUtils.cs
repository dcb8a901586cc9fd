/*
 * Builds diagnostic strings from failed service responses. It produces a full log line with URL,
 * HTTP code, message and exception details, and a short code built from the HTTP status, API
 * version and URL code, which BaseErrorHandler appends for the user.
 */
using System;
using System.Net.Http;
using TellaRa.Configuration;
using TellaRa.Exceptions;
using TellaRa.Extensions;
using TellaRa.Models.Web;
using Newtonsoft.Json;

namespace TellaRa.ServiceManagers.ServiceHandling.ErrorHandlers
{
    public static class DebugErrorUtils
    {
        /// <summary>
        /// Returns one of three forms. JSON parse failures report the exception message and stack
        /// trace. Responses with an HTTP code other than -1, or with any exception, report the code
        /// and message plus outer and inner exception details. Everything else ends with "with no
        /// exception". An HttpCode of -1 is treated like no code, as in ErrorVersionString.
        /// </summary>
        public static string BuildLogMessage(AulaServiceResponse response)
        {
            var errorMessage = "Service call failed (" + response.Url?.Url + ")";

            if (response.IsExceptionOfType<JsonException>())
            {
                return "JsonException: " + errorMessage + " with a parsing exception: "+response.Status.Exception.Message + ". Stacktrace: " + response.Status.Exception.StackTrace; 
            } 
            
            if (response.Status.HttpCode != -1 || response.Status.Exception != null)
            {
                var result = errorMessage + " with status code " + response.Status.HttpCode + " and message: '" +
                             response.Status.Message + "'";

                if (response.Status.Exception != null)
                {
                    var exceptionInfo = ExceptionString(response?.Status?.Exception);
                    result += " - " + exceptionInfo;

                    result += ExceptionString(response?.Status?.Exception?.InnerException, true);
                }

                return result;
            }

            return errorMessage + " with no exception";
        }


        /// <summary>
        /// Returns an empty string for null, so the inner exception part simply vanishes when there
        /// is none. For a WebException, the numeric WebExceptionStatus is appended to the message
        /// in the form " (status: n)".
        /// </summary>
        public static string ExceptionString(Exception e, bool inner = false)
        {
            if (e == null)
            {
                return "";
            }

            var exceptionType = e.GetType().Name;
            var exceptionName = inner ? "Inner Exception" : "Exception";
            var exceptionMessage = e.Message;

            if (e is System.Net.WebException w)
            {
                exceptionMessage += " (status: " + (int) w.Status + ")";
            }

            return " - " + exceptionName + " (" + exceptionType + "): " + exceptionMessage + ". " + e.StackTrace;
        }

        public static void PrintErrorMessage(AulaServiceResponse response)
        {
            if (response == null)
            {
                return;
            }
        
            var body = response.RequestBody;
        
            var httpRequestException = response.IsExceptionOfType<HttpRequestException>();
            
        }

        /// <summary>
        /// Builds a code such as "C500-V" plus the API version, "-S" and the URL code. The C part
        /// is left out when HttpCode is -1, and the S part is left out when there is no URL, so the
        /// shortest result is "V", the version and a trailing "-".
        /// </summary>
        public static string ErrorVersionString(AulaServiceResponse response)
        {
            var feedbackString = "";

            if (response.Status.HttpCode != -1)
            {
                feedbackString = "C" + response.Status.HttpCode + "-";
            }

            feedbackString += "V" + Conf.API_VERSION + "-";

            if (response.Url != null)
            {
                feedbackString += "S" + response.Url.UrlCode;
            }

            return feedbackString;
        }
    }
}
