/*
 * Checks calendar request models without starting the app, looking at how they turn enums into the
 * server's string keys and back. It covers the event-type filter of an events request and the
 * answer that a timeslot request carries.
 */
using Newtonsoft.Json.Linq;
using TellaRa.Enums.Calendar;
using TellaRa.Models.Calendar;
using TellaRa.Models.Calendar.RespondEvent;

namespace TellaRa.Tests.Calendar
{
    public class CalendarRequestTests
    {
        [Fact]
        public void EventTypesTravelAsServerKeysAndUnknownKeysReadAsUnknown()
        {
            // A null list of types gives a null SpecificTypes, not an empty array.
            var all = new GetEventsParameters(new long[] { 1 }, new long[0], DateTime.Today, DateTime.Today, null);
            var some = new GetEventsParameters(new long[] { 1 }, new long[0], DateTime.Today, DateTime.Today,
                new[] { EventType.PresenceHoliday, EventType.SchoolHomeMeeting });

            Assert.Null(all.SpecificTypes);
            Assert.Equal(new[] { "presence_holiday", "school_home_meeting" }, some.SpecificTypes);
            Assert.Equal(EventType.Lesson, "lesson".ToEventTypeEnum());
            // A key that the enum does not know reads as Unknown rather than throwing.
            Assert.Equal(EventType.Unknown, "no_such_type".ToEventTypeEnum());
            // TaskReminder has no server key, so its string form is null.
            Assert.Null(EventType.TaskReminder.ToEventTypeString());
        }

        [Fact]
        public void TimeslotAnswerSendsTheResponseAsItsServerKey()
        {
            var request = new RespondTimeslotEventRequest { ResponseTypeEnum = ResponseType.Declined };

            // Serialised with Newtonsoft, the request holds the answer only in the string property
            // ResponseType, as "declined", and the enum-typed property stays out of the JSON.
            var json = JObject.FromObject(request);

            Assert.Equal("declined", (string)json["ResponseType"]);
            Assert.False(json.ContainsKey("ResponseTypeEnum"));
            // A new request defaults to "accepted", and the server's "not_answered" reads back as
            // Waiting.
            Assert.Equal("accepted", new RespondTimeslotEventRequest().ResponseType);
            Assert.Equal(ResponseType.Waiting, "not_answered".ToResponseTypeEnum());
        }
    }
}
