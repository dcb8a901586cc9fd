namespace TellaRa.ServiceManagers.ServiceHandling.ErrorHandlers
{
    public static class ErrorHandlerExtensions
    {
        /// <summary>The handler that shows the generic error message for a failed call.</summary>
        public static IServiceHandler GenericErrorHandler() => new GenericErrorHandler();
    }
}
