namespace TellaRa.Enums
{
    /// <summary>
    /// The operating system a device registers with.
    /// </summary>
    public enum Platform
    {
        Android,
        iOS
    }
}
