/*
 * Checks two calendar helpers on fixed dates. The first is an event's date-time text, whose parts
 * are joined by '·'. The second merges updated timeslots into a list by their Id.
 */
using TellaRa.ViewModels.Calendar;
using TellaRa.ViewModels.Calendar.ConversationMeeting;

namespace TellaRa.Tests.Calendar
{
    public class CalendarTextAndSlotTests
    {
        [Fact]
        public void ASameDayEventShowsItsDateOnceAndALongerOneBothDates()
        {
            var start = new DateTime(2026, 12, 14, 10, 0, 0);

            var sameDay = EventAndLessonTextUtil.GetDateTimeText(start, start.AddHours(2));
            var twoDays = EventAndLessonTextUtil.GetDateTimeText(start, start.AddDays(1));

            // Exactly one '·' for an event within one day; the two-day event's text has two.
            Assert.Single(sameDay.Split('·').Skip(1));
            // Hours and minutes are joined by a dot, and the span's dash by non-breaking spaces.
            Assert.Contains("10.00&nbsp;-&nbsp;12.00", sameDay);
            Assert.Equal(2, twoDays.Split('·').Length - 1);
        }

        [Fact]
        public void UpdatedSlotsReplaceTheOnesWithTheSameId()
        {
            var day = new DateTime(2026, 12, 14, 9, 0, 0);
            var slots = new List<TimeslotInDate> { new(1, day, day.AddHours(1)), new(2, day, day.AddHours(1)) };

            slots.UpdateTimeslotInDates(new List<TimeslotInDate> { new(1, day.AddHours(3), day.AddHours(4)) });

            // The slot with Id 1 is taken out and its update added at the end, so the order
            // becomes 2, 1 and the last slot starts at 12:00 (9:00 plus three hours).
            Assert.Equal(new long?[] { 2, 1 }, slots.Select(x => x.Id));
            Assert.Equal(day.AddHours(3), slots.Last().StartTime);
        }
    }
}
