using TellaRa.Models.Web;
using TellaRa.ServiceManagers.ServiceHandling.ErrorHandlers;
using I18NPortable;

namespace TellaRa.Models.Common.Api.Files
{
    /// <summary>
    /// Handles a download the server refuses (401 or 403): the file is gone or the user may no
    /// longer see it.
    /// </summary>
    public class UnauthorizedDownloadFileErrorHandler : UnauthorizedErrorHandler
    {
        public override bool IsResponsible<T>(AulaServiceResponse<T> serviceResponse)
        {
            return serviceResponse.Status?.HttpCode == 401 || serviceResponse.Status?.HttpCode == 403;
        }

        protected override string FriendlyErrorMessage => "SUCCESS_TOAST_FILE_DOWNLOAD_FAILED".Translate();

        protected override bool ShowContactMessage => false;
    }
}
