using TellaRa.DTOs;
using TellaRa.Models.MessageThreads.Argument;
using TellaRa.Models.Messages;

namespace TellaRa.Models.MessageThreads.Messages;

/* The model that represents the returned objects when requesting a thread detail by its ID.
 * Unlike mojn, the back-end devs have created a compact model that attempts to create a more sudo
 * friendly format, that has lesser duplications
 */
public class MessagesInThreadDto
{
    /// <summary>
    /// A recipient inside thread detail; ProfilePictureUrl is null when no picture is set.
    /// </summary>
    public class RecipientDto : IMessageRecipient
    {
        public string LastReadMessageId { get; set; }

        public DateTime? LastReadTimeStamp { get; set; }

        public DateTime? LeaveTime { get; set; }

        public DateTime? DeletedAt { get; set; }

        public string FullName { get; set; }

        public string ShortName { get; set; }

        public RecipientApiModel MailBoxOwner { get; set; }

        public string Metadata { get; set; }
        public ProfilePictureDto ProfilePicture { get; set; }
        public string ProfilePictureUrl => ProfilePicture?.Url;
    }

    public long Id { get; set; }

    /// <summary>
    /// Kept apart from Messages, so it can be shown even when it falls outside the loaded page.
    /// </summary>
    public MessageDto FirstMessage { get; set; }

    public List<MessageDto> Messages { get; set; }

    /// <summary>
    /// IsMarked and Marked are separate fields; each is filled only if the JSON holds its name.
    /// </summary>
    public bool IsMarked { get; set; }

    public RecipientDto ThreadCreator { get; set; }

    public DateTime ThreadStartedDateTime { get; set; }

    public IEnumerable<RecipientDto> Recipients { get; set; }

    /// <summary>
    /// Together with Page this drives paging through the thread's messages.
    /// </summary>
    public bool MoreMessagesExist { get; set; }

    public int TotalMessageCount { get; set; }

    public int Page { get; set; }

    public string Subject { get; set; }

    public bool Muted { get; set; }

    public bool Marked { get; set; }

    public bool IsThreadForwarded { get; set; }

    public bool Sensitive { get; set; }

    public bool HasSecureDocuments { get; set; }

    /// <summary>
    /// The mailbox this detail view was loaded for, personal or common inbox.
    /// </summary>
    public RecipientApiModel MailboxOwner { get; set; }

    public ThreadEntityLinkDto ThreadEntityLinkDto { get; set; }

    public string FolderName { get; set; }
}
