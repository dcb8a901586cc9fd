/*
 * Records whether a profile is selected and under which relation mode.
 */
namespace TellaRa.Models.Calendar
{
    public class RelationsMessage
    {
        public long ProfileId { get; set; }

        public bool IsSelected { get; set; }

        public RelationMode RelationMode { get; set; }
    }
}
