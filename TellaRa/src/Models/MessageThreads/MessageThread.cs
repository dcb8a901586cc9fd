/*
 * Models a message thread's header: start time, subject, sensitivity, step-up flag, creator,
 * forwarding flag and other recipients. ThreadId is a string here. The nested
 * SimpleMessageThreadSubscription keeps only display name, relation and short name for each
 * recipient.
 */
using TellaRa.Enums;
using TellaRa.Models.Users;

namespace TellaRa.Models.MessageThreads;

public class MessageThread
{
    public DateTime StartedDateTime { get; set; }

    public string Subject { get; set; }

    public bool RequiredStepUp { get; set; }

    public SensitivityLevel SensitivityLevel { get; set; }

    /// <summary>
    /// Person who created this thread
    /// </summary>
    public User Creator { get; set; }

    public IList<SimpleMessageThreadSubscription> OtherRecipients { get; set; }

    public string ThreadId { get; set; }

    public bool IsForwarded { get; set; }

    public class SimpleMessageThreadSubscription
    {
        public string DisplayName { get; set; }

        public string Relation { get; set; }

        public string ShortName { get; set; }
    }
}
