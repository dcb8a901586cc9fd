/*
 * Gathers context for one log entry: build, release, OS and device details, API version and local
 * time. When built from a service response, it also holds the trace, message, HTTP and backend
 * codes, URL, failing body and exception. The parameterless constructor fills only the build part.
 * The response constructor runs InitCommon, which sets build data, then the level, then the
 * response details. ToString condenses the entry into one line of text.
 */
using System;
using TellaRa.Configuration;
using TellaRa.Enums;
using TellaRa.Models.Web;
using TellaRa.Services.CrossPlatform;
using CommonServiceLocator;
using Microsoft.Maui.Devices;

namespace TellaRa.DTOs.Logging
{
    public class LogErrorAdditionalParameterDto
    {
        public string Release { get; set; }
        public string BuildNumber { get; set; }
        public string OSVersion { get; set; }
        public string DeviceDescription { get; set; }

        public string ApiVersion { get; set; }
        public string ApiTransactionTrace { get; set; }
        public LogLevel LogLevel { get; set; }
        public DateTime Time { get; set; }
        public string Message { get; set; }
        public string AdditionalInfo { get; set; }
        public object AdditionalInfoObj { get; set; }

        public LogErrorExceptionDto Exception { get; set; }
        public LogErrorServerResponseDto ServerResponse { get; set; }
        public LogErrorProfileDto ProfileData { get; set; }

        public int? DeviceDbID { get; set; }

        public LogErrorAdditionalParameterDto()
        {
            SetBuildInformation();
        }

        public LogErrorAdditionalParameterDto(AulaServiceResponse responseToLog, LogLevel logLevel, string additionalInfo)
        {
            InitCommon(responseToLog, logLevel);

            AdditionalInfo = additionalInfo;
            // Error HTML from the response is appended with no separator. For example,
            // additionalInfo "ctx" and HTML "<p>x</p>" give "ctx<p>x</p>". With a null
            // additionalInfo, the HTML alone is kept.
            if (!string.IsNullOrEmpty(responseToLog?.Status?.HtmlContentIfError))
                AdditionalInfo = additionalInfo != null ? additionalInfo + responseToLog.Status.HtmlContentIfError : responseToLog.Status.HtmlContentIfError;
        }

        private void InitCommon(AulaServiceResponse responseToLog, LogLevel logLevel)
        {
            // Build information must come first because it resets LogLevel to Debug. Setting the
            // level afterwards keeps the caller's value.
            SetBuildInformation();

            LogLevel = logLevel;

            SetAulaServiceResponse(responseToLog);
        }

        /// <summary>
        /// Can be called on its own to attach a response to an existing entry. responseToLog and
        /// its Status must not be null, since the trace read and the HTTP check below dereference
        /// them directly.
        /// </summary>
        public void SetAulaServiceResponse(AulaServiceResponse responseToLog)
        {
            ApiTransactionTrace = responseToLog.ApiTransactionTrace;

            Message = responseToLog.ToBackendLogString();

            ServerResponse = new LogErrorServerResponseDto
            {
                HttpCode = responseToLog?.Status?.HttpCode.ToString(),
                ServerCode = responseToLog?.Status?.BackendErrorCode.ToString(),
                ServerSubCode = responseToLog?.Status?.SubCode.ToString(),
                UrlCode = responseToLog?.Url?.UrlCode.ToString(),
                UrlMethod = responseToLog?.Url?.MethodFromUrl,
                Url = responseToLog?.Url?.Url,
            };

            // Response bodies are kept only for HTTP codes other than 200.
            if (responseToLog.Status.HttpCode != 200)
            {
                ServerResponse.ResultBody = responseToLog.ResultBody;
            }

            if(responseToLog?.Status?.Exception != null)
            {
                Exception = new LogErrorExceptionDto(responseToLog.Status.Exception);
            }
        }

        private void SetBuildInformation()
        {
            ApiVersion = Conf.API_VERSION.ToString();
            // Debug is the level unless a caller sets another one afterwards.
            LogLevel = LogLevel.Debug;
            // This is the device's local time, not UTC.
            Time = DateTime.Now;

            try
            {
                var service = ServiceLocator.Current.GetInstance<IConfigureDeviceService>();

                Release = service?.CurrentReleaseVersion() ?? string.Empty;
                BuildNumber = service?.CurrentBuildNumber() ?? string.Empty;
                OSVersion = service?.GetOSVersion();
                DeviceDescription = service?.GetDeviceDescription() ?? string.Empty;
            }
            catch
            {
                // We cannot log all errors, so just swallow it: the device service isn't always available
            }
        }

        public override string ToString()
        {
            // Example: level Error, message "timeout", method GET, HTTP code 500 and a
            // TimeoutException give "LOG [Error]: timeout - GET failed with HttpStatus 500 -
            // (TimeoutException) " followed by the exception message.
            var s = "LOG [" + LogLevel.ToString() + "]: " + Message;
            if (ServerResponse != null)
                s += " - " + ServerResponse.UrlMethod + " failed with HttpStatus " + ServerResponse.HttpCode;
                
            if (Exception != null)
                s += " - (" + Exception.Type + ") " + Exception.Message;
            return s;
        }
    }
}
