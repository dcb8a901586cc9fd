/*
 * Handles HTTP request failures whose exception carries the "Cannot write more bytes to the
 * buffer" message. It shows a fixed Danish warning or a caller-supplied message.
 * AlwaysShowFriendlyMessage keeps the Staging debug text out, and ShowContactMessage is off, so
 * the user sees only that message; the failure is still logged to the backend.
 */
using System.Net.Http;
using TellaRa.Models.Web;

namespace TellaRa.ServiceManagers.ServiceHandling.ErrorHandlers
{
    public class HeavyLoadingErrorHandler : BaseErrorHandler
    {
        private string _customFriendlyErrorMessage;

        public HeavyLoadingErrorHandler(){}
        public HeavyLoadingErrorHandler(string customFriendlyErrorMessage)
        {
            this._customFriendlyErrorMessage = customFriendlyErrorMessage;
        }

        public override bool IsResponsible<T>(AulaServiceResponse<T> serviceResponse)
        {
            return serviceResponse.IsExceptionOfTypeWithMessage<HttpRequestException>("Cannot write more bytes to the buffer");
        }

        protected override bool ShowContactMessage => false;
        protected override string FriendlyErrorTitle => "Advarsel";
        protected override string FriendlyErrorMessage => _customFriendlyErrorMessage ?? "Der skete en fejl: Der er for meget data til at det kan håndteres.";

        public override bool ShouldLogToBackend()
        {
            return true;
        }

        protected override bool AlwaysShowFriendlyMessage => true;
    }
}
