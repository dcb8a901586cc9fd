/*
 * Shows the constructor's message as a success toast when placed in a ServiceHandlerManager chain.
 * It claims only successful responses that carry no exception. It never asks to be logged to the
 * backend.
 */
using System.Threading.Tasks;
using TellaRa.CustomViews.AulaToast;
using TellaRa.DTOs.Logging;
using TellaRa.Models.Web;
using TellaRa.Services.CrossPlatform;
using CommonServiceLocator;

namespace TellaRa.ServiceManagers.ServiceHandling.ServiceHandler
{
    /// <summary>
    /// Shows the given message as a success toast when the call succeeded; failures are left to
    /// the error handlers.
    /// </summary>
    public class SuccessToastServiceHandler : IServiceHandler
    {
        private readonly string _message;

        public SuccessToastServiceHandler(string message)
        {
            _message = message;
        }

        public bool IsResponsible<T>(AulaServiceResponse<T> serviceResponse)
        {
            // A null response, a failed one, or a success carrying an exception is not claimed, so
            // the manager moves on to the next handler.
            return serviceResponse != null && serviceResponse.Success && serviceResponse.Status.Exception == null;
        }

        public Task Handle(AulaServiceResponse serviceResponse)
        {
            // The dialog service is resolved on every call, so ServiceLocator.Current must be set
            // before a successful response arrives.
            ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().ShowToast(_message, AulaToastType.Success);
            return Task.CompletedTask;
        }

        public bool ShouldLogToBackend()
        {
            // False means ServiceHandlerManager skips LogToBackend for this handler and never asks
            // it for a log DTO.
            return false;
        }

        public LogErrorAdditionalParameterDto GetLogErrorDto(AulaServiceResponse serviceResponse)
        {
            return null;
        }
    }
}
