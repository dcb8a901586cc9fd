/*
 * Checks whether the backend is reachable and turns the answer into a bool: outage-type failures
 * are forced to false and shown to the user, while any other outcome is handled silently.
 */
namespace TellaRa.ServiceManagers
{
    using Models.Web;
    using ServiceHandling.ErrorHandlers.CustomExceptions;
    using Services.Web;

    public class IsAliveServiceManager : GenericServiceManager<IsAliveService>
    {
        public IsAliveServiceManager() : base(new IsAliveService())
        {
        }

        public async Task<bool> AulaIsAlive()
        {
            AulaServiceResponse<bool> response = await Service.AulaIsAlive();

            // Maintenance, down and HttpRequestException failures count as not alive; Data is set
            // to false before the error is shown, so the method returns false.
            if (response != null &&
                (
                    response.IsExceptionOfType<AulaMaintenanceException>()
                    || response.IsExceptionOfType<AulaIsDownException>()
                    || response.IsExceptionOfType<HttpRequestException>()
                )
            )
            {
                response.Data = false;
                await HandleResponseShowError(response);
            }
            else
            {
                await HandleResponseIgnoreError(response);
            }

            // A null response is treated as alive and gives true; otherwise Data is returned as it
            // stands.
            return response?.Data ?? true;
        }
    }
}
