/*
 * Pairs an institution code with the institution's name.
 */
namespace TellaRa.Models.MessageThreads
{
    public class MessageThreadSubscriptionRelatedInstitution
    {
        public string InstitutionCode { get; set; }

        public string Name { get; set; }
    }
}
