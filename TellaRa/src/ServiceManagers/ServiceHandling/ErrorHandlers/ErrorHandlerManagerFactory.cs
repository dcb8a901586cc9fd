
namespace TellaRa.ServiceManagers.ServiceHandling.ErrorHandlers
{
    /// <summary>
    /// The two handler chains of GenericServiceManager. The full chain shows the most specific
    /// dialog for a failure and ends with the generic one; the silent chain still logs out on an
    /// expired session but shows nothing else.
    /// </summary>
    public static class ErrorHandlerManagerFactory
    {
        public static ServiceHandlerManager FullServiceManager { get; } = new ServiceHandlerManager(
            new SessionExpiredErrorHandler(),
            new UserDeactivatedErrorHandler(),
            new InvalidAccessTokenError(),
            new StepUpNeededErrorHandler(),
            new UnauthorizedErrorHandler(),
            new NoNetworkErrorHandler(),
            new HeavyLoadingErrorHandler(),
            new HttpRequestErrorHandler(),
            new GenericErrorHandler());

        public static ServiceHandlerManager SilentFailServiceHandlerManager { get; } = new ServiceHandlerManager(
            new SessionExpiredErrorHandler(),
            new SilentErrorHandler());
    }
}
