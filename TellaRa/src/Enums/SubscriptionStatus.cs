namespace TellaRa.Enums
{
    /// <summary>
    /// Read state of a thread subscription; SubscriptionStatusHelper gives its API code.
    /// </summary>
    public enum SubscriptionStatus
    {
        Read,
        Unread
    }
}
