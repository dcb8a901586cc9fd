/*
 * When the response carries sub code 23, logs the user out through the cross-platform logout
 * service, with no dialog and no backend logging.
 */
using System.Threading.Tasks;
using TellaRa.Models.Web;
using TellaRa.Services.CrossPlatform;
using CommonServiceLocator;

namespace TellaRa.ServiceManagers.ServiceHandling.ErrorHandlers
{
    public class SessionExpiredErrorHandler : BaseErrorHandler
    {
        public override bool IsResponsible<T>(AulaServiceResponse<T> serviceResponse)
        {
            return serviceResponse != null && serviceResponse.Status?.SubCode == 23;
        }

        public override bool ShouldLogToBackend()
        {
            return false;
        }

        /// <summary>
        /// LogOut is called directly and a completed task is returned, so neither the base dialog
        /// nor the debug print runs.
        /// </summary>
        public override Task Handle(AulaServiceResponse serviceResponse)
        {
            ServiceLocator.Current.GetInstance<ICrossPlatformLogOutService>().LogOut();
            return Task.FromResult<object>(null);
        }
    }
}
