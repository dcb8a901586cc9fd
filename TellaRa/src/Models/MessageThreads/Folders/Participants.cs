/*
 * Pairs a display name with a recipient model for a mailbox owner.
 */
using TellaRa.Models.MessageThreads.Argument;

namespace TellaRa.Models.MessageThreads.Folders
{
     public class Participants
     {

         public RecipientApiModel MailBoxOwner { get; set; }


         public string DisplayName { get; set; }

     }
}
