namespace TellaRa.Enums
{
    /// <summary>
    /// The role a profile has in the portal. The server sends it lowercased ("employee"); the
    /// reverse lookup in ProfileMapper falls back to Other.
    /// </summary>
    public enum PortalRole
    {
        Other,
        Employee,
        Child,
        Guardian,
        Otp
    }
}
