/*
 * Static helpers for showing, rounding, comparing and converting DateTime values, mostly in Danish
 * (da-DK) form. They share the Dk culture and DkTimeZoneInfo, and the static constructor changes
 * the culture of whichever thread first touches the class. Most formatters return an empty string
 * for null, and several also treat DateTime.MinValue as "no date". Time-only values are anchored
 * to year 1 or to MinLeapYear, so they only compare meaningfully with values built the same way.
 */
using System;
using System.Buffers.Text;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using I18NPortable;
using Microsoft.Maui.Devices;
using Formatting = Newtonsoft.Json.Formatting;

namespace TellaRa.Utils;

public static class DateUtils
{
    public static readonly CultureInfo Dk = new("da-DK");

    /// <summary>
    /// Windows and other platforms name the Copenhagen zone differently, so the id is chosen by
    /// operating system. FindSystemTimeZoneById throws if that id is not found, which would fail
    /// the type initializer.
    /// </summary>
    public static readonly TimeZoneInfo DkTimeZoneInfo =
        TimeZoneInfo.FindSystemTimeZoneById(RuntimeInformation.IsOSPlatform(OSPlatform.Windows)
                                                ? "Romance Standard Time"
                                                : "Europe/Copenhagen");

    /// <summary>
    /// DateTime.MinValue.Year is 1, so this is 4. Year 4 is a leap year, so 29 February can be
    /// built in it without an ArgumentOutOfRangeException.
    /// </summary>
    public static readonly int MinLeapYear = (DateTime.MinValue.Year + 3);

    /// <summary>
    /// Runs once, on the thread that first uses DateUtils. It sets only that thread's culture to
    /// invariant; other threads keep theirs.
    /// </summary>
    static DateUtils()
    {
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
    }

    /// <summary>
    /// Midnight on 1 January of year 4. It serves as the fixed base date for TrimToHoursMinutes.
    /// </summary>
    public static DateTime MinDate => new(MinLeapYear, DateTime.MinValue.Month, DateTime.MinValue.Day,
                                          DateTime.MinValue.Hour, DateTime.MinValue.Minute,
                                          DateTime.MinValue.Second);

    /// <summary>
    /// The result has Kind Unspecified, and milliseconds from both inputs are dropped.
    /// </summary>
    public static DateTime CombineDateAndTime(DateTime date, DateTime time)
    {
        return new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second);
    }

    public static DateTime? GetTimeCommonType(this DateTime? date)
    {
        if (date == null)
        {
            return null;
        }

        // Date parts become 1/1/1, so only hour, minute and second survive; sub-second parts are
        // dropped.
        return new DateTime(1, 1, 1, date.Value.Hour, date.Value.Minute,
                            date.Value.Second);
    }

    public static string GetDate(this DateTime? date)
    {
        if (date.HasValue)
        {
            var cultureInfo = Dk;
            var format = "d. MMM";
            var date1 = date.Value.ToString(format, cultureInfo);
            // Adds a trailing period only when the culture's abbreviated month did not already end
            // in one. This gives one period in either case, never two.
            return date1.EndsWith(".", StringComparison.CurrentCulture) ? date1 : $"{date1}.";
        }

        return string.Empty;
    }

    public static DateTime RemoveDate(DateTime dateTime)
    {
        return new DateTime(1, 1, 1, dateTime.Hour, dateTime.Minute, dateTime.Second);
    }

    public static string GetDateAndYear(this DateTime? date)
    {
        if (date.HasValue)
        {
            var cultureInfo = Dk;
            var format = "d. MMM yyyy";
            return date.Value.ToString(format, cultureInfo);
        }

        return string.Empty;
    }

    /// <summary>
    /// The literal period after MMM can double a period already in the abbreviated month name.
    /// Callers collapse ".." afterwards.
    /// </summary>
    private static string LongDateFormat => "d. MMM. yyyy', kl. 'HH':'mm";

    private static string MediumDateFormat => "d. MMM. yyyy' 'HH':'mm";

    private static string ShortDateFormat => "ddd D. dd MMM";

    /// <summary>
    /// Mutable static, unlike its neighbours. GetShortDateFromDateTimeInPresenceDistribution strips
    /// the final period this format adds.
    /// </summary>
    private static string ShortDateFormatInPresenceDistribution = "ddd. D. dd. MMM.";

    public static string VeryShortDateFormat => "d. MMM yyyy";

    public static string MonthAndYear => "MMMM yyyy";

    private static string ShortDateMonthYearFormat => "dd/MM/yyyy";

    private static string LongDateFormatWithAbbreviationDayOfWeek => $"ddd {VeryShortDateFormat}' 'HH':'mm";

    /// <summary>
    /// Built on each access from a translated format text, so it follows the current I18N language.
    /// </summary>
    public static string LongDateDanishFormat =>
        $"{FullDateAndYearFormatText} {TimeDanishFormat}";

    /// <summary>
    /// hh is the 12-hour clock and the format has no AM/PM marker.
    /// </summary>
    public static string LongMonthDateYearFormat => "MM/dd/yyyy hh:mm:ss";

    public static string GetLongDate(this DateTime? date)
    {
        if (date.HasValue)
        {
            var cultureInfo = Dk;
            var format = LongDateFormat;
            // Collapses the doubled period LongDateFormat can produce, for example "mar.." to
            // "mar.".
            return date.Value.ToString(format, cultureInfo).Replace("..", ".");
        }

        return string.Empty;
    }

    public static string GetRelativeDateText(DateTime? dateTime, DateTime? currentTime)
    {
        if (dateTime.HasValue && currentTime.HasValue)
        {
            // Both times are turned to UTC for the gap and to local time for the date checks; an
            // item time of unspecified kind is taken as UTC; Math.Abs makes future dates fall into
            // the same bands.
            var itemLocal = dateTime.Value.ToLocalTime();
            // A current time of Unspecified kind is first treated as local by ToUniversalTime,
            // then turned back, so it stays as given.
            var currentLocal = currentTime.Value.ToUniversalTime().ToLocalTime();
            var localTime = currentLocal.ToUniversalTime().Ticks;
            var utcTime = itemLocal.ToUniversalTime().Ticks;
            var elapsedTime = new TimeSpan(localTime - utcTime);
            var elapsedTimeInSeconds = Math.Abs(elapsedTime.TotalSeconds);

            // The calendar-day checks run before the elapsed-seconds bands. A time from earlier
            // today, or later today, always gives TODAY.
            if (itemLocal.Date == currentLocal.Date)
            {
                // The printed time uses the original dateTime, not itemLocal, so no time-zone
                // shift appears in the text.
                return I18NPortable.Extensions.Translate("TODAY") + " " + dateTime.Value.ToString(@"HH\:mm", Dk);
            }

            if (currentLocal.Date - TimeSpan.FromDays(1) == itemLocal.Date)
            {
                return I18NPortable.Extensions.Translate("YESTERDAY") + " " + dateTime.Value.ToString(@"HH\:mm", Dk);
            }

            // Bands use 86400 seconds per day: 6 days is 518400, 30 days is 2592000, 300 days is
            // 25920000. For example, an item 3 days before now gives 259200 seconds and falls in
            // this band, so it shows weekday and time.
            if (elapsedTimeInSeconds < 518400) //less than 6 days
            {
                // Android gets the weekday without a literal period after it; other platforms add
                // one.
                return dateTime.Value.ToString(Microsoft.Maui.Devices.DeviceInfo.Platform == DevicePlatform.Android
                                                   ? @"ddd HH\:mm"
                                                   : @"ddd\. HH\:mm", Dk).ToUpperFirstCharacter();
            }

            if (elapsedTimeInSeconds < 2592000) //less than 30 days
            {
                return dateTime.Value.ToString(Microsoft.Maui.Devices.DeviceInfo.Platform == DevicePlatform.Android
                                                   ? @"ddd d\. MMM HH\:mm"
                                                   : @"ddd\. d\. MMM HH\:mm", Dk).ToUpperFirstCharacter();
            }

            if (elapsedTimeInSeconds < 25920000) //less than 300 days
            {
                return dateTime.Value.ToString(@"d\. MMM HH\:mm", Dk).ToUpperFirstCharacter();
            }

            return dateTime.Value.ToString(@"d\. MMM yyyy", Dk).ToUpperFirstCharacter();
        }

        return string.Empty;
    }

    public static string GetLongDateWithDayAbbreviation(this DateTime? date)
    {
        if (!date.HasValue)
        {
            return string.Empty;
        }

        var cultureInfo = Dk;
        var format = LongDateFormatWithAbbreviationDayOfWeek;
        // Format is "ddd d. MMM yyyy HH:mm". Only the first character, the weekday, is
        // capitalised.
        var str = date.Value.ToString(format, cultureInfo);
        return str.ToUpperFirstCharacter();
    }

    public static string GetMediumDateFormat(DateTime? date)
    {
        if (date.HasValue)
        {
            var cultureInfo = Dk;
            var format = MediumDateFormat;
            return date.Value.ToString(format, cultureInfo).Replace("..", ".");
        }

        return string.Empty;
    }

    public static string GetShortDate(this DateTime? date, string format)
    {
        if (date.HasValue)
        {
            var cultureInfo = Dk;
            // Uppercases the whole result with the current culture, not only the first letter.
            return date.Value.ToString(format, cultureInfo).ToUpper();
        }

        return string.Empty;
    }

    public static string GetShortDateWithoutLocalization(DateTime? date, string format)
    {
        if (date.HasValue)
        {
            var cultureInfo = CultureInfo.InvariantCulture;
            // Day and month names come from the invariant culture, so they are in English.
            return date.Value.ToString(format, cultureInfo).ToUpper();
        }

        return string.Empty;
    }

    public static string GetShortDate(DateTime? date)
    {
        // The two-argument overload uppercases; ".." is then collapsed for month names that
        // already end in a period.
        return GetShortDate(date, ShortDateFormat).Replace("..", ".");
    }

    public static string GetShortDateFromDateTimeInPresenceDistribution(DateTime date)
    {
        // The DateTime converts to DateTime?, so this goes through the uppercasing overload.
        var formattedDate = GetShortDate(date, ShortDateFormatInPresenceDistribution);
        // Drops the last character, the period after MMM. For example "MAN. D. 03. MAR." becomes
        // "MAN. D. 03. MAR".
        return !string.IsNullOrEmpty(formattedDate) ? formattedDate.Remove(formattedDate.Length - 1) : formattedDate;
    }


    public static string GetShortDateWithDayMonthYear(DateTime? dateTime)
    {
        return GetShortDateWithoutLocalization(dateTime, ShortDateMonthYearFormat);
    }

    public static string GetLongDateForScreenReader(DateTime? date)
    {
        if (date.HasValue)
        {
            var cultureInfo = Dk;
            var format = MediumDateFormat;
            // Produces the same text as GetMediumDateFormat.
            return date.Value.ToString(format, cultureInfo).Replace("..", ".");
        }

        return string.Empty;
    }

    /// <summary>
    /// The quoted 'd. ' is a literal "d. " before the day number, so a date prints as "d. 5. …".
    /// </summary>
    private static readonly string LongDateWithDatePrefixFormat = "'d. 'd. MMM. yyyy' kl. 'HH':'mm";

    public static string GetLongDateWithDatePrefix(this DateTime? date)
    {
        if (date.HasValue)
        {
            var cultureInfo = Dk;
            var datePrefixFormat = LongDateWithDatePrefixFormat;
            return date.Value.ToString(datePrefixFormat, cultureInfo).Replace("..", ".");
        }

        return string.Empty;
    }

    public static string GetFullDateIncludingWeekName(DateTime date)
    {
        // MinValue is treated as "no date" and gives an empty string.
        if (date == DateTime.MinValue)
        {
            return string.Empty;
        }

        return date.ToString("dddd d. MMMM yyyy", Dk);
    }

    public static string GetFullDateIncludingWeekNameShortMonth(DateTime date)
    {
        if (date == DateTime.MinValue)
        {
            return string.Empty;
        }

        return date.ToString("dddd d. MMM yyyy", Dk);
    }

    public static string GetFullDateAndTimeIncludingWeekNameShortMonthWithoutYear(this DateTime? date)
    {
        // Both null and a MinValue inside the nullable are treated as "no date".
        if (date == null || date == DateTime.MinValue)
        {
            return string.Empty;
        }

        return date.Value.ToString("dddd 'd.' d'.' MMM', kl.' HH':'mm", Dk);
    }

    public static string GetDateAndFullMonth(DateTime date)
    {
        if (date == DateTime.MinValue)
        {
            return string.Empty;
        }

        return date.ToString("dd. MMMM", Dk);
    }

    public static string GetDayIncludeWeekDayAndMonth(DateTime date)
    {
        return date.ToString("dddd. dd. MMMM", Dk);
    }

    public static string GetDayIncludeWeekDayMonthAndTimes(DateTime date)
    {
        return date.ToString("dddd 'd.' dd. MMM", Dk);
    }

    public static string GetDayIncludeWeekDayMonthAndYear(this DateTime date)
    {
        return date.ToString("ddd dd. MMM yyyy", Dk);
    }

    public static string GetDayIncludeMonthAndYear(this DateTime date)
    {
        return date.ToString("'d.' dd. MMM yyyy", Dk);
    }

    public static string GetDayIncludeShortenedWeekDayAndMonth(DateTime date)
    {
        return date.ToString("ddd dd. MMM", Dk);
    }

    public static string GetFullDate(DateTime date)
    {
        return date.ToString("dddd dd. MMMM yyyy", Dk);
    }

    public static DateTime RemoveMilisecondsInDateTime(DateTime dateTime)
    {
        // Subtracts only the millisecond component. Ticks below one millisecond remain, and the
        // Kind is kept.
        return dateTime.AddMilliseconds(-dateTime.Millisecond);
    }

    /// <summary>
    /// Uses a period between hour and minute; ApiTimeFormat below uses a colon.
    /// </summary>
    public static string TimeFormat => "HH.mm";
    public static string ApiTimeFormat => "HH:mm";
    /// <summary>
    /// "HH" is the 24-hour clock hour, so this prints the hour followed by the
    /// minutes.
    /// </summary>
    public static string TimeDanishFormat => "HH.mm";
    public static string FullMonthAndYear => "MMMM yyyy";
    public static string MonthInStringFormat(DateTime date) => date.ToString("MMM", DateUtils.Dk);

    public static string GetApiTimeFormat(DateTime? date)
    {
        if (date != null)
        {
            return date.Value.ToString(ApiTimeFormat, DateUtils.Dk);
        }

        return string.Empty;
    }

    public static string GetTime(DateTime? date)
    {
        if (date.HasValue)
        {
            return date.Value.ToString(TimeFormat, Dk);
        }

        return string.Empty;
    }

    /// <summary>
    /// This method should be used to get value of dateTime when calling API
    /// </summary>
    /// <param name="date">value of date</param>
    public static string GetDateStringFormatForRequestApi(this DateTime? date)
    {
        // Returns null, not an empty string, for null input. With no culture passed, formatting
        // uses the current thread culture.
        return date?.ToString("yyyy-MM-dd");
    }

    /// <summary>
    /// This method should be used to get value of dateTime when calling API
    /// </summary>
    /// <param name="dateTime">value of time</param>
    public static string GetDateTimeLocalStringFormatForRequestApi(this DateTime? dateTime)
    {
        if (!dateTime.HasValue)
        {
            return null;
        }

        var valueDateTime = dateTime.Value;
        // Rebuilding with Kind Local makes the "o" format append the device's UTC offset, for
        // example +01:00. Ticks below a millisecond are dropped.
        valueDateTime = new DateTime(valueDateTime.Year, valueDateTime.Month, valueDateTime.Day,
                                     valueDateTime.Hour, valueDateTime.Minute, valueDateTime.Second,
                                     valueDateTime.Millisecond, DateTimeKind.Local);

        return valueDateTime.ToString("o");
    }

    public static DateTime SetTimeToUpcomingHalfHour(DateTime dateTime)
    {
        // Minutes go up to the next quarter hour, then 30 minutes are added. halfHour is 2
        // quarters.
        var roundingBase = 15;
        var halfHour = 30 / roundingBase;

        var currentStartTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, 0, 0);
        var roundedMinutes = dateTime.Minute / roundingBase;
        // Any minute not on a quarter counts as the next quarter. For example 10:07 gives 1, so
        // the result is 10:00 + 15 × (1 + 2) = 10:45. 10:00 gives 10:30. Seconds are ignored, so
        // 10:00:40 also gives 10:30.
        roundedMinutes += dateTime.Minute % roundingBase > 0 ? 1 : 0;
        return currentStartTime.AddMinutes(roundingBase * (roundedMinutes + halfHour));
    }

    /// <summary>
    /// This method should be used to set the minute to an specific value based on
    /// the time is located in the closest minute rage.
    /// For example: if minuteInterval = 15 -> the minute is rounded to 0, 15, 30 or 45
    /// </summary>
    /// <param name="unroundedDateTime">Current DateTime</param>
    /// <param name="minuteInterval">The minute value should be calculated before return</param>
    /// <returns></returns>
    public static DateTime RoundToNearestXMinuteInterval(this DateTime unroundedDateTime, int minuteInterval)
    {
        var timespan = TimeSpan.FromMinutes(minuteInterval);
        // The remainder is taken from tick 0, so intervals that divide a day align to midnight. An
        // interval of 0 makes this divide by zero and throw.
        long overflow = unroundedDateTime.Ticks % timespan.Ticks;

        // Exactly half an interval rounds down, because the test is strict. With 15 minutes,
        // 10:07:30 gives 10:00 and 10:08 gives 10:15.
        long adjust = overflow > timespan.Ticks / 2 ? timespan.Ticks : 0;

        return new DateTime(unroundedDateTime.Ticks + adjust - overflow, unroundedDateTime.Kind);
    }

    public static DateTime RoundUpToMinuteInterval(this DateTime unroundedDateTime, int minuteInterval)
    {
        var timespan = TimeSpan.FromMinutes(minuteInterval);
        // Seconds are cut first, so 10:15:40 with a 15-minute interval stays at 10:15 instead of
        // rising to 10:30.
        var updatedTimeWithoutSecond = new DateTime(unroundedDateTime.Year, unroundedDateTime.Month,
                                                    unroundedDateTime.Day, unroundedDateTime.Hour,
                                                    unroundedDateTime.Minute, 0, unroundedDateTime.Kind);
        long overflow = updatedTimeWithoutSecond.Ticks % timespan.Ticks;
        // Already-aligned times are left alone. With 15 minutes, 10:16 gets 14 minutes added and
        // becomes 10:30.
        long minuteToAdd = overflow != 0 ? timespan.Ticks - overflow : 0;

        return new DateTime(updatedTimeWithoutSecond.Ticks + minuteToAdd, updatedTimeWithoutSecond.Kind);
    }

    public static DateTime RoundDownToNearestXMinutes(this DateTime unroundedDateTime, TimeSpan timeSpan)
    {
        // Integer division truncates toward tick 0. The result has Kind Unspecified, whatever the
        // input's Kind was.
        return new DateTime(unroundedDateTime.Ticks / timeSpan.Ticks * timeSpan.Ticks);
    }

    public static DateTime DiscardSecond(this DateTime dateTime)
    {
        return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, 0,
                            dateTime.Kind);
    }

    /// <summary>
    /// Looked up from translations on every access, so it reflects the language active at call
    /// time.
    /// </summary>
    public static string FullDateAndYearFormatText =>
        I18NPortable.Extensions.Translate("CALENDAR_LABEL_EVENT_DATEFORMAT");

    public static string GetFullDateAndYear(DateTime dateTime)
    {
        if (dateTime == DateTime.MinValue)
        {
            return string.Empty;
        }

        // Day number and period, then "MMMM yyyy" with its first letter capitalised, for example
        // "5. Marts 2024".
        return dateTime.ToString("d.", Dk) + " " +
               dateTime.ToString(FullMonthAndYear, Dk).ToUpperFirstCharacter();
    }

    public static string GetFullMonthAndYearFromDate(DateTime date)
    {
        if (date == DateTime.MinValue)
        {
            return string.Empty;
        }

        return date.ToString(FullMonthAndYear, Dk).ToUpperFirstCharacter();
    }

    public static string GetCommonDateTimeFormat(this DateTime dateTime)
    {
        if (dateTime == DateTime.MinValue)
        {
            return string.Empty;
        }

        return dateTime.ToString("dddd, dd MMMM yyyy", Dk).ToUpperFirstCharacter();
    }

    public static string GetWeekdayAndTime(this DateTime dateTime)
    {
        return dateTime.ToString("ddd, HH.mm", Dk);
    }

    public static string GetWeekdayNameFromDayOfWeek(DayOfWeek day)
    {
        return Dk.DateTimeFormat.GetDayName(day);
    }

    public static int CompareDates(DateTime date1, DateTime date2)
    {
        // Times are zeroed so only the calendar day decides. The result has the sign of
        // DateTime.Compare.
        var testevent = new DateTime(date1.Year, date1.Month, date1.Day, 0, 0, 0);
        var baseline = new DateTime(date2.Year, date2.Month, date2.Day, 0, 0, 0);
        var compare = DateTime.Compare(testevent, baseline);
        return compare;
    }

    public static bool IsTimeBefore(this DateTime date1, DateTime date2)
    {
        return CompareTimes(date1, date2) < 0;
    }

    public static bool IsTimeSame(this DateTime date1, DateTime date2)
    {
        return CompareTimes(date1, date2) == 0;
    }

    public static bool IsTimeAfter(this DateTime date1, DateTime date2)
    {
        return CompareTimes(date1, date2) > 0;
    }

    public static int CompareTimes(DateTime date1, DateTime date2)
    {
        // Both sides lose their date and seconds through TrimToHoursMinutes. For example 23:59:50
        // on one day and 23:59:10 on another compare equal.
        return DateTime.Compare(TrimToHoursMinutes(date1), TrimToHoursMinutes(date2));
    }

    public static int CompareMonth(DateTime date1, DateTime date2)
    {
        // Days are set to 1, so any two dates in the same month and year compare equal.
        var testevent = new DateTime(date1.Year, date1.Month, 1, 0, 0, 0);
        var baseline = new DateTime(date2.Year, date2.Month, 1, 0, 0, 0);
        var compare = DateTime.Compare(testevent, baseline);
        return compare;
    }

    public static int CompareOnlyDates(DateTime date1, DateTime date2)
    {
        // Both dates move to leap year 4, so year is ignored and 29 February is valid. For example
        // 31 December compares after 1 January of any year.
        var testevent = new DateTime(MinLeapYear, date1.Month, date1.Day, 0, 0, 0);
        var baseline = new DateTime(MinLeapYear, date2.Month, date2.Day, 0, 0, 0);
        return DateTime.Compare(testevent, baseline);
    }

    public static int CompareDatesIgnoringSeconds(this DateTime date1, DateTime date2)
    {
        // Building without seconds or milliseconds means 10:15:59 and 10:15:00 compare equal.
        var testevent = new DateTime(date1.Year, date1.Month, date1.Day, date1.Hour, date1.Minute, 0);
        var baseline = new DateTime(date2.Year, date2.Month, date2.Day, date2.Hour, date2.Minute, 0);
        var compare = DateTime.Compare(testevent, baseline);
        return compare;
    }

    public static string GetDayDateMonthToAndFromTime(this DateTime? date1, DateTime? date2)
    {
        if (date1 == null || date2 == null)
        {
            return "";
        }

        // The day text comes from date1 only; date2 contributes just its time. The time separator
        // is a period, as in TimeFormat.
        return GetDayIncludeWeekDayAndMonth(date1.Value) + " " + GetTime(date1) + " - " +
               GetTime(new DateTime?(date2.Value));
    }

    public static DateTime GetStartOfDate(this DateTime dateTime)
    {
        return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, 0, 0, 0);
    }

    public static DateTime GetEndOfDate(this DateTime dateTime)
    {
        // Stops at 23:59:59, so a value like 23:59:59.5 on the same day lies after it.
        return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, 23, 59, 59);
    }


    public static string GetFirstLetterOfWeekdayName(DayOfWeek day)
    {
        // Takes the first character of the capitalised Danish weekday name.
        return GetWeekdayNameFromDayOfWeek(day).CapitalizeFirstCharacter()[0].ToString();
    }

    public static bool CheckIfInBetweenTwoDate(this DateTime checkDate, DateTime? startDate, DateTime? endDate)
    {
        // A null bound is open on that side, and both ends are inclusive.
        startDate ??= DateTime.MinValue;
        endDate ??= DateTime.MaxValue;
        return startDate <= checkDate && checkDate <= endDate;
    }

    public static bool CheckOnlyDateIfInBetweenTwoDate(this DateTime checkDate, DateTime? startDate, DateTime? endDate)
    {
        // Bounds widen to whole days: start becomes 00:00:00 and end becomes 23:59:59. checkDate
        // keeps its own time.
        var startDateTemp = (startDate ?? DateTime.MinValue).GetDateOnly();
        var endDateTemp = (endDate ?? DateTime.MaxValue).GetDateOnly(false);
        return startDateTemp <= checkDate && checkDate <= endDateTemp;
    }

    public static DateTime GetDateOnly(this DateTime dateTime, bool startOfDay = true)
    {
        int hour, minute, sec;
        if (startOfDay)
        {
            var startTime = 0;
            sec = startTime;
            minute = startTime;
            hour = startTime;
        }
        else
        {
            hour = 23;
            minute = 59;
            sec = 59;
        }

        // Result has Kind Unspecified, and milliseconds of the input are dropped.
        return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, hour, minute, sec);
    }

    public static string GetDayAndDayOfWeekString(DateTime dateTime)
    {
        if (dateTime == DateTime.MinValue)
        {
            return string.Empty;
        }

        return dateTime.ToString("dd",Dk) + " " + GetDayOfWeekString(dateTime);
    }

    public static string GetMonthString(this DateTime dateTime)
    {
        if (dateTime == DateTime.MinValue)
        {
            return string.Empty;
        }

        // ToTitleCase capitalises the Danish month name, which the culture gives in lower case.
        return Dk.TextInfo.ToTitleCase(dateTime.ToString("MMMM",Dk));
    }
    
    public static string GetDayOfWeekString(this DateTime dateTime)
    {
        return GetDayOfWeekString(dateTime.DayOfWeek);
    }

    public static string GetDayOfWeekString(DayOfWeek dayOfWeek)
    {
        var dayName = Dk.DateTimeFormat.GetDayName(dayOfWeek);
        var dayTitle = Dk.TextInfo.ToTitleCase(dayName);
        return dayTitle;
    }

    public static string GetHourOfDay(int time)
    {
        // time must be 0–23, or the DateTime constructor throws.
        var dateTime = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, time, 0, 0);
        return dateTime.ToString(TimeFormat, Dk);
    }

    public static DateTime ConvertTimespanToDateTime(this TimeSpan timespan)
    {
        // Uses the Hours component, not TotalHours, so whole days are dropped. For example
        // 1.02:30:00 becomes 02:30:00 on 1/1/1.
        return new DateTime(1, 1, 1, timespan.Hours, timespan.Minutes,
                            timespan.Seconds);
    }

    public static TimeSpan ConvertDateToTimeSpan(this DateTime value)
    {
        return new TimeSpan(value.Hour, value.Minute, value.Second);
    }

    public static string GetTitleDateForPortraitView(DateTime dateTime)
    {
        return GetDayOfWeekString(dateTime) + " " + GetFullDateAndYear(dateTime);
    }

    public static DateTime ConvertTimeStampToDateTime(long timeStamp)
    {
        // Treats timeStamp as seconds after 1970-01-01 00:00. The result has Kind Unspecified, not
        // Utc.
        var dateTime = new DateTime(1970, 1, 1);
        dateTime = dateTime.AddSeconds(timeStamp);

        return dateTime;
    }

    public static DateTime CombineDateTimeAndTimeSpan(this DateTime dateTime, TimeSpan timespan)
    {
        // As in ConvertTimespanToDateTime, any days in timespan are dropped.
        return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, timespan.Hours, timespan.Minutes,
                            timespan.Seconds);
    }

    public static DateTime FirstDayOfMonth(this DateTime date) => new(date.Year, date.Month, 1);

    /// <summary>
    /// The ISO 8601 week number (weeks start on Monday, week 1 holds the year's first Thursday).
    /// </summary>
    public static int Iso8601WeekOfYear(this DateTime date) => ISOWeek.GetWeekOfYear(date);

    public static DateTime GetLastDateInMonth(DateTime startDate)
    {
        // DaysInMonth handles leap years, so February 2024 ends on the 29th at 23:59:59.
        return new DateTime(startDate.Year, startDate.Month, DateTime.DaysInMonth(startDate.Year, startDate.Month), 23,
                            59, 59);
    }

    /// <summary>
    /// Using with monday as first day of week, which is the Danish standard instead of the international standard of sunday.
    /// </summary>
    public static int ToWeekMaskValueOnUI(this DayOfWeek dayOfWeek)
    {
        // Gives Monday 0 through Saturday 5 and Sunday 6, so the week starts on Monday.
        return dayOfWeek == DayOfWeek.Sunday ? 6 : dayOfWeek - DayOfWeek.Monday;
    }

    public static string ToDurationFormat(this TimeSpan timeSpan)
    {
        var stringBuilder = new StringBuilder();
        // The test uses TotalHours but prints the Hours component, so whole days are left out. No
        // part is zero-padded, so 1:05:09 prints "1:5:9".
        if ((int)timeSpan.TotalHours > 0)
        {
            var hourMinuteValue = timeSpan.Hours.ToString();
            stringBuilder.Append(hourMinuteValue);
            stringBuilder.Append(":");
        }

        if ((int)timeSpan.TotalMinutes > 0)
        {
            var hourMinuteValue = timeSpan.Minutes.ToString();
            stringBuilder.Append(hourMinuteValue);
            stringBuilder.Append(":");
        }
        else
        {
            stringBuilder.Append("00");
            stringBuilder.Append(":");
        }

        var secondValue = timeSpan.Seconds.ToString();
        stringBuilder.Append(secondValue);
        return stringBuilder.ToString();
    }

    public static int CalculateAge(DateTime birthDate)
    {
        // Depends on the device clock via DateTime.Now, not DkLocalNow.
        var today = DateTime.Now;
        var age = today.Year - birthDate.Year;

        // Subtracts a year until the birthday has passed this year. A 29 February birth counts as
        // passed only from 1 March in non-leap years.
        if (today.Month < birthDate.Month ||
            (today.Month == birthDate.Month && today.Day < birthDate.Day))
        {
            age--;
        }

        return age;
    }

    public static DateTime SetTime(this DateTime dateTime, int hour, int minute, int sec)
    {
        // Only the calendar date is kept; Kind becomes Unspecified.
        return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, hour, minute, sec);
    }

    public static bool IsWeekends(this DateTime dateTime) {
        return dateTime.DayOfWeek is DayOfWeek.Saturday or DayOfWeek.Sunday;
    }
    
    public static bool IsSameWeekendsWith(this DateTime dateTime, DateTime otherDateTime)
    {
        // Compares calendar days only, ignoring time.
        var diff = Math.Abs(dateTime.Date.Subtract(otherDateTime.Date).Days);

        // Both days must be Saturday or Sunday and at most one day apart. A Saturday and the
        // Sunday after it match; a Sunday and the next Saturday, six days apart, do not.
        return dateTime.IsWeekends() && otherDateTime.IsWeekends() && (diff == 0 || diff== 1);
    }

    /// <summary>
    /// Converts from the UTC clock, so it gives Copenhagen wall time whatever the device's zone.
    /// The result has Kind Unspecified.
    /// </summary>
    public static DateTime DkLocalNow => TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, DkTimeZoneInfo);

    public static DateTime ParseTimeString(string hourString) {
        // Parsed with Danish rules; unparsable text throws FormatException. Any date part is
        // discarded.
        return DateTime.Parse(hourString, Dk).TrimToHoursMinutes();
    }

    public static DateTime TrimToHoursMinutes(this DateTime dateTime) {
        // Rebuilt on MinDate (year 4), so seconds, milliseconds, date and Kind are all discarded.
        var historyDate = MinDate;
        historyDate = historyDate.AddHours(dateTime.Hour);
        historyDate = historyDate.AddMinutes(dateTime.Minute);
        return historyDate;
    }
}
