/*
 * Request to update a lesson's notes, extra resources and attachments; the constructor fixes the
 * event and profile ids, and the rest is set afterwards.
 */
namespace TellaRa.Models.Calendar.CreateEvent.Lesson
{
    public class UpdateLessonRequest
    {
        public UpdateLessonRequest(long eventId, long instProfileId)
        {
            EventId = eventId;
            InstitutionProfileId = instProfileId;
        }

        public long EventId { get; set; }
        public long InstitutionProfileId { get; set; }
        public string NoteToClass { get; set; }
        public string NoteToTeacher { get; set; }
        public string NoteToSubstitute { get; set; }
        /// <summary>
        /// Extra resources go by id list plus free text.
        /// </summary>
        public long[] AdditionalResourceIds { get; set; }
        public string AdditionalResourceText { get; set; }
        public long[] AttachmentIds { get; set; }
    }
}
