/*
 * Decides whether a calendar event covers a given day, clips the event to that day as a single
 * timeslot, and picks a location label for the overview. The label is chosen in priority order:
 * the primary resource, then the primary free text, then the first additional resource in a
 * location or extra-location category, then the additional free text. If none of these is present,
 * it falls back to an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaRa.Enums;
using TellaRa.Models.Calendar.Event;
using TellaRa.Utils;
using TellaRa.ViewModels.Calendar;
using TellaRa.ViewModels.Calendar.Resource;

namespace TellaRa.DomainService.Calendar
{
    public class CalendarOverviewDomainService
    {
        public bool ShouldEventAppearInDate(DateTime eventStartDate, DateTime eventEndDate, DateTime dateToCheck)
        {
            // True when DateUtils finds the checked date equal to the event start, or when the
            // date lies between the event's start and end.
            return DateUtils.CompareDates(eventStartDate, dateToCheck) == 0 || DateUtils.CheckIfInBetweenTwoDate(dateToCheck, eventStartDate, eventEndDate);
        }

        public List<TimeslotInDate> GetTimeslotsInDates(DateTime eventStartDate, DateTime eventEndDate, DateTime date)
        {
            if (!DateUtils.CheckOnlyDateIfInBetweenTwoDate(date, eventStartDate, eventEndDate))
            {
                // Days outside the event return an empty list rather than null, so callers can
                // iterate the result without a null check.
                return new List<TimeslotInDate>();
            }

            var fullDateStart = DateUtils.GetStartOfDate(date);
            var fullDateEnd = DateUtils.GetEndOfDate(date);

            // The slot uses the event's own start time only on the start day and its own end time
            // only on the end day. On any other day inside the event, the slot runs from the start
            // to the end of that date.
            return new List<TimeslotInDate>
            {
                new TimeslotInDate(null,
                    DateUtils.CompareDates(date, eventStartDate) == 0 ? eventStartDate : fullDateStart,
                    DateUtils.CompareDates(date, eventEndDate) == 0 ? eventEndDate : fullDateEnd, false)
            };
        }

        public static string GetLocationTextForCalendarOverview(EventBaseClass baseEvent)
        {
            if (baseEvent.PrimaryResource != null)
            {
                return new ResourceViewModel(baseEvent.PrimaryResource).Name;
            }
            else if (!string.IsNullOrEmpty(baseEvent.PrimaryResourceText))
            {
                return ResourceViewModel.ConvertFreeTextToViewModel(baseEvent.PrimaryResourceText).Name;
            }
            else if (GetAdditionalResourceLocationsFromEvent(baseEvent).Any())
            {
                // The Any check above guarantees that at least one location-type additional
                // resource exists, so this takes the first one.
                return new ResourceViewModel(GetAdditionalResourceLocationsFromEvent(baseEvent).FirstOrDefault())?.Name ?? string.Empty;
            }
            else if (!string.IsNullOrEmpty(baseEvent.AdditionalResourceText))
            {
                return ResourceViewModel.ConvertFreeTextToViewModel(baseEvent.AdditionalResourceText).Name;
            }

            return string.Empty;
        }

        private static IEnumerable<EventBaseClass.EventResource> GetAdditionalResourceLocationsFromEvent(EventBaseClass baseEvent)
        {
            // A null event or null resource list yields an empty sequence. Resources without a
            // category are excluded because the null-conditional comparison is false.
            return baseEvent?.AdditionalResources?.Where(x => x.Category?.ResourceType == ResourceType.Location|| x.Category?.ResourceType == ResourceType.ExtraLocation) ?? new List<EventBaseClass.EventResource>();
        }
    }
}
