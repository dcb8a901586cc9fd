namespace TellaRa.Enums.BioAuth
{
    /// <summary>
    /// Outcome of a fingerprint or face sign-in: approved, declined by the user, declined although
    /// the device supports it, or not possible (no sensor, nothing enrolled, locked out).
    /// </summary>
    public enum BioAuthStatus
    {
        BIOAUTH_APPROVED,
        BIOAUTH_DENIED,
        BIOAUTH_DENIED_SUPPORTED,
        BIOAUTH_PROBLEM
    }
}
