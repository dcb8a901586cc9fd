using TellaRa.Enums.Messages;
using TellaRa.Models.MessageThreads.Argument;
using TellaRa.SQLiteData;
using TellaRa.ViewModels.Message.MessageFolders;
using TellaRa.ViewModels.MessageThreads;

namespace TellaRa.Models.MessageThreads
{
    // A subscription of a thread that is tied to an institution profile of a parent
    public class MessageThreadSubscription : ISubscriptionContainDraft
    {
        /// <summary>
        /// The "threadId" is supposed to return the ID of the subscription,
        /// but to keep the structure of old message systems, we unify both as 1 entities
        /// The subscriptionId will be stored in the ${Id} property. However, keeping
        /// the "rename" of "Id" to "ThreadId" property to not cause a snowball damage to the codebase
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// The date that you left this threads, always returns a value so we used the Nullable one for comparism uses
        /// </summary>
        public DateTime? LeaveTime { get; set; }

        public bool Muted { get; set; }

        public bool Marked { get; set; }

        public bool Read { get; set; }

        public bool Sensitive { get; set; }

        public string LastReadMessageId { get; set; }

        public string InstitutionCode { get; set; }

        public MessageParticipantDto Creator { get; set; }

        public MessageParticipantDto[] Recipients { get; set; }
        public List<MessageRegardingChildren> RegardingChildren { get; set; }
        public MessageThreadLatestMessage LatestMessage { get; set; }
        public string Subject { get; set; }
        public MessageDraft? MessageDraft { get; set; }
        /// <summary>
        /// Drafts are keyed by subscription id, so a draft belongs to one subscription and not to
        /// the whole thread.
        /// </summary>
        public long ThreadIdForDraft => Id; // subscriptionId

        public RecipientApiModel MailBoxOwner { get; set; }
        
        /// <summary>
        /// Folder the thread was listed under, kept client side.
        /// </summary>
        public IMessageFolderListItem CurrentFolder { get; set; }
        /// <summary>
        /// A separate field from Id; check which one a given request expects.
        /// </summary>
        public long SubscriptionId { get; set; }

        /// <summary>
        /// Set this property to true when a thread has been read
        /// on mobile (non-PWA), and has been deleted by someone
        /// else on moby. When this happens, sent back the read timestamp
        /// back to moby will be fail since the thread has been deleted, so
        /// this is to differentiate a "normal" read event, with read event
        /// due to thread/subscription has been deleted
        /// </summary>
        public bool IsThreadOrSubscriptionDeleted { get; set; }

        /// <summary>
        /// This is either CareSubscription, StaffMemberSubscription, or
        /// MailboxOwnerSubscription, used to check for possible unsubscription
        /// for unenrolled children since this is the data that we hold on
        /// the server
        /// </summary>
        public SubscriptionType SubscriptionType { get; set; }

        /// <summary>
        /// ${NumberOfBundleItems} determined how many threads inside a bundle
        /// (ie: a thread count, works both for a single thread and a bundle thread).
        /// This has been replaced by ${BundleId}
        /// </summary>
        public long? NumberOfBundleItems { get; set; }

        /// <summary>
        /// If not there, return null
        /// </summary>
        public long? ExtraRecipientsCount { get; set; }

        /// <summary>
        /// Bundle ID, if return null, or 0, means that this thread does not have a bundle
        /// </summary>
        public long? BundleId { get; set; }

        /// <summary>
        /// Links the thread to another entity, such as an event or vacation request reminder.
        /// </summary>
        public ThreadEntityLinkDto ThreadEntityLinkDto { get; set; }

        /// <summary>
        /// Perform deletion. Same to how ${NumberOfBundleItems} works, be for a single thread or
        /// multiple threads, conditionally determined by both ${BundleId} and ${ExtraRecipientsCount}
        /// </summary>
        public long? PrimarySubscriptionId { get; set; }
    }
}
