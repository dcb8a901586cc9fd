using System;
using System.Collections.Generic;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.Models.MessageThreads.Argument;
using TellaRa.Models.MessageThreads.Messages;

namespace TellaRa.Models.Messages
{
    /// <summary>
    /// One entry in a thread. MessageType decides which of the optional fields below are filled.
    /// </summary>
    public class MessageDto
    {
        /// <summary>
        /// Unique Id for message
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// es. "Message", "Deleted", "Recall", "NewParticipant", "ParticipantLeft",
        /// "UpdatedSubject", "UpdatedLegalPartsVisibility", "CreatedBundle",
        /// "GroupChanged", "Sensitive", "ImportedFromOldSystem", "ChannelCreated",
        /// "UpdatedCreator", "WallPost", "WallPostRemoved"
        /// </summary>
        public string MessageType { get; set; }

        /// <summary>
        /// The date the message was send
        /// </summary>
        public DateTime SendDateTime { get; set; }

        /// <summary>
        /// Content of message
        /// </summary>
        public RichTextWrapperDto Text { get; set; }

        /// <summary>
        /// sender of message
        /// </summary>
        public MessageRecipient Sender { get; set; }

        /// <summary>
        /// Per message, so replying can be allowed on some entries and refused on others in the
        /// same thread.
        /// </summary>
        public bool CanReplyToMessage { get; set; }

        /// <summary>
        /// Files
        /// </summary>
        public List<AulaFileResultDto> Attachments { get; set; }

        /// <summary>
        /// Holds a single added participant. NewRecipients holds the list when several are added at
        /// once.
        /// </summary>
        public MessageRecipient NewRecipient { get; set; }
        public List<MessageRecipient> NewRecipients { get; set; }

        public List<MessageRecipient> OriginalRecipients { get; set; }

        public string LeaverName { get; set; }

        public string InviterName { get; set; }

        /// <summary>
        /// Plural form of LeaverName, for when several participants left at once.
        /// </summary>
        public List<string> LeaverNames { get; set; }
    }
}
