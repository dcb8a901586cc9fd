using System;
using TellaRa.Interfaces.Calendar;
using TellaRa.Models.Institutions;
using TellaRa.Utils;
using TellaRa.ViewModels.Calendar.ConversationMeeting;
using TellaRa.ViewModels.common;
using I18NPortable;
using I18N = I18NPortable.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Text;



namespace TellaRa.ViewModels.Calendar
{
    public class EventTimeslotDisplayViewModel
    {
        private CalendarFilterViewModel _calendarFilterViewModel;

        public BaseEventViewModel BaseEventViewModel { get; set; } = null!;

        public TimeslotInDate Timeslot { get; set; } = null!;

        public static string TO_LABEL => "ALERT_TO".Translate();

        public string StartTime => DateUtils.GetTime(Timeslot.StartTime);

        public string EndTime => DateUtils.GetTime(Timeslot.EndTime);

        public string EventTitle => BaseEventViewModel.EventTitle(Timeslot.StartTime);

        /// <summary>
        /// Only institution-calendar events use the separate portrait title. All others fall back
        /// to the normal EventTitle.
        /// </summary>
        public string PortraitEventTitle => IsInstitutionCalendar
            ? BaseEventViewModel.PortraitEventTitle(Timeslot.StartTime)
            : EventTitle;

        /// <summary>
        /// Re-evaluated on every read. True only when one of the currently viewed schools has this
        /// event's institution code.
        /// </summary>
        public bool IsInstitutionCalendar =>
            _calendarFilterViewModel.ViewingSchools.Any(vs => vs.InstitutionCode == BaseEventViewModel.InstitutionCode);

        public string AccessTimespanText
        {
            get
            {
                // Text order is: starts label, clock label, start time, clock label, end time,
                // each separated by one space.
                var sb = new StringBuilder("CALENDAR_CREATE_EVENT_STARTS_LABEL".Translate());

                sb.Append(" ");
                sb.Append("CALENDAR_IMPORTANT_DATES_SHORT_FOR_CLOCK".Translate());
                sb.Append(" ");
                sb.Append(StartTime);
                sb.Append(" ");
                sb.Append("CALENDAR_IMPORTANT_DATES_SHORT_FOR_CLOCK".Translate());
                sb.Append(" ");
                sb.Append(EndTime);

                return sb.ToString();
            }
        }

        /// <summary>
        /// Upper-cased with the current culture, so the casing follows the active UI language.
        /// </summary>
        public static string AllDayLabelText => "CALENDAR_ALL_DAY_LABEL".Translate().ToUpper();

        public static string ACCESS_HAS_FILE => "ACCESS_HAS_FILE_ATTACHED".Translate();
        public static string ACCESS_PRIVATE => "CALENDAR_LABEL_EVENT_PRIVATE".Translate();

        /// <summary>
        ///  en las vistas de portrait, los eventos se agrupan por su fecha de filtrado (la propiedad Timeslot.StartTime pertenece a otro día), ejemplo
        /// para la vista de Días en Portrait si un evento se programa el 28 de may y el 1 de jun, en el filtrado de este se cuenta como dos eventos, justo en las fechas de esos días
        /// mientras que la propiedad Timeslot.StartTime = 27 de may, entonces hay que agrupar por la SortedUnderDate y no por Timeslot.StartTime
        /// </summary>
        public DateTime SortedUnderDate { get; private set; }

        /// <summary>
        /// The filter model is kept because IsInstitutionCalendar and GetRelationsImages read it on
        /// each access, so later filter changes show up without rebuilding this object.
        /// </summary>
        public EventTimeslotDisplayViewModel(BaseEventViewModel baseEventViewModel, TimeslotInDate timeslot, DateTime sortedUnderDate, CalendarFilterViewModel calendarFilterViewModel)
        {
            BaseEventViewModel = baseEventViewModel;
            Timeslot = timeslot;
            _calendarFilterViewModel = calendarFilterViewModel;
            SortedUnderDate = sortedUnderDate;
        }

        /// <summary>
        /// If the related-entity lookup returns null, this gives an empty list. Results are
        /// de-duplicated first by entity and then by profile id, so a person reached through two
        /// entities shows one picture.
        /// </summary>
        public List<ImageViewModel> GetRelationsImages()
        {
            var result = BaseEventViewModel.GetRelatedEntityAndProcessCommonEvents(_calendarFilterViewModel, Timeslot)
                ?.DistinctByCustom(x => x.Entity)?.Select(x => x.ProfileImageViewModel)
                ?.DistinctByCustom(i => i.ProfileId)?.ToList() ?? new List<ImageViewModel>();
            return result;
        }
    }
}
