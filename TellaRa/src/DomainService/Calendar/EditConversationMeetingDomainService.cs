/*
 * Helpers for editing a conversation meeting: they turn the chosen recipient controls into the
 * list to send, format a duration as translated hours-and-minutes text, and count how many meeting
 * slots fit into the entered time ranges. Each method is static and keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Interfaces;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Calendar.ConversationMeeting;
using I18NPortable;

namespace TellaRa.DomainService.Calendar;

public static class EditConversationMeetingDomainService
{
    public static IEnumerable<IControlWithText> GetRecipientsFromSelectedData(IEnumerable<IControlWithText> selectedData)
    {
        if (selectedData == null)
        {
            // Null input gives an empty list instead of null.
            return new List<IControlWithText>{};
        }

        // at the moment the filtering only works with the GroupRecipients, and all profiles are added
        // when they select all options within a dropdown,
        // the service call needs to exclude all the recipients of the dropdown selection

        List<IControlWithText> recipients = selectedData
                                           .Where(selected => selected is not GroupRecipientViewModel)
                                           .ToList();

        // Matching uses Equals, and RemoveAll drops every equal entry, so duplicates of a
        // grouping's profiles are removed too.
        foreach (RecipientRoleGroupingViewModel selectedDropDown in selectedData.OfType<RecipientRoleGroupingViewModel>())
        {
            foreach (var recipient in selectedDropDown.Profiles ?? new List<ProfileRecipientViewModel>())
            {
                recipients.RemoveAll(x => recipient.Equals(x));
            }
        }

        return recipients;
    }

    public static string GetTimeSpanText(TimeSpan timeSpanDifference, bool isApproximatelyTime = false)
    {
        // Only the Hours and Minutes components are used, so whole days are dropped: a span of 1
        // day 2 hours 30 minutes formats with 2 and 30.
        var text = string.Format("CALENDAR_TIMESPAN_HOUR_AND_MINUTE_TEXT".Translate(), timeSpanDifference.Hours, timeSpanDifference.Minutes);

        if (string.IsNullOrEmpty(text))
        {
            return string.Empty;
        }

        if (isApproximatelyTime)
        {
            return "CALENDAR_APPROXIMATELY_TEXT".Translate() + " " + text;
        }

        return text;
    }

    /// <summary>
    /// Returns -1 when any range lacks a start or end time; otherwise returns the total number of
    /// meetings that fit across all ranges.
    /// </summary>
    public static int GetNumberOfAlreadyAddedTimeSlots(List<ConversationMeetingTimeslotViewModel> meetingTimeSlots, int meetingDurationInMinutes, int meetingPauseDurationInMinutes, int numberOfTimeSlotBeforePause)
    {
        if (!meetingTimeSlots.All(x => x.StartTime.HasValue && x.EndTime.HasValue))
        {
            return -1;
        }

        var counter = 0;
        foreach (var timeSlot in meetingTimeSlots)
        {
            var timeSlotsAdded = 0;
            var timeSlotBeforePauseCounter = 0;

            // A range whose end is before its start counts as zero minutes and adds no meetings.
            var timeSlotDurationLeft = Math.Max((int) ((timeSlot.EndTime - timeSlot.StartTime)!.Value.TotalMinutes), 0);

            // Each pass subtracts one meeting, and after every numberOfTimeSlotBeforePause counted
            // meetings it also subtracts a pause. For example, with 60 minutes, 20-minute meetings
            // and a 10-minute pause after 2: 40 left (1 meeting), 20 left (2 meetings, then the
            // pause leaves 10), then -10 is not counted, giving 2.
            for (int i = 0; i <= 9000; i++)
            {
                timeSlotDurationLeft -= meetingDurationInMinutes;
                if (timeSlotDurationLeft >= 0)
                {
                    timeSlotsAdded++;
                    timeSlotBeforePauseCounter++;
                }

                if (timeSlotBeforePauseCounter == numberOfTimeSlotBeforePause)
                {
                    timeSlotBeforePauseCounter = 0;
                    timeSlotDurationLeft -= meetingPauseDurationInMinutes;
                }

                // Reaching exactly zero also stops the loop, so 40 minutes with 20-minute meetings
                // counts 2 without applying another pause.
                if (timeSlotDurationLeft <= 0)
                {
                    break;
                }
            }

            counter += timeSlotsAdded;
        }

        return counter;
    }
}
