/*
 * Shared lesson id and status, both kept as strings.
 */
using TellaRa.Enums.Calendar;

namespace TellaRa.Models.Calendar.Event
{
    public class LessonBase
    {
        public string LessonId { get; set; }
        public string LessonStatus { get; set; }
    }
}
