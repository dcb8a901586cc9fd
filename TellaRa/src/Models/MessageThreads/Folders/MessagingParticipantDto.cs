/*
 * Describes a messaging account participant as an IMessageRecipient. ShortName is not stored: it
 * echoes AnswerDirectlyName. ProfilePictureUrl reads the picture's Url, giving null when
 * ProfilePicture is null.
 */
using TellaRa.DTOs;
using TellaRa.Models.MessageThreads.Argument;
using TellaRa.Models.MessageThreads.Messages;

namespace TellaRa.Models.MessageThreads.Folders;

public class MessagingParticipantDto : IMessageRecipient
{
    public string AnswerDirectlyName { get; set; }

    public ProfilePictureDto ProfilePicture { get; set; }

    public string ShortName => AnswerDirectlyName;

    public RecipientApiModel MailBoxOwner { get; set; }

    public string FullName { get; set; }

    public string Metadata { get; set; }

    public string ProfilePictureUrl => ProfilePicture?.Url;
}
