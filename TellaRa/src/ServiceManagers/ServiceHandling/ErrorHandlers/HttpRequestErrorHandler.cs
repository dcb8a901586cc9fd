/*
 * Handles connection failures with a fixed Danish connection warning, or shows nothing when built
 * as silent. It claims a response in three cases: an HttpRequestException wrapping a WebException,
 * a WebException with the socket-not-connected message, or an HttpRequestException with the
 * unknown-host message.
 */
using System.Net.Http;
using System.Threading.Tasks;
using TellaRa.Models.Web;

namespace TellaRa.ServiceManagers.ServiceHandling.ErrorHandlers
{
    public class HttpRequestErrorHandler : BaseErrorHandler
    {
        /// <summary>
        /// Set only through the bool constructor; when true, Handle skips both the dialog and the
        /// debug print.
        /// </summary>
        private bool _silent;
        private string _customFriendlyErrorMessage;

        public HttpRequestErrorHandler() { }
        public HttpRequestErrorHandler(bool silent = false)
        {
            this._silent = silent;
        }
        public HttpRequestErrorHandler(string customFriendlyErrorMessage)
        {
            this._customFriendlyErrorMessage = customFriendlyErrorMessage;
        }

        public override bool IsResponsible<T>(AulaServiceResponse<T> serviceResponse)
        {
            // Other HttpRequestExceptions are not claimed unless their message matches the
            // unknown-host text below.
            var socket = serviceResponse.IsExceptionOfType<HttpRequestException>() && serviceResponse?.Status?.Exception?.InnerException is System.Net.WebException;
            var socketException = serviceResponse.IsExceptionOfTypeWithMessage<System.Net.WebException>("The socket is not connected");

            var noHost = serviceResponse != null && serviceResponse.IsExceptionOfTypeWithMessage<HttpRequestException>("No such host is known");

            return socketException || socket || noHost;
        }

        protected override string FriendlyErrorTitle => "Advarsel";
        protected override string FriendlyErrorMessage => _customFriendlyErrorMessage ?? "Der ser ud til at være problemer med forbindelsen. Prøv igen senere.";

        public override bool ShouldLogToBackend()
        {
            return true;
        }

        /// <summary>
        /// In silent mode, an already completed task is returned and the caller continues with no
        /// visible output; otherwise the base shows the dialog and prints the details.
        /// </summary>
        public override Task Handle(AulaServiceResponse serviceResponse)
        {
            if (_silent)
            {
                return Task.FromResult<object>(null);
            }

            return base.Handle(serviceResponse);
        }

        protected override bool AlwaysShowFriendlyMessage => true;

        protected override bool ShowContactMessage => false;
    }
}
