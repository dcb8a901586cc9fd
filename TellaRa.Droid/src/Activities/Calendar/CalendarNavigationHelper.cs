/*
 * Opens the right detail screen for a calendar event, starting from a portrait entry, a timeslot,
 * an event view model or a bare id and type. Each overload narrows its input and hands it to the
 * next one. Conversation meetings that come from a timeslot are handled in the timeslot overload.
 * Everything else ends in the id-and-type overload, which chooses the target activity by event
 * type. The intent is started from the context if one is given and from the fragment if one is
 * given. A fragment uses StartActivityForResult when a request code is present.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using AndroidX.Fragment.App;
using TellaRa.Droid.Activities.Calendar.Event;
using TellaRa.Droid.Activities.Calendar.Event.Overlapping;
using TellaRa.Droid.Activities.Calendar.Vacation.Details;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.ViewModels.Calendar;
using TellaRa.Enums.Calendar;
using TellaRa.ViewModels.Calendar;
using TellaRa.ViewModels.Calendar.ConversationMeeting;
using TellaRa.ViewModels.Calendar.Vacation;

namespace TellaRa.Droid.Activities.Calendar
{
    public static class CalendarNavigationHelper
    {
        /// <summary>
        /// Does nothing when the entry has no timeslot. The request code here is a plain int with
        /// default 0, so it always reaches the next overload as a non-null int?. A fragment caller
        /// that gives no code still starts for result, with code 0.
        /// </summary>
        public static async Task NavigateToEventDetails(
            EventPortraitViewModel eventPortraitViewModel,
            Context context = null,
            Fragment fragment = null,
            int requestCode = 0)
        {
            if (eventPortraitViewModel.TimeslotDisplayViewModel != null)
            {
                await NavigateToEventDetails(eventPortraitViewModel.TimeslotDisplayViewModel, context, fragment, requestCode);
            }
        }

        public static async Task NavigateToEventDetails(EventTimeslotDisplayViewModel displayViewModel, 
            Context context = null,
            Fragment fragment = null, 
            int? requestCode = null, OverlappingActivity overlappingActivity = null)
        {
            // Conversation meetings are opened here rather than in the id-and-type overload, so
            // the timeslot details can travel with them. Those details are the regarding
            // institution profile, the resource-calendar flag and the overlapping activity.
            if (displayViewModel.BaseEventViewModel is ConversationMeetingViewModel conversationMeeting)
            {
                // RegardingInstProfileId is only read when the timeslot is a
                // TimeslotInDateConversationMeeting; any other timeslot type leaves
                // InstitutionProfileToCheckOn null.
                var intent = RespondConversationMeetingActivity.NewIntent(context ?? fragment?.Context, new ConversationMeetingUpdateInput
                {
                    EventId = conversationMeeting.EventId,
                    InstitutionProfileToCheckOn = (displayViewModel.Timeslot as TimeslotInDateConversationMeeting)?.RegardingInstProfileId,
                    IsFromResourceCalendar = displayViewModel.Timeslot.IsFromResourceCalendar,
                }, overlappingActivity);

                context?.StartActivity(intent);

                if (fragment != null)
                {
                    if (requestCode != null)
                    {
                        fragment.StartActivityForResult(intent, requestCode.Value);
                    }
                    else
                    {
                        fragment.StartActivity(intent);
                    }
                }
            }
            else
            {
                // The date the timeslot is sorted under becomes the selected date, so the details
                // screen can be tied to that occurrence.
                await NavigateToEventDetails(displayViewModel.BaseEventViewModel, context, fragment, requestCode, displayViewModel.SortedUnderDate);
            }
        }

        public static async Task NavigateToEventDetails(BaseEventViewModel baseEventViewModel, Context context = null,
            Fragment fragment = null, int? requestCode = null,
            DateTime? selectedDateTime = null)
        {
            // Events that allow neither partial nor full details are dropped silently, with no
            // screen and no message. Other BaseEventViewModel subtypes skip this check.
            if (baseEventViewModel is EventViewModel eventViewModel && !eventViewModel.AllowToShowPartialDetails && !eventViewModel.AllowToShowDetails)
            {
                return;
            }

            await NavigateToEventDetails(baseEventViewModel.EventId, baseEventViewModel.Type, requestCode, context, fragment,
                selectedDateTime);
        }

        public static async Task NavigateToEventDetails(long eventId, EventType eventType, int? requestCode = null,
            Context context = null, Fragment fragment = null,
            DateTime? selectedDateTime = null)
        {
            Intent intent = null;
            // At least one of context or fragment must be non-null; with both null, reading
            // fragment.Context throws.
            var contextToUse = context ?? fragment.Context;

            switch (eventType)
            {
                case EventType.Event:
                case EventType.Holiday:
                case EventType.Other:
                case EventType.Excursion:
                case EventType.Meeting:
                case EventType.ClassMeeting:
                case EventType.ResourceBooking:
                case EventType.YouthEducationEvent:
                case EventType.ActivityListRequest:
                    intent = EventDetailsActivity.NewIntent(contextToUse, new ViewEventInput { EventId = eventId, SelectedDateTime = selectedDateTime });
                    break;
                // The vacation details are fetched and awaited before the intent is built. The
                // returned task completes only after that fetch, and a failing fetch means no
                // screen is started.
                case EventType.Vacation:
                case EventType.PresenceHoliday:
                    var goingToShowVacationDetails =
                        await VacationDetailsViewModel.GetVacationDetailsAsync(eventId);

                    intent = VacationDetailsActivity.NewIntent(contextToUse, goingToShowVacationDetails);
                    break;
                case EventType.VacationRegistration:
                    intent = AulaBaseAppCompatActivity<long>.NewIntent<VacationRegistrationOverviewActivity>(contextToUse, eventId);
                    break;
                // Meeting types reached by id alone open the respond screen with only the event
                // id. There is no institution profile and no overlapping activity, unlike the
                // timeslot route.
                case EventType.ConversationMeeting:
                case EventType.TeacherMeeting:
                case EventType.HandlingMeeting:
                case EventType.ParentalMeeting:
                case EventType.SchoolHomeMeeting:
                case EventType.PerformanceMeeting:
                    intent = RespondConversationMeetingActivity.NewIntent(contextToUse,
                        new ConversationMeetingUpdateInput { EventId = eventId }, null);
                    break;
                case EventType.ViewLesson:
                case EventType.Lesson:
                    intent = ViewLessonActivity.NewIntent(contextToUse,
                        new ViewEventInput { EventId = eventId });
                    break;
                // Any event type not listed returns without starting an activity.
                default:
                    return;
            }

            // The context start and the fragment start are independent checks, so whichever
            // targets are non-null each get the intent.
            context?.StartActivity(intent);

            if (fragment != null)
            {
                if (requestCode != null)
                {
                    fragment.StartActivityForResult(intent, requestCode.Value);
                }
                else
                {
                    fragment.StartActivity(intent);
                }
            }
        }

        /// <summary>
        /// Opens the meeting response screen scoped to one child by passing the child id as the
        /// profile to check on. It always starts from the given context, which must be non-null.
        /// </summary>
        public static void NavigateToParentalMeetingForChild(Context context, long eventId, long childId)
        {
            var updateInput = new ConversationMeetingUpdateInput()
            {
                InstitutionProfileToCheckOn = childId,
                EventId = eventId
            };
            var intent = RespondConversationMeetingActivity.NewIntent(context, updateInput, null);
            context.StartActivity(intent);
        }
    }
}
