/*
 * Links an invited profile to its response, which is kept as a plain string.
 */
namespace TellaRa.Models.Calendar.ImportantDate
{
    public class ImportantDateItemInvitee
    {
        public ImportantDateItemProfile InstProfile { get; set; }

        public string ResponseType { get; set; }
    }
}
