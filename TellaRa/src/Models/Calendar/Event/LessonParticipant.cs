/*
 * One lesson participant: the institution profile, its participant role, and the teacher's name
 * and initials.
 */
using TellaRa.Enums.Calendar;
using TellaRa.Models.ProfileModels;

namespace TellaRa.Models.Calendar.Event
{
    public class LessonParticipant
    {
        public InstitutionProfile ParticipantProfile { get; set; }
        public ParticipantRole ParticipantRole { get; set; }
        public string TeacherName { get; set; }
        public string TeacherInitials { get; set; }
    }
}
