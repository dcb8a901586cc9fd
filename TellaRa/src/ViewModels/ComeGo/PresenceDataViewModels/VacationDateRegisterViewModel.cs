/*
 * Holds one day's vacation presence answer: whether the child comes and, if so, the entry and exit
 * times. The third constructor builds a whole-week row instead of a single day. Validation
 * attributes sit on computed bool properties, and each check returns true when it does not apply,
 * so a day not marked as coming, or one where times are not required, always passes. The IsComing,
 * EntryTime and ExitTime setters record the prior value, and UpdatePreviousValues sets those
 * records to the current values. OpeningHoursDtoForDate must be assigned from outside for the
 * closed-day and opening-hour checks to use it.
 */
using System;
using TellaRa.Utils.ValidationPattern.Attributes;
using I18NPortable;
using TellaRa.Enums.ComeGo;
using TellaRa.Models.ComeGo;
using TellaRa.DTOs.ComeGo.OpeningHoursAndClosedDays;
using TellaRa.Plugins.ControlValidationManager;
using static TellaRa.Utils.DateUtils;

namespace TellaRa.ViewModels.ComeGo.PresenceDataViewModels;

public class VacationDateRegisterViewModel : BaseViewModel, IViewModelValidationMarkable, IViewModelValidation
{
    private bool? _isComing;

    public OpeningHoursDto OpeningHoursDtoForDate;

    private DateTime? _entryTime;

    private DateTime? _exitTime;

    public static string COMING_RADIO_BUTTON_TEXT =>
        "CALENDAR_VACATION_IS_COMING".Translate();

    public static string NOT_COMING_RADIO_BUTTON_TEXT =>
        "CALENDAR_VACATION_IS_NOT_COMING".Translate();

    public static string START_DATE_TITLE =>
        "PRESENCE_DEPARTURE_TIME_FREE_ACTIVITY_FROM".Translate();

    public static string END_DATE_TITLE =>
        "PRESENCE_DEPARTURE_TIME_FREE_ACTIVITY_TO".Translate();

    public static string START_DATE_ACCESS_TITLE =>
        "PRESENCE_DEPARTURE_TIME_FROM".Translate();

    public static string END_DATE_ACCESS_TITLE =>
        "PRESENCE_DEPARTURE_TIME_TO".Translate();

    public static string MINIMUM_DATE_INVALID_WARNING =>
        "COME_GO_CHECK_IN_OUT_INVALID_MINIMUM_TIME".Translate();

    public static string MAXIMUM_DATE_INVALID_WARNING =>
        "COME_GO_CHECK_IN_OUT_INVALID_MAXIMUM_TIME".Translate();

    public static string CLOSE_DAY_LABEL_TEXT =>
        "CALENDAR_VACATION_CLOSE_DAY".Translate();

    public ControlValidationManager ControlValidationManager { get; } = new ControlValidationManager();

    public VacationDateRegisterViewModel(VacationDate date)
    {
        Date = date.Date;
        IsPresenceTimesRequired = date.IsPresenceTimesRequired;
    }

    public VacationDateRegisterViewModel(
        GuardianRegisterVacationIntervals date,
        bool isPresenceTimesRequired)
    {
        Date = date.Date;
        IsPresenceTimesRequired = isPresenceTimesRequired;
        IsComing = date.IsComing;
        EntryTime = date.EntryTime;
        ExitTime = date.ExitTime;
    }

    public VacationDateRegisterViewModel(bool isWholeWeekSelection, bool isPresenceTimesRequired)
    {
        IsWholeWeekSelection = isWholeWeekSelection;
        Date = new DateTime();
        IsPresenceTimesRequired = isPresenceTimesRequired;
        IsComing = null;
        EntryTime = null;
        ExitTime = null;
    }

    /// <summary>
    /// A whole-week row is always enabled; a single day is enabled only from today on and only when
    /// it is not a closed day.
    /// </summary>
    public bool IsCellEnabled =>
        IsWholeWeekSelection
            ? true
            : Date.Date >= DateTime.Today && !IsCloseDay;

    /// <summary>
    /// With no opening hours assigned, the null-conditional makes this false.
    /// </summary>
    public bool IsCloseDay =>
        OpeningHoursDtoForDate?.Type == OpeningHoursType.ClosedDay;

    public bool HasSpecificOpeningHours =>
        OpeningHoursDtoForDate?.Type == OpeningHoursType.SpecificOpeningHours;

    public bool IsPresenceTimesRequired { get; }

    public bool IsWholeWeekSelection { get; set; }

    public DateTime Date { get; set; }

    /// <summary>
    /// Each set, even to the same value, moves the old value into PreviousIsComing; EntryTime and
    /// ExitTime below behave the same way.
    /// </summary>
    public bool? IsComing
    {
        get => _isComing;
        set
        {
            PreviousIsComing = _isComing;
            _isComing = value;
        }
    }

    public bool? PreviousIsComing { get; private set; }

    public DateTime? EntryTime
    {
        get => _entryTime;
        set
        {
            PreviousEntryTime = _entryTime;
            _entryTime = value;
        }
    }

    public DateTime? ExitTime
    {
        get => _exitTime;
        set
        {
            PreviousExitTime = _exitTime;
            _exitTime = value;
        }
    }

    public DateTime? PreviousEntryTime { get; private set; }

    public DateTime? PreviousExitTime { get; private set; }

    /// <summary>
    /// Makes each Previous value equal its current value, so a later set records these as the prior
    /// values.
    /// </summary>
    public void UpdatePreviousValues()
    {
        PreviousIsComing = _isComing;
        PreviousEntryTime = _entryTime;
        PreviousExitTime = _exitTime;
    }

    /// <summary>
    /// For the 5th of a month, this gives the abbreviated day name, " - " and 5.
    /// </summary>
    public string DateString =>
        Dk.DateTimeFormat.GetAbbreviatedDayName(Date.DayOfWeek) + " - " + Date.Day;

    public static int MinuteDifference => 15;

    /// <summary>
    /// Fails only for a single day marked as coming, with times required, where the entry or exit
    /// time is missing. Because &amp;&amp; binds tighter than ||, this reads as "not applicable, or
    /// both times set".
    /// </summary>
    [IsTrue(ErrorMessageKey = "COME_GO_PRESENCE_TIMES_REQUIRED", HeavyValidationAttribute = true)]
    public bool ShowPresenceTimesRequiredValidation =>
        !(IsComing == true && !IsWholeWeekSelection && IsPresenceTimesRequired) ||
        EntryTime.HasValue && ExitTime.HasValue;

    /// <summary>
    /// True only when both the entry and exit checks pass, so one message covers either time
    /// falling outside opening hours.
    /// </summary>
    [IsTrue(ErrorMessageKey = "COME_GO_WARNING_SPECIFIED_TIMES_OUTSIDE_OPENING_HOURS")]
    public bool TimesOutsideOpeningHours =>
        ExitTimeOutsideOpeningHours && EntryTimeOutsideOpeningHours;

    /// <summary>
    /// The check is skipped when there is no entry time, for the whole-week row, or while the
    /// required-times check fails. Otherwise the entry time must be at or after OpenTime, which is
    /// read as "00:00" when no opening hours are set.
    /// </summary>
    [IsTrue]
    public bool EntryTimeOutsideOpeningHours =>
        !IsPresenceTimesRequired || IsComing != true ||
        (!EntryTime.HasValue || IsWholeWeekSelection || !ShowPresenceTimesRequiredValidation ||
         EntryTime >= DateTime.Parse(OpeningHoursDtoForDate?.OpenTime ?? "00:00"));

    /// <summary>
    /// Mirrors the entry check: the exit time must be at or before CloseTime, which is read as
    /// "23:59:59" when no opening hours are set.
    /// </summary>
    [IsTrue]
    public bool ExitTimeOutsideOpeningHours =>
        !IsPresenceTimesRequired || IsComing != true ||
        (!ExitTime.HasValue || IsWholeWeekSelection || !ShowPresenceTimesRequiredValidation ||
         ExitTime <= DateTime.Parse(OpeningHoursDtoForDate?.CloseTime ?? "23:59:59"));

    /// <summary>
    /// The times are compared only when both are present, inside opening hours and otherwise valid,
    /// so earlier messages take precedence. Entry 09:00 with exit 08:00 fails, and equal times fail
    /// too.
    /// </summary>
    [IsTrue(ErrorMessageKey = "COME_GO_EXIT_TIME_MUST_BE_AFTER_ENTRY_TIME_TEXT")]
    public bool ExitTimeIsAfterEntryTime => !IsPresenceTimesRequired || IsComing != true ||
                                              !ExitTime.HasValue || !EntryTime.HasValue ||
                                              !TimesOutsideOpeningHours || IsWholeWeekSelection ||
                                              !ShowPresenceTimesRequiredValidation ||
                                              ExitTime > EntryTime;

    public bool StartSendingValidationResult { get; set; }

    /// <summary>
    /// The hash covers only IsComing, EntryTime and ExitTime, so Date, the whole-week flag and the
    /// opening hours do not affect it.
    /// </summary>
    public override int GetHashCode()
    {
        return Utils.GenerateHashCode(IsComing, EntryTime, ExitTime);
    }
}
