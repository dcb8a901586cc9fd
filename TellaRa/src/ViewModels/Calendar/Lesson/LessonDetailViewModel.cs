using TellaRa.Models.Calendar.Event;

namespace TellaRa.ViewModels.Calendar.Lesson
{
    /// <summary>
    /// A lesson with its full details: the teachers and the notes to the class, the substitute and
    /// the teacher.
    /// </summary>
    public class LessonDetailViewModel : LessonOverviewViewModel
    {
        public LessonDetailViewModel(EventDetailsDto ev) : base(ev)
        {
            Participants = ev.Lesson?.Participants ?? new List<LessonParticipant>();
            NoteToClass = ev.Lesson?.NoteToClass?.Html;
            NoteToSubstitute = ev.Lesson?.NoteToSubstitute?.Html;
            NoteToTeacher = ev.Lesson?.NoteToTeacher?.Html;
            HasRelevantNote = new[] { NoteToClass, NoteToSubstitute, NoteToTeacher }.Any(note => !string.IsNullOrWhiteSpace(note));
        }

        public List<LessonParticipant> Participants { get; }

        public string NoteToClass { get; }

        public string NoteToSubstitute { get; }

        public string NoteToTeacher { get; }
    }
}
