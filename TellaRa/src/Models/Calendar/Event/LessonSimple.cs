/*
 * List-level lesson data: a relevant-note flag and simple participants.
 */
using System.Collections.Generic;

namespace TellaRa.Models.Calendar.Event
{
    public class LessonSimple : LessonBase
    {
        public bool HasRelevantNote { get; set; }
        public List<ParticipantSimple> Participants { get; set; }
    }
}
