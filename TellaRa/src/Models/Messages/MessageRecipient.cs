/*
 * The sender or participant of a message as exposed through IMessageRecipient, along with its
 * mailbox owner; ProfilePictureUrl reads Url from ProfilePicture and is null when no picture is
 * set.
 */
using TellaRa.Models.Common.Api.Files.Parameters;
using TellaRa.Models.MessageThreads.Argument;
using TellaRa.Models.MessageThreads.Messages;

namespace TellaRa.Models.Messages
{
    public class MessageRecipient : IMessageRecipient
    {
        public string ShortName { get; set; }

        public string FullName { get; set; }

        public string AnswerDirectlyName { get; set; }

        public RecipientApiModel MailBoxOwner { get; set; }

        public DownloadFileFromAulaArguments ProfilePicture { get; set; }

        public string ProfilePictureUrl => ProfilePicture?.Url;

        public string Metadata { get; set; }
    }
}
