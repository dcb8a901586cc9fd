namespace TellaRa.Enums
{
    /// <summary>
    /// How a recipient relates to the user; anything not listed shows as Others.
    /// </summary>
    public enum UserRelationType
    {
        Others,
        Child,
        Guardian,
        Teacher,
        Otp
    }
}
