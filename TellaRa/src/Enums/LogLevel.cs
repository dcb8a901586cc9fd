namespace TellaRa.Enums
{
    /// <summary>
    /// Severity of a log entry, lowest first; the stored LogItem keeps it as its number.
    /// </summary>
    public enum LogLevel
    {
        Verbose,
        Debug,
        Info,
        Warning,
        Error,
        Critical
    }
}
