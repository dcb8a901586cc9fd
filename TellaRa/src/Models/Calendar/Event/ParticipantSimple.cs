/*
 * Lesson participant summary with teacher name, initials and role, without the full profile.
 */
using TellaRa.Enums.Calendar;

namespace TellaRa.Models.Calendar.Event
{
    public class ParticipantSimple
    {
        public string TeacherInitials { get; set; }
        public string TeacherName { get; set; }
        public ParticipantRole ParticipantRole { get; set; }
    }
}
