namespace TellaRa.Helper
{
    /// <summary>
    /// Marks a messaging request that acts on behalf of a mailbox owner (the user or a common
    /// inbox).
    /// </summary>
    public interface IMessagingRequestRequireOwner
    {
    }
}
