// Stand-in for Plugin.Fingerprint.Abstractions (not served here): the types the app's biometric
// unlock passes to and reads from the fingerprint plug-in.
namespace Plugin.Fingerprint.Abstractions
{
    public enum AuthenticationType
    {
        None,
        Fingerprint,
        Face
    }

    public enum FingerprintAuthenticationResultStatus
    {
        Unknown,
        Succeeded,
        FallbackRequested,
        Failed,
        Canceled,
        TooManyAttempts,
        UnknownError,
        NotAvailable,
        Denied
    }

    public class AuthenticationRequestConfiguration
    {
        public AuthenticationRequestConfiguration(string title, string reason)
        {
            Title = title;
            Reason = reason;
        }

        public string Title { get; }
        public string Reason { get; }
    }

    /// <summary>
    /// The plug-in's result also carries an ErrorMessage, which this stub lacks.
    /// </summary>
    public class FingerprintAuthenticationResult
    {
        public bool Authenticated => Status == FingerprintAuthenticationResultStatus.Succeeded;
        public FingerprintAuthenticationResultStatus Status { get; set; }
    }

    /// <summary>
    /// The plug-in's interface also has GetAvailabilityAsync, which this stub lacks.
    /// </summary>
    public interface IFingerprint
    {
        Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false);
        Task<AuthenticationType> GetAuthenticationTypeAsync();
        Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default);
    }
}
