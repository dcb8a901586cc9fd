namespace TellaRa.CustomViews.AulaToast
{
    /// <summary>
    /// The look of a toast: a confirmation, a warning or an error.
    /// </summary>
    public enum AulaToastType
    {
        Success,
        Warning,
        Error
    }
}
