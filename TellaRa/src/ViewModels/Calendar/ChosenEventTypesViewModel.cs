/*
 * Builds the selectable event type list for the calendar filter. It loads the types the server
 * allows, builds the fixed list of types from them, and marks the ones already chosen. It then
 * returns the selected types to be sent to the API.
 */
using TellaRa.Enums.Calendar;
using TellaRa.DataManager.Calendar;
using TellaRa.DTOs.Calendar;

using System.Collections.Generic;

using System.Linq;
using System.Threading.Tasks;

namespace TellaRa.ViewModels.Calendar
{
    public class ChosenEventTypesViewModel
    {
        /// <summary>
        /// Replaced as a whole on each load rather than updated in place.
        /// </summary>
        public List<EventTypeViewModel> EventTypeVMList { get; private set; } = new List<EventTypeViewModel>();
        public async Task LoadFilteringData(List<EventType> chosenTypes)
        {
            var allowedTypes = await EventTypeDataManager.Instance.LoadData(new GetEventTypeRequestDto());
            SetupListAndDetermineWhatIsSelected(allowedTypes, chosenTypes);
        }

        private void SetupListAndDetermineWhatIsSelected(EventType[] allowedEventTypes, List<EventType> chosenTypes)
        {
            EventTypeVMList = GetHardcodedEventTypeViewModels(allowedEventTypes);

            foreach (var eventTypeVM in EventTypeVMList)
            {
                // A type counts as selected if it appears anywhere in chosenTypes. Duplicates make
                // no difference, and chosen types that are not offered are ignored.
                eventTypeVM.IsSelected = chosenTypes.Contains(eventTypeVM.Type);
            }
        }
        /// <summary>
        /// Results follow the hardcoded order, not the order of the chosenTypes passed in.
        /// </summary>
        public List<EventType> GetChosenEventTypesForApi()
        {
            return EventTypeVMList.Where(x => x.IsSelected).Select(x => x.Type).ToList();
        }
        private List<EventTypeViewModel> GetHardcodedEventTypeViewModels(EventType[] allowedEventTypes)
        {
            // Every hardcoded type is always offered; VacationRegistration is appended and passes
            // only when the server allows it.
            return HardCodedEventTypes.Append(EventType.VacationRegistration).Where(evt => evt != EventType.VacationRegistration || allowedEventTypes.Contains(evt)).
                Select(arg => new EventTypeViewModel(arg, false)).ToList();
        }
        /// <summary>
        /// Seven types, in a new list on each access, so a caller that changes it affects no one
        /// else. Together with the allowed VacationRegistration, the offered list has 8 entries, or
        /// 7 when the server does not allow it.
        /// </summary>
        public static List<EventType> HardCodedEventTypes => new()
        {
            EventType.Event,
            EventType.Excursion,
            EventType.Holiday,
            EventType.Birthday,
            EventType.Lesson,
            EventType.Meeting,
            EventType.Other
        };

    }
}
