/*
 * Wraps one day of a child's presence schedule for display. It supplies translated static labels,
 * copies a presence-day DTO into settable properties, and derives display text and visibility
 * flags from them. TimeLabel builds HTML-coloured time text from the entry and exit times, the
 * default-time flags, the activity type and ShowAlertColor. The activity and spare-time strings
 * feed their matching Show flags, and IsOnVacation hides remarks, activity status, spare time and
 * repeating. Derived values are recomputed on each read, so changing a property after construction
 * changes them, except DayText.
 */
using System;
using TellaRa.DTOs.ComeGo.PresenceDataViewModels;
using TellaRa.DTOs.ComeGo.UpdatePresenceDay;
using TellaRa.Enums.ComeGo;
using TellaRa.Models.ProfileModels;
using TellaRa.Plugins;
using TellaRa.Utils;
using TellaRa.Utils.ValidationPattern.Attributes;
using static I18NPortable.Extensions;

namespace TellaRa.ViewModels.ComeGo.PresenceDataViewModels;

/// <summary>
/// Holds no collections or services; its derived members read only its own properties and the
/// static label members.
/// </summary>
public class PresenceDayScheduleViewModel
{
    /// <summary>
    /// Each label is an expression-bodied static property, so Translate runs on every read and uses
    /// whatever language is active at that moment.
    /// </summary>
    public static string TEXT_TIMES_DATE_LABEL => "PRESENCE_DATE".Translate();
    /// <summary>
    /// The upper-case variants call ToUpper on the translated text.
    /// </summary>
    public static string TEXT_TIMES_ARRIVE_LABEL => "PRESENCE_ARRIVAL_TIME".Translate().ToUpper();
    public static string TEXT_TIMES_DEPARTURE_LABEL => "PRESENCE_DEPARTURE_TIME".Translate().ToUpper();
    public static string TEXT_TIMES_DEPARTURE_FROM_LABEL => "PRESENCE_DEPARTURE_TIME_FROM".Translate().ToUpper();
    public static string TEXT_TIMES_DEPARTURE_TO_LABEL => "PRESENCE_DEPARTURE_TIME_TO".Translate().ToUpper();
    public static string TEXT_TIMES_DETAILS_EXIT_WITH_LABEL => "PRESENCE_TIMES_DETAILS_EXIT_WITH".Translate();
    public static string TEXT_TIMES_DETAILS_FREE_ACTIVITY => "PRESENCE_TIMES_DETAILS_FREE_ACTIVITY".Translate();
    public static string TEXT_TIMES_EXITS_WITH_LABEL => "PRESENCE_EXIT_WITH".Translate();
    public static string TEXT_TIMES_SEND_HOME => "COME_GO_ACTIVITY_CHECK_OUT".Translate().ToUpper();
    public static string TEXT_FREE_ACTIVITY_LABEL => "COME_GO_ACTIVITY_BACK_FROM_ACTIVITY".Translate().ToUpper();
    /// <summary>
    /// Uses the same key as TEXT_FREE_ACTIVITY_LABEL but skips ToUpper, so the text keeps its
    /// translated casing.
    /// </summary>
    public static string TEXT_FREE_ACTIVITY_LABEL_ACCESSIBILITY => "COME_GO_ACTIVITY_BACK_FROM_ACTIVITY".Translate();
    public static string TEXT_FREE_ACTIVITY_COMMENT_LABEL => "PRESENCE_DEPARTURE_TIME_FREE_ACTIVITY_COMMENT".Translate();
    public static string TEXT_FREE_ACTIVITY_START_TIME => "PRESENCE_DEPARTURE_TIME_FREE_ACTIVITY_FROM".Translate().ToUpper();
    public static string TEXT_FREE_ACTIVITY_END_TIME => "PRESENCE_DEPARTURE_TIME_FREE_ACTIVITY_TO".Translate().ToUpper();

    /// <summary>
    /// These prefixes end in ": " so a value can be appended directly after them.
    /// </summary>
    public static string PickUpStaticLabel => TEXT_TIMES_EXITS_WITH_LABEL + ": ";
    public static string RemarkStaticLabel => "PRESENCE_COMMENT".Translate() + ": ";
    public static string ActivitySpareTimeStaticLabel => StringUtils.ToUpperFirstCharacter(TEXT_FREE_ACTIVITY_LABEL) + ": ";
    public static string COMMENT_MAX_TEXT_ALLOW => "COME_GO_COMMENT_MAX_CHARACTERS".Translate();
    /// <summary>
    /// Only the comment word is upper-cased. The max-characters text is appended after a space in
    /// its translated casing; the accessibility variant below skips ToUpper entirely.
    /// </summary>
    public static string REMARK_TITLE_LABEL => "PRESENCE_COMMENT".Translate().ToUpper() + " " + COMMENT_MAX_TEXT_ALLOW;
    public static string REMARK_TITLE_LABEL_ACCESSIBILITY => "PRESENCE_COMMENT".Translate() + " " + COMMENT_MAX_TEXT_ALLOW;
    public static string FREE_ACTIVITY_REMARK_TITLE_LABEL => TEXT_FREE_ACTIVITY_COMMENT_LABEL.ToUpper() + " " + COMMENT_MAX_TEXT_ALLOW;
    public static string FREE_ACTIVITY_REMARK_TITLE_LABEL_ACCESSIBLITY => TEXT_FREE_ACTIVITY_COMMENT_LABEL + " " + COMMENT_MAX_TEXT_ALLOW;
    public static string TEXT_REPEATED_WEEKLY_TITLE => "COME_GO_TIMES_REPEATED_WEEKLY".Translate();
    public static string TEXT_REPEATED_WEEKLY_EXPIRED_DATE => "COME_GO_TIMES_REPEATED_WEEKLY_EXPIRED_DATE".Translate().ToUpper();
    public static string ACCESS_DELETE_WEEKLY_BTN => "COME_GO_DELETE_WEEKLY_ACCESS".Translate();
    /// <summary>
    /// Stands in for any time that is missing or flagged as default in TimeLabel.
    /// </summary>
    public static string TIME_NOT_FILLED_OUT_TEXT => "COME_GO_NOT_FILLED_OUT".Translate();

    /// <summary>
    /// Leaves every property at its default. ByDate is then DateTime.MinValue, so AllowToUpdate is
    /// false, and DayText stays null.
    /// </summary>
    public PresenceDayScheduleViewModel()
    {
    }

    /// <summary>
    /// Copies every field from the DTO; DayText is derived from ByDate, so ByDate 2024-03-07 gives
    /// "7".
    /// </summary>
    public PresenceDayScheduleViewModel(PresenceDaySchedule dto)
    {
        Id = dto.Id;
        DayOfWeek = dto.DayOfWeek;
        EntryTime = dto.EntryTime;
        ExitTime = dto.ExitTime;
        ByDate = dto.ByDate;
        ExitWith = dto.ExitWith;
        Comment = dto.Comment;
        ActivityType = dto.ActivityType;
        SelfDeciderEndTime = dto.SelfDeciderEndTime;
        SelfDeciderStartTime = dto.SelfDeciderStartTime;
        SpareTimeActivity = dto.SpareTimeActivity;
        FullName = dto.FullName;
        // DayText is set only here, so assigning ByDate later does not change it.
        DayText = dto.ByDate.Day.ToString();
        IsRepeating = dto.IsRepeating;
        RepeatToDate = dto.RepeatToDate;
        IsOnVacation = dto.IsOnVacation;
        IsDefaultEntryTime = dto.IsDefaultEntryTime;
        IsDefaultExitTime = dto.IsDefaultExitTime;
    }

    /// <summary>
    /// Editable only for today or later and never on a vacation day; ByDate is compared against the
    /// local date with the time part dropped.
    /// </summary>
    public bool AllowToUpdate => !IsOnVacation && ByDate >= DateTime.Now.Date;
    public bool IsCloseDay { get; set; }
    public long? Id { get; set; }
    public PresenceDayOfWeek DayOfWeek { get; set; }
    public DateTime? EntryTime { get; set; }
    public DateTime? ExitTime { get; set; }
    public bool IsDefaultEntryTime { get; set; }
    public bool IsDefaultExitTime { get; set; }
    public DateTime ByDate { get; set; }
    public string ExitWith { get; set; }
    public string Comment { get; set; }
    public ActivityTypeEnum? ActivityType { get; set; }
    public DateTime? SelfDeciderStartTime { get; set; }
    public DateTime? SelfDeciderEndTime { get; set; }
    public SpareTimeActivityDTO SpareTimeActivity { get; set; }
    public string FullName { get; set; }
    public string DayText { get; set; }
    public bool IsRepeating { get; set; }
    public DateTime? RepeatToDate { get; set; }
    public bool IsOnVacation { get; set; }
    /// <summary>
    /// With RepeatToDate set, the date goes into the template's first placeholder as
    /// day-month-four-digit-year with hyphens. Without it, a different template with no date is
    /// used.
    /// </summary>
    public string ExpiredDateText => RepeatToDate.HasValue
        ? string.Format("COME_GO_CHILDREN_REPEATED_TEMPLATE_WITH_END_DATE".Translate(), RepeatToDate.Value.ToString("dd-MM-yyyy"))
        : "COME_GO_CHILDREN_REPEATED_TEMPLATE".Translate();
    /// <summary>
    /// Affects only the colour of the time part of TimeLabel; the leading time label always keeps
    /// the normal text colour.
    /// </summary>
    public bool ShowAlertColor { get; set; }

    /// <summary>
    /// Builds HTML-coloured text: vacation text wins over everything, a default time counts as not
    /// filled, and only filled times take the alert colour when ShowAlertColor is set.
    /// </summary>
    public string TimeLabel
    {
        get
        {
            // The vacation text is returned as is, without the HTML colour wrapping that every
            // other branch applies.
            if (IsOnVacation)
                return ParentsComeGoViewModel.TEXT_VACATION_LABEL;
            
            // A value flagged as default counts as unfilled even when EntryTime has a value; the
            // same holds for the exit time below.
            var entryTimeNotFilled = !EntryTime.HasValue || IsDefaultEntryTime;
            var exitTimeNotFilled = !ExitTime.HasValue || IsDefaultExitTime;

            // Self-decider days show only the entry time, with no exit part.
            if (ActivityType == ActivityTypeEnum.SELF_DECIDER)
                return HtmlUtils.StringWithHtmlColor(ParentsComeGoViewModel.TEXT_TIMES_TIME_LABEL + " ", HtmlUtils.TextColor)
                       + (entryTimeNotFilled
                           ? HtmlUtils.StringWithHtmlColor(TIME_NOT_FILLED_OUT_TEXT, HtmlUtils.TextColor)
                           : HtmlUtils.StringWithHtmlColor(
                               EntryTime?.ToString(DateUtils.TimeFormat),
                               ShowAlertColor ? HtmlUtils.AlertColor : HtmlUtils.TextColor));

            // Both times missing always uses the normal colour, even when ShowAlertColor is set.
            if (entryTimeNotFilled && exitTimeNotFilled)
                return HtmlUtils.StringWithHtmlColor(ParentsComeGoViewModel.TEXT_TIMES_TIME_LABEL + " ", HtmlUtils.TextColor)
                       + HtmlUtils.StringWithHtmlColor($"{TIME_NOT_FILLED_OUT_TEXT} - {TIME_NOT_FILLED_OUT_TEXT}", HtmlUtils.TextColor);

            // Only one of the two times is unfilled here. Example: entry time set, exit flagged
            // default gives the formatted entry time, " - ", then the not-filled text. That whole
            // pair takes the alert colour when ShowAlertColor is set.
            var entryTime = $"{(entryTimeNotFilled ? TIME_NOT_FILLED_OUT_TEXT : EntryTime?.ToString(DateUtils.TimeFormat))}";
            var exitTime = $"{(exitTimeNotFilled ? TIME_NOT_FILLED_OUT_TEXT : ExitTime?.ToString(DateUtils.TimeFormat))}";

            // Entry and exit are joined with " - " and coloured together as one string.
            var timeLabel = $"{entryTime} - {exitTime}";
            return HtmlUtils.StringWithHtmlColor(ParentsComeGoViewModel.TEXT_TIMES_TIME_LABEL + " ", HtmlUtils.TextColor)
                   + HtmlUtils.StringWithHtmlColor(timeLabel, ShowAlertColor ? HtmlUtils.AlertColor : HtmlUtils.TextColor);
        }
    }

    /// <summary>
    /// SEND_HOME has no sub-status, so it gets no trailing ": " separator.
    /// </summary>
    public string ActivityStatusString => !ActivityType.HasValue
        ? string.Empty
        : ActivityType == ActivityTypeEnum.SEND_HOME
            ? ActivityType.Value.ToFriendlyString()
            : ActivityType.Value.ToFriendlyString() + ": ";

    /// <summary>
    /// Sub-status text after ActivityStatusString: the person for pick-up or go-home-with, the time
    /// window for self-decider, otherwise empty.
    /// </summary>
    public string ActivityStatusSubString
    {
        get
        {
            var subStatus = string.Empty;

            // With no activity type there is no sub-status, which leaves ShowActivityStatus false
            // through the empty ActivityStatusString.
            if (!ActivityType.HasValue)
                return subStatus;

            // A null ExitWith interpolates to an empty string, so the result is empty rather than
            // null.
            if (ActivityType.Value == ActivityTypeEnum.GO_HOME_WITH || ActivityType.Value == ActivityTypeEnum.PICK_UP)
                subStatus += $"{ExitWith}";

            // Assumes both self-decider times have values; a null start or end throws here.
            if (ActivityType.Value == ActivityTypeEnum.SELF_DECIDER)
                subStatus = subStatus + (SelfDeciderStartTime.Value.ToString(DateUtils.TimeFormat) + " - " + SelfDeciderEndTime.Value.ToString(DateUtils.TimeFormat));

            // Any other activity type, such as SEND_HOME, leaves the string empty.
            return subStatus;
        }
    }

    /// <summary>
    /// Example: 14:00 to 15:30 with comment "Football" gives "14:00 - 15:30 - Football", with times
    /// in DateUtils.TimeFormat.
    /// </summary>
    public string SpareTimeSubStatusString
    {
        get
        {
            var subStatus = string.Empty;

            // A null SpareTimeActivity gives an empty string, which hides the spare-time status.
            if (SpareTimeActivity == null)
                return subStatus;

            subStatus = subStatus + (SpareTimeActivity.StartTime.ToString(DateUtils.TimeFormat) + " - " + SpareTimeActivity.EndTime.ToString(DateUtils.TimeFormat));

            // Null or empty comments add nothing, so the string ends at the end time.
            if (!string.IsNullOrEmpty(SpareTimeActivity.Comment))
                subStatus += $" - {SpareTimeActivity.Comment}";

            return subStatus;
        }
    }

    /// <summary>
    /// IsNullOrEmpty does not trim, so a comment of only spaces still counts as a remark to show.
    /// </summary>
    public bool ShowRemarkForViewing => !IsOnVacation && !string.IsNullOrEmpty(Comment);

    /// <summary>
    /// ActivityStatusString is non-empty only when ActivityType has a value, so reading .Value is
    /// covered; pick-up and go-home-with also need an ExitWith name before they show.
    /// </summary>
    public bool ShowActivityStatus =>
        !IsOnVacation && !string.IsNullOrEmpty(ActivityStatusString) &&
        (ActivityType.Value != ActivityTypeEnum.GO_HOME_WITH && ActivityType.Value != ActivityTypeEnum.PICK_UP
         || !string.IsNullOrEmpty(ExitWith));
    
    /// <summary>
    /// A non-null SpareTimeActivity always yields at least the " - " separator, so this flag
    /// depends only on IsOnVacation and whether SpareTimeActivity is null.
    /// </summary>
    public bool ShowSpareTimeActivityStatus => !IsOnVacation && !string.IsNullOrEmpty(SpareTimeSubStatusString);
    /// <summary>
    /// A vacation day hides the repeating marker, as every other Show flag does.
    /// </summary>
    public bool ShowRepeating => !IsOnVacation && IsRepeating;
}
