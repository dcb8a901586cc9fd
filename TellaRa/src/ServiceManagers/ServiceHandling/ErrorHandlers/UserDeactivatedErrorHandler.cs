/*
 * Handles the deactivated-user response (backend code 10, HTTP 403, sub code 33) by opening a
 * simple information page titled with the translated profile label, instead of showing a dialog.
 * It is not logged to the backend, though GetLogErrorDto still builds a Warning entry for callers
 * that ask.
 */
using System.Threading.Tasks;
using TellaRa.DTOs.Logging;
using TellaRa.Enums;
using TellaRa.Extensions;
using TellaRa.Interfaces;
using TellaRa.Models.Web;
using CommonServiceLocator;
using I18NPortable;

namespace TellaRa.ServiceManagers.ServiceHandling.ErrorHandlers
{
    public class UserDeactivatedErrorHandler : BaseErrorHandler
    {
        public override bool IsResponsible<T>(AulaServiceResponse<T> serviceResponse)
        {
            // All three codes must match, so a 403 without backend code 10 and sub code 33 is not
            // claimed here.
            return serviceResponse.Status.BackendErrorCode == 10 && serviceResponse.Status.HttpCode == 403 && serviceResponse?.Status?.SubCode == 33;
        }

        protected override string FriendlyErrorTitle => "PROFILE_LABEL".Translate().ToUpper();
        protected override string FriendlyErrorMessage => "MOBILE_USER_DEACTIVATED_ERROR_MESSAGE".Translate();

        public override bool ShouldLogToBackend()
        {
            return false;
        }

        public override async Task Handle(AulaServiceResponse serviceResponse)
        {
            await ServiceLocator.Current.GetInstance<ISimpleInfoPage>().OpenSimplePage(FriendlyErrorTitle, FriendlyErrorMessage);
        }

        /// <summary>
        /// Follows the same pattern as UnauthorizedErrorHandler: the base Error entry is lowered to
        /// Warning and given a fixed message ending in the exception type or "Unknown".
        /// </summary>
        public override LogErrorAdditionalParameterDto GetLogErrorDto(AulaServiceResponse serviceResponse)
        {
            var defaultLogDto = base.GetLogErrorDto(serviceResponse);
            defaultLogDto.LogLevel = LogLevel.Warning;
            defaultLogDto.Message = $"User has been deactivated.Exception: {defaultLogDto.Exception?.Type ?? "Unknown"}";

            return defaultLogDto;
        }
    }
}
