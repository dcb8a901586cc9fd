using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.CustomViews.OptionListBottomSheet;
using TellaRa.DomainService.ComeGo;
using TellaRa.DTOs.ComeGo.OpeningHoursAndClosedDays;
using TellaRa.Enums.ComeGo;
using TellaRa.Models.ComeGo;
using TellaRa.ServiceManagers;
using TellaRa.Utils;
using TellaRa.ViewModels.ComeGo.PresenceDataViewModels;
using I18NPortable;

namespace TellaRa.ViewModels.ComeGo
{
    /// <summary>
    /// The guardian's presence area: the shared texts of its tabs, ISO week helpers, opening hours
    /// lookups, and the schedule of the child whose times are shown, loaded a few weeks at a time.
    /// </summary>
    public class ParentsComeGoViewModel
    {
        public static string TEXT_DAILY_OVER_VIEW_TAB_NAME => "PRESENCE_DAILY_OVERVIEW_TAB".Translate();
        public static string TEXT_TIMES_TAB_NAME => "COME_GO_PICK_UP_AND_ARRIVAL_TIMES".Translate();
        public static string TEXT_PICK_UP_TAB_NAME => "PRESENCE_PICK_UP_TAB".Translate();
        public static string TEXT_ABSENCE_TAB_NAME => "PRESENCE_ABSENCE_TAB".Translate();
        public static string TEXT_OPENING_HOURS_AND_CLOSED_DAYS_TAB_NAME => "COME_GO_OPENING_HOURS_AND_CLOSED_DAYS_TITLE".Translate();
        public static string TEXT_GENERIC_WEEK => "PRESENCE_WEEK".Translate();
        public static string TEXT_TIMES_TIME_LABEL => "PRESENCE_TIMES_TIME_LABEL".Translate();
        public static string TEXT_VACATION_LABEL => "PRESENCE_VACATION_TEXT".Translate();
        public static string TEXT_CANCEL_BTN => "CANCEL".Translate().ToUpper();
        public static string TEXT_SAVE_BTN => "BUTTON_SAVE".Translate().ToUpper();
        public static string TEXT_EDIT_BTN => "BUTTON_EDIT".Translate().ToUpper();

        /// <summary>
        /// Weeks of schedule asked for by the first load and by each LoadMore.
        /// </summary>
        public const int WeeksPerLoad = 4;

        private static ComeGoServiceManager _comeGoServiceManager;
        public static ComeGoServiceManager ComeGoServiceManager => _comeGoServiceManager ??= new ComeGoServiceManager();

        private List<long> _childIds = new List<long>();
        private DateTime _loadedUntil;

        public ChildComeGoInfoViewModel ActiveChild { get; private set; }
        public List<PresenceDayScheduleViewModel> PresenceDays { get; private set; } = new List<PresenceDayScheduleViewModel>();
        public List<PresenceDayScheduleViewModel> LastAddedPresenceDays { get; private set; } = new List<PresenceDayScheduleViewModel>();

        public List<StaticOptionItem<PresenceTemplateEditingOption>> PresenceTemplateEditingOptions =>
            ParentsTimeDomainService.GetPresenceTemplateEditingOptions();

        #region Schedules

        /// <summary>
        /// Loads the first weeks, from the Monday of this ISO week, for the given children and
        /// makes the first child that came back the active one. False when nothing came back.
        /// </summary>
        public async Task<bool> InitializeOrReloadChildSchedules(List<long> childIds)
        {
            _childIds = childIds ?? new List<long>();
            var from = GetMondayOfISO8601Week(GetIso8601WeekOfYear(DateTime.Today), ISOWeek.GetYear(DateTime.Today));
            var to = from.AddDays(WeeksPerLoad * 7 - 1);

            var children = await ComeGoServiceManager.GetPresenceSchedules(new PresenceSchedulesRequestModel(_childIds, from, to));
            var child = children?.FirstOrDefault();
            if (child == null)
            {
                return false;
            }

            ActiveChild = child;
            _loadedUntil = to;
            PresenceDays = ToWeekdaySchedules(child, from, to);
            LastAddedPresenceDays = PresenceDays;
            return true;
        }

        /// <summary>
        /// Loads the next weeks after those already shown, appends their weekdays to PresenceDays
        /// and returns the indexes they got there; an empty list when nothing was added.
        /// </summary>
        public async Task<List<int>> LoadMore()
        {
            if (ActiveChild == null)
            {
                return new List<int>();
            }

            var from = _loadedUntil.Date.AddDays(1);
            var to = from.AddDays(WeeksPerLoad * 7 - 1);
            var children = await ComeGoServiceManager.GetPresenceSchedules(new PresenceSchedulesRequestModel(_childIds, from, to));
            var child = children?.FirstOrDefault(x => x.InstitutionProfile?.InstitutionProfileId == ActiveChild.InstitutionProfile?.InstitutionProfileId) ?? children?.FirstOrDefault();
            if (child == null)
            {
                return new List<int>();
            }

            var added = ToWeekdaySchedules(child, from, to);
            _loadedUntil = to;
            var firstIndex = PresenceDays.Count;
            PresenceDays = PresenceDays.Concat(added).ToList();
            LastAddedPresenceDays = added;
            return Enumerable.Range(firstIndex, added.Count).ToList();
        }

        /// <summary>
        /// Deletes the weekly repetition of a day's template from that day on, and drops the day's
        /// repetition from the shown schedule when the server accepted it.
        /// </summary>
        public async Task<bool> DeleteRepeatedDayPresence(PresenceDayScheduleViewModel presenceDay)
        {
            var deleted = await ComeGoServiceManager.DeleteRepeatedTemplate(new DeletePresenceTemplateRequestModel
            {
                DeleteFromDay = presenceDay.ByDate.ToString("yyyy-MM-dd"),
                PresentTemplateId = presenceDay.Id
            });

            if (deleted)
            {
                presenceDay.IsRepeating = false;
                presenceDay.RepeatToDate = null;
            }

            return deleted;
        }

        /// <summary>
        /// One view model per weekday from from to to, in date order. A weekday the server sent no
        /// template for gets an empty day, so every week fills its five rows.
        /// </summary>
        private static List<PresenceDayScheduleViewModel> ToWeekdaySchedules(ChildComeGoInfoViewModel child, DateTime from, DateTime to)
        {
            var templates = child.DayTemplates ?? new List<DTOs.ComeGo.PresenceDataViewModels.PresenceDaySchedule>();
            var result = new List<PresenceDayScheduleViewModel>();
            for (var date = from.Date; date <= to.Date; date = date.AddDays(1))
            {
                if (date.DayOfWeek is DayOfWeek.Saturday or DayOfWeek.Sunday)
                {
                    continue;
                }

                var template = templates.FirstOrDefault(x => x.ByDate.Date == date);
                result.Add(template != null
                    ? new PresenceDayScheduleViewModel(template)
                    : new PresenceDayScheduleViewModel { ByDate = date, DayOfWeek = (PresenceDayOfWeek)(int)date.DayOfWeek, DayText = date.Day.ToString() });
            }

            return result;
        }

        #endregion

        #region Weeks

        public static int GetIso8601WeekOfYear(DateTime date)
        {
            return ISOWeek.GetWeekOfYear(date);
        }

        /// <summary>
        /// The Monday of the given ISO 8601 week; without a year, the coming week of that number
        /// (this week or a later one), as the times list shows coming weeks.
        /// </summary>
        public static DateTime GetMondayOfISO8601Week(int weekNumber, int? year = null)
        {
            var comingYear = ISOWeek.GetYear(DateTime.Today) + (weekNumber < GetIso8601WeekOfYear(DateTime.Today) ? 1 : 0);
            return ISOWeek.ToDateTime(year ?? comingYear, weekNumber, DayOfWeek.Monday);
        }

        #endregion

        #region Opening hours

        /// <summary>
        /// Opening hours of one institution per date, as a guardian plans with them: default hours
        /// are widened to the whole day, so only specific hours and closed days restrict times.
        /// </summary>
        public static async Task<List<OpeningHoursDto>> GetOpeningHours(string institutionCode, DateTime startDate, DateTime endDate)
        {
            var openingHours = await GetOpeningHoursAsEmployee(institutionCode, startDate, endDate);
            return OpeningHoursInPresenceTemplateDomainService.EnrichWithDefaultOpeningAndClosingHour(openingHours);
        }

        /// <summary>
        /// Opening hours of one institution per date, as the server sends them.
        /// </summary>
        public static async Task<List<OpeningHoursDto>> GetOpeningHoursAsEmployee(string institutionCode, DateTime startDate, DateTime endDate)
        {
            var overviews = await GetOpeningHoursOverview(startDate, endDate, new[] { institutionCode });
            return overviews.FirstOrDefault(x => x.InstitutionCode == institutionCode)?.OpeningHoursDto
                   ?? new List<OpeningHoursDto>();
        }

        public static async Task<List<OpeningHoursOverviewDto>> GetOpeningHoursOverview(DateTime startDate, DateTime endDate, string[] institutionCodes)
        {
            var request = new GetOpeningHoursByByInstitutionCodesRequestModel(institutionCodes,
                DateUtils.GetDateStringFormatForRequestApi(startDate), DateUtils.GetDateStringFormatForRequestApi(endDate));
            var result = await ComeGoServiceManager.GetOpeningHoursByInstitutionCodes(request);
            return result?.OpeningHoursOverviewDto ?? new List<OpeningHoursOverviewDto>();
        }

        /// <summary>
        /// The "opening hours" remark for a date, shown only when the institution has specific
        /// opening hours that day; otherwise empty. Precalculated hours save the lookup.
        /// </summary>
        public static async Task<string> GetOpeningHoursRemarkText(string institutionCode, DateTime date, List<OpeningHoursDto> precalculatedOpeningHours = null)
        {
            var openingHours = precalculatedOpeningHours
                               ?? await GetOpeningHours(institutionCode, date.GetStartOfDate(), date.GetEndOfDate());
            var openingHoursOfDate = OpeningHoursInPresenceTemplateDomainService.GetOpeningHoursOfDate(openingHours, date.Date);
            var text = OpeningHoursInPresenceTemplateDomainService.GetHtmlFormattedOpeningHoursString(openingHoursOfDate);
            return OpeningHoursInPresenceTemplateDomainService.ShouldShowOpeningHours(text, openingHours, date.Date) ? text : string.Empty;
        }

        #endregion
    }
}
