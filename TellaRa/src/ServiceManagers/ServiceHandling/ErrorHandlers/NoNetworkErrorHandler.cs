/*
 * Handles responses with HTTP code 750 while the device does not report internet access. It shows
 * a fixed Danish offline dialog whose button reads "Prøv igen", with no debug or contact text, and
 * does not log to the backend.
 */
using Microsoft.Maui.ApplicationModel;
using TellaRa.Models.Web;
using Microsoft.Maui.Networking;

namespace TellaRa.ServiceManagers.ServiceHandling.ErrorHandlers
{
    public class NoNetworkErrorHandler : BaseErrorHandler
    {
        protected override bool AlwaysShowFriendlyMessage => true;

        public override bool IsResponsible<T>(AulaServiceResponse<T> serviceResponse)
        {
            // The initial None is always replaced, either by the platform value or by Internet
            // when the connectivity check is unsupported. In the unsupported case the handler
            // declines rather than claiming a 750 it cannot confirm.
            NetworkAccess networkAccess = NetworkAccess.None;
            
            try
            {
                networkAccess = Connectivity.NetworkAccess;
            }
            catch (FeatureNotSupportedException)
            {
                networkAccess = NetworkAccess.Internet;
            }
            catch (System.NotImplementedException)
            {
                networkAccess = NetworkAccess.Internet;
            }
            
            // Both conditions are needed: a 750 while Internet is reported, or any other code
            // while offline, is not claimed here.
            return (serviceResponse?.Status?.HttpCode == 750) && networkAccess != NetworkAccess.Internet;
        }
        
        protected override string OkString => "Prøv igen";
        protected override string FriendlyErrorTitle => "Advarsel";
        protected override string FriendlyErrorMessage => "Der er ikke forbindelse til internettet. Aula App'en skal have forbindelse til internettet for at fungere.";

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

        protected override bool ShowContactMessage => false;
    }
}
