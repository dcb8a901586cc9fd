/*
 * Claims failed responses and successful responses without data, does nothing when handling them,
 * but still asks to be logged to the backend at Error level. Cancellations and timeouts are
 * excluded first.
 */
using System;
using System.Threading.Tasks;
using TellaRa.DTOs.Logging;
using TellaRa.Enums;
using TellaRa.Exceptions;
using TellaRa.Models.Web;

namespace TellaRa.ServiceManagers.ServiceHandling.ErrorHandlers
{
    public class SilentErrorHandler : IServiceHandler
    {
        public bool IsResponsible<T>(AulaServiceResponse<T> response)
        {
            if(response.IsExceptionOfType<TaskCanceledException>() || response.IsExceptionOfType<TimeoutException>())
            {
                return false;
            }
            
            // Unlike GenericErrorHandler, a response with Success true but null Data is also
            // claimed.
            return !response.Success || response.Data == null;
        }

        public Task Handle(AulaServiceResponse serviceResponse)
        {
            return Task.CompletedTask;
        }

        public bool ShouldLogToBackend()
        {
            return true;
        }

        public LogErrorAdditionalParameterDto GetLogErrorDto(AulaServiceResponse serviceResponse)
        {
            return new LogErrorAdditionalParameterDto(serviceResponse, LogLevel.Error, string.Empty);
        }
    }
}
