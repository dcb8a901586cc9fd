/*
 * Presents the overlapping events of one event section together with the profile view model the
 * events belong to, and builds the page title and footer text from them. Set both through the
 * two-argument constructor or by calling Init after the parameterless one, because FooterText and
 * ProfileImageViewModel read the stored objects without a null check.
 */
using System.Linq;
using TellaRa.Utils;
using TellaRa.ViewModels.common;
using I18NPortable;

namespace TellaRa.ViewModels.Calendar.Overlapping
{
    public class CalendarOverlappingEventsDetailsViewModel
    {
        public EventSectionViewModel OverlappingEvents { get; set; }

        public EventBelongToViewModel EventProfileViewModel { get; set; }

        public string FooterText =>
            "CALENDAR_OVERLAPPING_EVENTS_INFO_PART1".Translate()
            + " " + DateUtils.GetTime(OverlappingEvents.StartTime)
            + " " + "CALENDAR_OVERLAPPING_EVENTS_INFO_PART2".Translate()
            + " " + DateUtils.GetTime(OverlappingEvents.EndTime);

        public CalendarOverlappingEventsDetailsViewModel(EventBelongToViewModel belongToViewModel, EventSectionViewModel sectionViewModel)
        {
            Init(belongToViewModel, sectionViewModel);
        }

        public CalendarOverlappingEventsDetailsViewModel()
        {
        }

        public void Init(EventBelongToViewModel eventProfileViewModel, EventSectionViewModel sectionViewModel)
        {
            EventProfileViewModel = eventProfileViewModel;
            OverlappingEvents = sectionViewModel;
        }

        public string PageTitle
        {
            get
            {
                // The title comes from the first timeslot's start; a null section or an empty
                // timeslot list gives a null start time, which yields an empty title.
                var startTime = OverlappingEvents?.EventTimeslotDisplayViewModels.FirstOrDefault()?.Timeslot.StartTime;
                return startTime.HasValue ? DateUtils.GetCommonDateTimeFormat(startTime.Value) : string.Empty;
            }
        }
        
        public string ProfileTitle => string.Empty;

        public ImageViewModel ProfileImageViewModel => EventProfileViewModel.ProfileImageViewModel;
    }
}
