using System.Threading.Tasks;
using TellaRa.DTOs.Logging;
using TellaRa.Models.Web;

namespace TellaRa.ServiceManagers.ServiceHandling
{
    /// <summary>
    /// Handle exceptions or other errors from the backend service
    /// </summary>
    public interface IServiceHandler
    {
        /// <summary>
        /// Return true if this handler is responsible to handle the given exception
        /// </summary>
        bool IsResponsible<T>(AulaServiceResponse<T> serviceResponse);

        /// <summary>
        /// Handle the given exception
        /// </summary>
        Task Handle(AulaServiceResponse serviceResponse);

        /// <summary>
        /// Returns a boolean depending on whether an error should be logged to the backend
        /// </summary>
        /// <returns></returns>
        bool ShouldLogToBackend();

        /// <summary>
        /// Creates and returns a dto model that can be sent to the backend to log an error at the backend.
        /// </summary>
        /// <returns></returns>
        LogErrorAdditionalParameterDto GetLogErrorDto(AulaServiceResponse serviceResponse);
    }
}
