/*
 * Groups the events shown under one date in the portrait calendar and builds the uppercase date
 * heading for that section. Its filtered list drops conversation-meeting entries that have no
 * RegardingInstProfileId when a kept entry has a matching Id.
 */
using System;
using TellaRa.Utils;
using I18NPortable;
using System.Collections.Generic;
using System.Linq;
using TellaRa.ViewModels.Calendar.ConversationMeeting;

namespace TellaRa.ViewModels.Calendar
{
    public class EventViewDateSectionPortraitViewModel
    {
        public EventViewDateSectionPortraitViewModel(DateTime dateTime)
        {
            EventPortraitViewModels = new List<EventPortraitViewModel>();
            DateTime = dateTime;
        }
        public DateTime DateTime { get; private set; }
        public List<EventPortraitViewModel> EventPortraitViewModels { get; set; }

        public List<EventPortraitViewModel> EventPortraitViewModelsExceptGuardiansWithoutRegardingInstProfileId
        {
            get
            {
                // The first list keeps entries that are not conversation meetings, or are meetings
                // with a RegardingInstProfileId; what is left is meetings without one.
                var guardiansNonInstitutionalViewModels = EventPortraitViewModels
                    .Where(e => e.TimeslotDisplayViewModel?.Timeslot is not TimeslotInDateConversationMeeting
                                || (e.TimeslotDisplayViewModel?.Timeslot as TimeslotInDateConversationMeeting)?.RegardingInstProfileId != null)
                    .ToList();
                var guardiansIncludingWithNoProfile = EventPortraitViewModels.Except(guardiansNonInstitutionalViewModels).ToList();
                // The Ids of entries the comparer pairs across the two lists decide which meetings
                // without a RegardingInstProfileId get removed.
                var eventsWithDuplicatedIds = guardiansNonInstitutionalViewModels
                    .Intersect(guardiansIncludingWithNoProfile, new EventPortraitViewModelComparer()).ToList();
                var conversationMeetingsWithoutRegardingInstProfileId = EventPortraitViewModels
                    .FindAll(e => eventsWithDuplicatedIds.Any(p => p.Id == e.Id))
                    .Where(e => e.TimeslotDisplayViewModel?.Timeslot is TimeslotInDateConversationMeeting meeting
                                && meeting.RegardingInstProfileId == null)
                    .ToList();
                // Example: A (Id 5, profile 7), B (Id 5, no profile), C (Id 6, no profile); if the
                // comparer pairs A with B, B is removed and A and C are returned.
                return EventPortraitViewModels.Except(conversationMeetingsWithoutRegardingInstProfileId).ToList();
            }
        }

        public string Title => DateUtils.GetFullDateIncludingWeekName(DateTime).ToUpper();

        public static string MontOverViewText => "CALENDAR_TITLE_MONTH_OVERVIEW".Translate();
    }
}
