/*
 * Describes a message recipient by full and short names, mailbox owner, metadata and picture url.
 */
using TellaRa.Models.MessageThreads.Argument;

namespace TellaRa.Models.MessageThreads.Messages;

public interface IMessageRecipient
{
    string FullName { get; }

    string ShortName { get; }

    RecipientApiModel MailBoxOwner { get; }

    string Metadata { get; }

    string ProfilePictureUrl { get; }
}
