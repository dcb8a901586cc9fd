/*
 * Shows a translated step-up dialog for any response with HTTP code 401, using the base message
 * rules, and does not log to the backend.
 */
using TellaRa.Models.Web;
using I18NPortable;

namespace TellaRa.ServiceManagers.ServiceHandling.ErrorHandlers
{
    public class StepUpNeededErrorHandler : BaseErrorHandler
    {
        public override bool IsResponsible<T>(AulaServiceResponse<T> serviceResponse)
        {
            // Only the HTTP code is checked, so every 401 is claimed whatever its backend or sub
            // code.
            return serviceResponse.Status.HttpCode == 401;
        }

        protected override string FriendlyErrorTitle => "MOBILE_STEP_UP_ERROR_TITLE".Translate().ToUpper();
        protected override string FriendlyErrorMessage => "MOBILE_STEP_UP_ERROR_MESSAGE".Translate();

        public override bool ShouldLogToBackend()
        {
            return false;
        }
    }
}
