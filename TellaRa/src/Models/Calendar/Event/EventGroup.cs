/*
 * Describes one group invited to an event, with type, access and status kept as strings.
 */
namespace TellaRa.Models.Calendar.Event
{
    public class EventGroup
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
        public string Access { get; set; }
        public string Status { get; set; }
        public bool DashboardEnabled { get; set; }
        public string InstitutionCode { get; set; }
    }
}
