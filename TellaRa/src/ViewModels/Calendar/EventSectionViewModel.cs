/*
 * Represents one block in a day view: a run of event timeslots that overlap in time, plus the
 * block's start and end. Title comes from the first timeslot; extra info and state come only when
 * the block holds a single timeslot. With several timeslots, an overflow count text appears
 * instead. Dragging is allowed only for single-event blocks.
 */
using TellaRa.Utils;
using I18NPortable;

namespace TellaRa.ViewModels.Calendar
{
    public class EventSectionViewModel
    {
        public List<EventTimeslotDisplayViewModel> EventTimeslotDisplayViewModels { get; set; }

        /// <summary>
        /// Set only when the section holds exactly one timeslot; with overlaps it is null, which
        /// makes ExtraInfo empty and the state flags false.
        /// </summary>
        public BaseEventViewModel FirstEventViewModel
        {
            get
            {
                if (EventTimeslotDisplayViewModels.Count == 1)
                    return EventTimeslotDisplayViewModels[0].BaseEventViewModel;
                else
                    return null;
            }
        }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public string ExtraInfo
        {
            get
            {
                if (FirstEventViewModel is null)
                    return String.Empty;
                else
                    return FirstEventViewModel.ExtraInfo;
            }
        }

        public string Title
        {
            get
            {
                var result = "";
                if (EventTimeslotDisplayViewModels.Any())
                {
                    result = EventTimeslotDisplayViewModels[0].EventTitle;
                }
                return result;
            }
        }

        public string OverlappingText
        {
            get
            {
                var result = "";
                if (HasOverlappingEvents)
                {
                    // Counts the timeslots beyond the first; e.g. three overlapping timeslots give
                    // "+ 2 " followed by the translated label.
                    result += "+ " + (EventTimeslotDisplayViewModels.Count - 1).ToString() + " " + "CALENDAR_OVERLAPPING_EVENTS_LABLE".Translate();
                }
                return result;
            }
        }

        public bool HasOverlappingEvents => EventTimeslotDisplayViewModels.Any() && EventTimeslotDisplayViewModels.Count > 1;

        public bool ShouldShowEventState => !HasOverlappingEvents && (FirstEventViewModel?.ShouldShowEventState ?? false);
        public bool IsEventStateAccepted => FirstEventViewModel?.IsEventStateAccepted ?? false;

        public EventSectionViewModel(List<EventTimeslotDisplayViewModel> eventTimeslotDisplayViewModels,
            DateTime startTime,
            DateTime endTime)
        {
            this.EventTimeslotDisplayViewModels = eventTimeslotDisplayViewModels;
            // Seconds and milliseconds are removed so the times fall on whole minutes; e.g.
            // 10:15:42.500 becomes 10:15:00.000.
            StartTime = startTime.AddSeconds(-startTime.Second).AddMilliseconds(-startTime.Millisecond);
            EndTime = endTime.AddSeconds(-endTime.Second).AddMilliseconds(-endTime.Millisecond);
        }

        public EventSectionViewModel() { }

        /// <summary>
        /// Drag funktionaliteten er i stand til at flytte begivenheder rundt på tværs af dage, fjerne og tilføje institutioner
        /// til begivenheden. Den er ikke i stand til at multiplicere begivenheder.
        /// </summary>
        public bool AllowToBeDragged
        {
            get
            {
                // A section with overlaps holds several events and is never draggable; otherwise
                // its single event must be an EventViewModel that allows updates.
                if(EventTimeslotDisplayViewModels.Count > 1)
                    return false;

                var viewModel = EventTimeslotDisplayViewModels.First().BaseEventViewModel;
                var eventViewModel = viewModel as EventViewModel;

                return eventViewModel is not null && eventViewModel.AllowToUpdate;
            }
        }
        /// <summary>
        /// Combines the first timeslot's title with the section's start date and time.
        /// </summary>
        public string GetDescription => $"{Title} {DateUtils.GetDate(StartTime)} {DateUtils.GetTime(StartTime)}";
    }
}
