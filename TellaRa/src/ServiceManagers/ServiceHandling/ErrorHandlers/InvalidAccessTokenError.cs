/*
 * Handles responses that show the access token is invalid or missing by signalling a logout
 * instead of showing a dialog. It claims three cases: HTTP 403 with backend code 20 and sub code
 * 9, a JSON serialization failure with the "AccessToken not found" message, or an
 * AulaMissingTokenException. The message and title overrides always return the logout texts, and
 * the response is not logged to the backend.
 */
using System.Threading.Tasks;
using TellaRa.Exceptions;
using TellaRa.Models.Web;
using TellaRa.Utils;
using TellaRa.Utils.MessagingCenter;
using I18NPortable;
using Newtonsoft.Json;

namespace TellaRa.ServiceManagers.ServiceHandling.ErrorHandlers
{
    public class InvalidAccessTokenError : BaseErrorHandler
    {
        protected override bool AlwaysShowFriendlyMessage => true;

        public override bool IsResponsible<T>(AulaServiceResponse<T> serviceResponse)
        {
            // All three codes must match; a 403 with other backend or sub codes is not claimed
            // here.
            var invalidAccessToken = serviceResponse?.Status?.HttpCode == 403 && serviceResponse?.Status?.BackendErrorCode == 20 && serviceResponse?.Status?.SubCode == 9;
            
            var accessTokenMissing = serviceResponse != null && serviceResponse.IsExceptionOfTypeWithMessage<JsonSerializationException>("AccessToken not found");

            var missingAccessToken = serviceResponse != null && serviceResponse.IsExceptionOfType<AulaMissingTokenException>();
            
            return invalidAccessToken || accessTokenMissing || missingAccessToken;
        }

        protected override string FriendlyErrorTitle => "MOBILE_GENERIC_ERROR_TITLE".Translate().ToUpper();
        protected override string FriendlyErrorMessage => "MOBILE_GENERIC_ERROR_MESSAGE_LOGOUT".Translate();

        protected override string OkString => "MOBILE_GENERIC_ERROR_MESSAGE_LOGOUT_OK".Translate().ToUpper();
        
        protected override string GetMessage(AulaServiceResponse serviceResponse)
        {
            return FriendlyErrorMessage;
        }
        
        protected override string GetTitle(AulaServiceResponse serviceResponse)
        {
            return FriendlyErrorTitle;
        }

        public override bool ShouldLogToBackend()
        {
            return false;
        }

        /// <summary>
        /// Replaces the base dialog. It notifies LoginMessagingCenter that a logout is needed, then
        /// prints debug details. Nothing is awaited, so the method completes synchronously, and the
        /// logout texts above apply only if ShowDialog is called directly.
        /// </summary>
        public override async Task Handle(AulaServiceResponse serviceResponse)
        {
            LoginMessagingCenter.NotifyLogoutNeededIfPinCodeView(this, true);

            DebugErrorUtils.PrintErrorMessage(serviceResponse);
        }
    }
}
