namespace TellaRa.Services.CrossPlatform
{
    /// <summary>
    /// An error the platform reported for a request to it, e.g. asking for notification rights.
    /// </summary>
    public class PlatformError
    {
        public PlatformError(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }
}
