/*
 * Handles any HTTP 403 response with a translated unauthorized dialog and logs it to the backend
 * at Warning level with a fixed explanatory message.
 */
using TellaRa.DTOs.Logging;
using TellaRa.Enums;
using TellaRa.Models.Web;
using I18NPortable;

namespace TellaRa.ServiceManagers.ServiceHandling.ErrorHandlers
{
    public class UnauthorizedErrorHandler : BaseErrorHandler
    {
        public override bool IsResponsible<T>(AulaServiceResponse<T> serviceResponse)
        {
            return serviceResponse.Status.HttpCode == 403;
        }

        protected override string FriendlyErrorTitle => "MOBILE_UNAUTHORIZED_ERROR_TITLE".Translate().ToUpper();
        protected override string FriendlyErrorMessage => "MOBILE_UNAUTHORIZED_ERROR_MESSAGE".Translate();

        public override bool ShouldLogToBackend()
        {
            return true;
        }

        /// <summary>
        /// Starts from the base Error entry and changes only the level and the message. The message
        /// ends with the exception type from the base entry, or "Unknown" when it has none.
        /// </summary>
        public override LogErrorAdditionalParameterDto GetLogErrorDto(AulaServiceResponse serviceResponse)
        {
            var defaultLogDto = base.GetLogErrorDto(serviceResponse);
            defaultLogDto.LogLevel = LogLevel.Warning;
            defaultLogDto.Message = $"Service call failed in the client after receiving the response probably because resource does not exist, url has expired or access was rejected by server. Exception: {defaultLogDto.Exception?.Type ?? "Unknown"}";

            return defaultLogDto;
        }
    }
}
