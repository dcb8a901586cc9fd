namespace TellaRa.Enums
{
    /// <summary>
    /// Kind of an entry in a thread, mapped from the API's type name by MessagesMapper. Each kind
    /// has its own bit, so a kind can be tested with HasFlag; MessageViewModel's mask
    /// (Message | Forward | AutoReply | MessageDeleted | MessageEdited = 1577) picks out the kinds
    /// shown as a message bubble, the others being system notices.
    /// </summary>
    [Flags]
    public enum MessageType
    {
        Message = 1,
        RecipientAdded = 2,
        RecipientsAdded = 4,
        Forward = 8,
        RecipientRemoved = 16,
        AutoReply = 32,
        RecipientsRemoved = 64,
        SystemReply = 128,
        SystemForward = 256,
        MessageDeleted = 512,
        MessageEdited = 1024,
        SystemForwardSingleMessage = 2048,
        Other = 4096,
        SystemSender = 65536
    }
}
