/*
 * Describes one thread participant: mailbox owner, names, metadata, picture, and the last message
 * read with an optional timestamp. Here ShortName is a stored value.
 */
using TellaRa.DTOs;
using TellaRa.Models.MessageThreads.Argument;

namespace TellaRa.Models.MessageThreads;

public class MessageParticipantDto
{
    public RecipientApiModel MailBoxOwner { get; set; }

    public string FullName { get; set; }

    public string Metadata { get; set; }

    // This is actually the message's BroadcastId
    public string LastReadMessageId { get; set; }

    public DateTime? LastReadMessageTimestamp { get; set; }

    public string ShortName { get; set; }

    public ProfilePictureDto ProfilePicture { get; set; }
}
