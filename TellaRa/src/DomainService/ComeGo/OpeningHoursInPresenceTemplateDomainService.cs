/*
 * Supplies opening-hours logic for presence templates: translated labels and warnings, lookup of a
 * date's opening hours, fallback times, and checks that entered times fall within opening hours.
 * Opening and closing strings are parsed through DateUtils, with fixed fallbacks when there is no
 * record or time. EnrichWithDefaultOpeningAndClosingHour changes the records it is given, so later
 * lookups on the same list see the widened default hours. ShowOutOfOpeningHoursAlert resolves the
 * dialog service through the service locator and shows the out-of-hours warning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.DTOs.ComeGo.OpeningHoursAndClosedDays;
using TellaRa.Enums.ComeGo;
using TellaRa.Models.Common;
using TellaRa.Services.CrossPlatform;
using TellaRa.Utils;
using CommonServiceLocator;
using I18NPortable;

namespace TellaRa.DomainService.ComeGo
{
    public class OpeningHoursInPresenceTemplateDomainService
    {
        #region Labels and titles

        /// <summary>
        /// These are fallback bounds used when no record or time exists, and they are also written
        /// into default-type records by EnrichWithDefaultOpeningAndClosingHour.
        /// </summary>
        public static string DefaultOpeningHour => "05:00";
        public static string DefaultClosingHour => "23:59";

        /// <summary>
        /// Initial arrival and exit times, used when the list holds no default or specific
        /// opening-hours record.
        /// </summary>
        public static string DefaultArrivalTime => "08:00";
        public static string DefaultExitTime => "16:00";

        /// <summary>
        /// Each label is translated every time it is read, so it follows the current language.
        /// </summary>
        public static string CLOSE_DAY_LABEL_TEXT => "CALENDAR_VACATION_CLOSE_DAY".Translate();
        public static string TIMES_OUTSIDE_OPENING_HOURS_WARNING_TEXT => "COME_GO_WARNING_SPECIFIED_TIMES_OUTSIDE_OPENING_HOURS".Translate();
        public static string OPENING_HOURS_REMARK_BOLD_SUBSTRING_TEXT => "COME_GO_OPENING_HOURS_REMARK_TEXT".Translate();
        public static string OPENING_HOURS_REMARK_TEXT => "COME_GO_OPENING_HOURS_REMARK".Translate();
        public static string MINIMUM_DATE_INVALID_WARNING => "COME_GO_CHECK_IN_OUT_INVALID_MINIMUM_TIME".Translate();
        public static string MAXIMUM_DATE_INVALID_WARNING => "COME_GO_CHECK_IN_OUT_INVALID_MAXIMUM_TIME".Translate();

        #endregion

        /// <summary>
        /// The text is shown only when it is non-empty and the date has a specific-opening-hours
        /// record; default hours alone do not count.
        /// </summary>
        public static bool ShouldShowOpeningHours(string text, List<OpeningHoursDto> openingHours, DateTime date)
        {
            return !string.IsNullOrEmpty(text) && HasSpecialOpeningHours(openingHours, date);
        }

        private static bool HasSpecialOpeningHours(List<OpeningHoursDto> openingHours, DateTime date)
        {
            if (openingHours == null)
            {
                return false;
            }

            return openingHours
                   .Where(oh => oh.Date == date)
                   .Any(oh => oh.Type == OpeningHoursType.SpecificOpeningHours);
        }

        /// <summary>
        /// The list must not be null, unlike in IsClosedDay. The first closed-day record's Name is
        /// inserted into the label.
        /// </summary>
        public static string GetClosedDayText(List<OpeningHoursDto> openingHours)
        {
            var closedDay = openingHours.FirstOrDefault(x => x.Type == OpeningHoursType.ClosedDay);

            if (closedDay == null)
            {
                return string.Empty;
            }

            return string.Format(CLOSE_DAY_LABEL_TEXT, closedDay.Name);
        }

        public static bool IsClosedDay(List<OpeningHoursDto> openingHours)
        {
            if (openingHours == null)
            {
                return false;
            }

            return openingHours.Any(x => x.Type == OpeningHoursType.ClosedDay);
        }

        /// <summary>
        /// A null record still passes an empty string to the color wrapper instead of the bold
        /// remark and the open-close times.
        /// </summary>
        public static string GetHtmlFormattedOpeningHoursString(OpeningHoursDto openingHours)
        {
            return HtmlUtils.StringWithHtmlColor(
                openingHours != null
                    ? HtmlUtils.BoldText(OPENING_HOURS_REMARK_BOLD_SUBSTRING_TEXT + " ") +
                      string.Format(OPENING_HOURS_REMARK_TEXT, openingHours.OpenTime, openingHours.CloseTime)
                    : string.Empty, HtmlUtils.TextColor);
        }

        /// <summary>
        /// Matches on the calendar day of the given date and skips closed-day records; returns null
        /// when nothing matches.
        /// </summary>
        public static OpeningHoursDto GetOpeningHoursOfDate(List<OpeningHoursDto> openingHours, DateTime date)
        {
            return openingHours.FirstOrDefault(x => x.Date == date.Date && x.Type != OpeningHoursType.ClosedDay);
        }

        public static DateTime GetOpeningHoursOpenTimeOrDefault(OpeningHoursDto dto)
        {
            // A null record or null OpenTime falls back to 05:00; an empty string does not fall
            // back.
            return DateUtils.ParseTimeString(dto?.OpenTime ?? DefaultOpeningHour);
        }

        public static DateTime GetOpeningHoursCloseTimeOrDefault(OpeningHoursDto dto)
        {
            return DateUtils.ParseTimeString(dto?.CloseTime ?? DefaultClosingHour);
        }

        public static string GetTimeIsBeforeOpeningHoursWarning(OpeningHoursDto dto)
        {
            return FormatCannotBeEarlierThanTimeWarningText(GetOpeningHoursOpenTimeOrDefault(dto));
        }

        public static string FormatCannotBeEarlierThanTimeWarningText(DateTime openTime)
        {
            return string.Format(MINIMUM_DATE_INVALID_WARNING, DateUtils.TrimToHoursMinutes(openTime).ToString("HH:mm"));
        }

        public static string GetTimeIsAfterOpeningHoursWarning(OpeningHoursDto dto)
        {
            return FormatCannotBeLaterThanTimeWarningText(DateUtils.TrimToHoursMinutes(GetOpeningHoursCloseTimeOrDefault(dto)));
        }

        public static string FormatCannotBeLaterThanTimeWarningText(DateTime closeTime)
        {
            return string.Format(MAXIMUM_DATE_INVALID_WARNING, DateUtils.TrimToHoursMinutes(closeTime).ToString("HH:mm"));
        }

        public static DateTime GetArrivalTimeInitialValue(List<OpeningHoursDto> openingHours)
        {
            // Takes the first default or specific record in list order, whatever its date. Its
            // open time becomes the arrival time, or 08:00 if there is none.
            var arrivalTime = openingHours.FirstOrDefault(x => x.Type is OpeningHoursType.DefaultOpeningHours or OpeningHoursType.SpecificOpeningHours)?.OpenTime ?? DefaultArrivalTime;
            return DateUtils.ParseTimeString(arrivalTime);
        }

        public static DateTime GetExitTimeInitialValue(List<OpeningHoursDto> openingHours)
        {
            var exitTime = openingHours.FirstOrDefault(x => x.Type is OpeningHoursType.DefaultOpeningHours or OpeningHoursType.SpecificOpeningHours)?.CloseTime ?? DefaultExitTime;
            return DateUtils.ParseTimeString(exitTime);
        }

        /// <summary>
        /// Default-type records are overwritten in place with 05:00 and 23:59, while specific and
        /// closed-day records keep their times. A null list comes back as a new empty list.
        /// </summary>
        public static List<OpeningHoursDto> EnrichWithDefaultOpeningAndClosingHour(List<OpeningHoursDto> openingHours)
        {
            var defaultPeriod = openingHours
                               ?.Where(dto => dto.Type == OpeningHoursType.DefaultOpeningHours);

            defaultPeriod?.ForEach(dto =>
            {
                dto.OpenTime = DefaultOpeningHour;
                dto.CloseTime = DefaultClosingHour;
            });

            return openingHours ?? new List<OpeningHoursDto>();
        }

        /// <summary>
        /// Both bounds are exclusive, so a time exactly at opening or closing counts as inside:
        /// with closing at 16:00, an exit at 16:00 passes and 16:01 is outside.
        /// </summary>
        public static bool IsTimeOutsideOpeningHours(DateTime time, OpeningHoursDto openingHours)
        {
            return IsTimeBeforeOpening(time, openingHours) || IsTimeAfterClosing(time, openingHours);
        }

        private static bool IsTimeBeforeOpening(DateTime time, OpeningHoursDto openingHours)
        {
            // An unset time, or a missing or unparsable open time, never counts as outside, so no
            // warning is raised.
            if (time == default || string.IsNullOrEmpty(openingHours?.OpenTime))
            {
                return false;
            }

            var timeOfDay = time.TimeOfDay;

            if (!TimeSpan.TryParse(openingHours.OpenTime, out var openTime))
            {
                return false;
            }

            // Only the time of day is compared, so the date part of the entered time is ignored.
            return timeOfDay < openTime;
        }

        private static bool IsTimeAfterClosing(DateTime time, OpeningHoursDto openingHours)
        {
            if (time == default || string.IsNullOrEmpty(openingHours?.CloseTime))
            {
                return false;
            }

            var timeOfDay = time.TimeOfDay;

            if (!TimeSpan.TryParse(openingHours.CloseTime, out TimeSpan closingTime))
            {
                return false;
            }

            return timeOfDay > closingTime;
        }

        /// <summary>
        /// The flags come back in argument order. The second exit is checked only when it is set,
        /// so leaving it out reports false.
        /// </summary>
        public static Tuple<bool, bool, bool> AreTimesOutsideOpeningHours(OpeningHoursDto openingHours, DateTime entryTime, DateTime firstExitTime, DateTime secondExitTime = default)
        {
            bool isEntryTimeOutside = IsTimeOutsideOpeningHours(entryTime, openingHours);
            bool isFirstExitTimeOutside = IsTimeOutsideOpeningHours(firstExitTime, openingHours);
            bool isSecondExitTimeOutside = secondExitTime != default && IsTimeOutsideOpeningHours(secondExitTime, openingHours);
            return new Tuple<bool, bool, bool>(isEntryTimeOutside, isFirstExitTimeOutside, isSecondExitTimeOutside);
        }

        public static async Task ShowOutOfOpeningHoursAlert()
        {
            await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(new ConfirmBoxTexts
            {
                Title = "WARNING".Translate(),
                Description = TIMES_OUTSIDE_OPENING_HOURS_WARNING_TEXT
            });
            return;
        }
    }
}
