/*
 * Catch-all handler for any unsuccessful response that was not cancelled or timed out. It shows a
 * translated generic title and either a caller-supplied message or the default translated message,
 * without the contact code line.
 */
using System;
using System.Threading.Tasks;
using TellaRa.Models.Web;
using I18NPortable;

namespace TellaRa.ServiceManagers.ServiceHandling.ErrorHandlers
{
    public class GenericErrorHandler : BaseErrorHandler
    {
        private string _customFriendlyErrorMessage;

        public GenericErrorHandler() { }
        public GenericErrorHandler(string customFriendlyErrorMessage)
        {
            this._customFriendlyErrorMessage = customFriendlyErrorMessage;
        }

        protected override string FriendlyErrorTitle => "MOBILE_GENERIC_ERROR_TITLE".Translate().ToUpper();
        protected override string FriendlyErrorMessage => _customFriendlyErrorMessage ?? "MOBILE_GENERIC_ERROR_MESSAGE".Translate();

        protected override bool ShowContactMessage => false;

        /// <summary>
        /// Cancellations and timeouts are excluded first, so this handler never claims them; every
        /// other response with Success false is claimed.
        /// </summary>
        public override bool IsResponsible<T>(AulaServiceResponse<T> serviceResponse)
        {
            if (serviceResponse.IsExceptionOfType<TaskCanceledException>())
            {
                return false;
            }
            
            if (serviceResponse.IsExceptionOfType<TimeoutException>())
            {
                return false;
            }
            
            return !serviceResponse.Success;
        }

        public override bool ShouldLogToBackend()
        {
            return true;
        }
    }
}
