/*
 * Describes a resource for event creation, with its institution, names, category and occurrence
 * counts, plus a small profile record of id, name and institution code.
 */
using TellaRa.Models.Resources;

namespace TellaRa.Models.Calendar.CreateEvent.Resources
{
    public class CreateEventResource
    {
        public long Id { get; set; }
        public string InstitutionCode { get; set; }
        public string InstitutionName { get; set; }
        public string Description { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public string DisplayName { get; set; }
        public ResourceCategory ResourceCategory { get; set; }
        /// <summary>
        /// Both counts are nullable, so a missing value stays null rather than zero.
        /// </summary>
        public int? NumberOfAvailableOccurrences { get; set; }
        public int? NumberOfOccurrences { get; set; }
    }

    public class CreateEventResourceProfile
    {
        public long ProfileId { get; set; }
        public string Name { get; set; }
        public string InstitutionCode { get; set; }
    }
}
