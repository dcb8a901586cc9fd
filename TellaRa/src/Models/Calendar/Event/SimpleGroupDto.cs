/*
 * Compact group record for invited groups: id, name, institution, main-group and deactivated
 * flags, type, and whether members may be shown.
 */
using TellaRa.Enums.Calendar;

namespace TellaRa.Models.Calendar.Event
{
    public class SimpleGroupDto
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string InstitutionCode { get; set; }
        public string InstitutionName { get; set; }
        public bool MainGroup { get; set; }
        public string UniGroupType { get; set; }
        public bool IsDeactivated { get; set; }
        public bool AllowMembersToBeShown { get; set; }
    }
}
