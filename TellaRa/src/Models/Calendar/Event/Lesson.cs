/*
 * Full lesson data: participants and three HTML notes for class, substitute and teacher, on top of
 * LessonBase.
 */
using System.Collections.Generic;
using TellaRa.DTOs.Calendar;

namespace TellaRa.Models.Calendar.Event
{
    public class Lesson : LessonBase
    {
        public List<LessonParticipant> Participants { get; set; }
        public HtmlDto NoteToClass { get; set; }
        public HtmlDto NoteToSubstitute { get; set; }
        public HtmlDto NoteToTeacher { get; set; }
    }
}
