/*
 * Carries the fields for creating a message thread: subject, text, recipients, creator, attachment
 * ids and a sensitivity level that defaults to 2.
 */
using System.Collections.Generic;
namespace TellaRa.Models.MessageThreads.Argument
{
    public class BaseMessageThreadArguments
    {
        public string Subject { get; set; }
        public string Text { get; set; }
        public List<RecipientApiModel> Recipients { get; set; }
        public int Creator { get; set; }
        public int SensitivityLevel { get; set; } = 2;
        public List<long> Attachments { get; set; }
    }
}
