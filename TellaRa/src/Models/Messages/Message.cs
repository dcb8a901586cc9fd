/*
 * A message as a plain data object: id, type, send time, rich text, sender, reply permission and
 * attachments, plus recipient, inviter and leaver fields for messages that carry them.
 */
using System;
using System.Collections.Generic;
using TellaRa.Models.Common.Api.Files.Result;
using Newtonsoft.Json;

namespace TellaRa.Models.Messages
{
    public class Message
    {
        public string Id { get; set; }

        public string MessageType { get; set; }

        public DateTime SendDateTime { get; set; }

        public RichTextWrapperDto Text { get; set; }

        public MessageRecipient Sender { get; set; }

        public bool CanReplyToMessage { get; set; }

        /// <summary>
        /// Nothing here initializes the lists, so each one stays null until it is assigned or
        /// deserialized.
        /// </summary>
        public List<AulaFileResultDto> Attachments { get; set; }

        public MessageRecipient NewRecipient { get; set; }

        public List<MessageRecipient> NewRecipients { get; set; }

        public List<MessageRecipient> OriginalRecipients { get; set; }

        public string LeaverName { get; set; }

        public string InviterName { get; set; }

        public List<string> LeaverNames { get; set; }
    }
}
