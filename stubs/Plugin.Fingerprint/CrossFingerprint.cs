// Stand-in for Plugin.Fingerprint (not served here). Biometrics are a device feature that this
// machine does not have, so the stand-in always answers that no sensor is available.
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        public static IFingerprint Current { get; } = new UnavailableFingerprint();

        /// <summary>Takes the resolver of the current activity, which the device prompt would be shown on.</summary>
        public static void SetCurrentActivityResolver(Func<object> resolver)
        {
            ActivityResolver = resolver;
        }

        private static Func<object> ActivityResolver { get; set; }

        private class UnavailableFingerprint : IFingerprint
        {
            public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false) => Task.FromResult(false);

            public Task<AuthenticationType> GetAuthenticationTypeAsync() => Task.FromResult(AuthenticationType.None);

            public Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default)
                => Task.FromResult(new FingerprintAuthenticationResult { Status = FingerprintAuthenticationResultStatus.NotAvailable });
        }
    }
}
