namespace TellaRa.Enums.Messages;

/// <summary>
/// Order matters if these are sent as numbers, so append new members rather than insert them.
/// </summary>
public enum BundledMessageType
{
    /// This flag is used when we want to initialize a flow from scratch, meaning that we don't have any information with regards to the counter side. This isn't used in the flow for now.
    IsRegularMessage,

    /// This flag is used when we want to initialize a new sub-thread from scratch. It will be sent on every reply on purpose in order to ensure that we initialize a new bundled message, since we have removed the threadId from the secondary request.
    FirstMessage,

    /// This flag is used whenever we want to continue on the thread within the current bundled thread. We'll be sending this, if we've got a threadId and a new bundle type.
    MiddleMessage,

    /// This flag is used whenever we want to close the current bundled thread. We'll be sending this, if we've got a threadId, and a new bundle type.
    LastMessage,

    /// Special message type for the creation of a bundled message primary entity.  Once this type has been passed through
    /// the create Message endpoint above, the endpoint will then need to have the use input all items from the sub thread they wish
    /// to bundle.  Please note once this is created all replies / any operations must be done with all the child thread ids.
    /// The generated primary message id which will be returned from this endpoint is the recipientInboxId.
    PrimaryMessage,

    /// Special message type for generating a secondary bundled item from both parents and staff message thread bundled item
    SecondaryMessage,

    /// Special message type for generating a secondary bundled item from both parents and staff message thread bundled item.  This must be used when the message is the last message of the combined parents and staff response.
    LastOfSecondaryMessage,

    /// A thread of a reply-to-creator bundle that holds one recipient's reply to the creator's message.
    RegularMessageReply,

    /// A thread of a reply-to-creator bundle where a recipient replied to all.
    RegularReplyToAll,

    /// A thread of a reply-to-creator bundle opened by the system notice that a recipient replied to all.
    SystemMessageRepliedToAll
}
