namespace TellaRa.Models.MessageThreads.Argument
{
    /// <summary>
    /// Marks a messaging request that acts on behalf of a mailbox owner (the user's own inbox or
    /// a common inbox).
    /// </summary>
    public interface IMessagingRequestRequireOwner
    {
    }
}
