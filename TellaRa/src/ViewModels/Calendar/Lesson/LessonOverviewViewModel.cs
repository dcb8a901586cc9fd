using TellaRa.Enums.Calendar;
using TellaRa.Mapper;
using TellaRa.Models.Calendar.Event;
using I18NPortable;

namespace TellaRa.ViewModels.Calendar.Lesson
{
    /// <summary>
    /// A lesson in the calendar lists: an event with the lesson's status, its teachers and whether
    /// it carries a note.
    /// </summary>
    public class LessonOverviewViewModel : EventViewModel
    {
        public static string HAS_SUBSTITUTE_TEACHER_TEXT => "CALENDAR_LESSON_HAS_SUBSTITUTE_TEACHER".Translate();

        public LessonOverviewViewModel(EventSimpleDto ev) : base(ev)
        {
            LessonStatus = ToLessonStatus(ev.Lesson?.LessonStatus);
            HasRelevantNote = ev.Lesson?.HasRelevantNote ?? false;
            ParticipantRoles = ev.Lesson?.Participants?.Select(x => x.ParticipantRole).ToList() ?? new List<ParticipantRole>();
        }

        public LessonOverviewViewModel(EventDetailsDto ev) : base(ev)
        {
            LessonStatus = ToLessonStatus(ev.Lesson?.LessonStatus);
            ParticipantRoles = ev.Lesson?.Participants?.Select(x => x.ParticipantRole).ToList() ?? new List<ParticipantRole>();
        }

        /// <summary>
        /// A missing status reads as StatusNotFound; unknown ones are mapped the same way.
        /// </summary>
        private static LessonStatus ToLessonStatus(string status)
        {
            return string.IsNullOrEmpty(status) ? LessonStatus.StatusNotFound : AutoMapperConfig.AulaMapper.Map<LessonStatus>(status);
        }

        public LessonStatus LessonStatus { get; }

        public List<ParticipantRole> ParticipantRoles { get; }

        public bool HasRelevantNote { get; protected set; }

        /// <summary>
        /// A substitute lesson, or one where a substitute teacher is among the participants.
        /// </summary>
        public bool IsSubstitute => LessonStatus == LessonStatus.Substitute || ParticipantRoles.Contains(ParticipantRole.SubstituteTeacher);

        public bool ShowNoteIcon => HasRelevantNote;

        /// <summary>
        /// Set when a substitute was added or a note changed since the user last looked.
        /// </summary>
        public bool ShowRedDotIcon { get; set; }

        /// <summary>
        /// A cancelled lesson stays in the list, struck through.
        /// </summary>
        public override bool ShouldStrikeThroughText => LessonStatus == LessonStatus.Cancelled;
    }
}
