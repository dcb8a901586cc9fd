/*
 * Backs the form where the spare-time activity of one presence day is edited.
 * SetSpareTimeActivityFormData first stores the opening hours, the day's presence schedule and the
 * institution profile, and seeds the times and comment. PageWillShowHandler then binds the view
 * and runs a first, partial validation. Properties marked IsTrue are checked through
 * ValidatorManager, with opening hours looked up for today's date. Saving rebuilds a whole-day
 * update request from the stored schedule plus the edited spare-time values, and closes the page
 * only when the service reports success.
 */
using TellaRa.Plugins.ControlValidationManager;
using System.Reflection;
using TellaRa.DomainService.ComeGo;
using TellaRa.DTOs.ComeGo;
using TellaRa.DTOs.ComeGo.OpeningHoursAndClosedDays;
using TellaRa.DTOs.ComeGo.PresenceDataViewModels;
using UpdatePresenceDay = TellaRa.DTOs.ComeGo.UpdatePresenceDay;
using TellaRa.Enums;
using TellaRa.Enums.ComeGo;
using TellaRa.Interfaces;
using TellaRa.ServiceManagers;
using TellaRa.Utils;
using TellaRa.Utils.ValidationPattern.Attributes;
using TellaRa.Utils.ValidationPattern.Helpers;
using I18NPortable;

namespace TellaRa.ViewModels.ComeGo.ParentsDailyOverview;

public class SpareTimeActivityFormPageViewModel : BaseViewModel, IViewModelValidation
{
    public ControlValidationManager ControlValidationManager { get; } = new ControlValidationManager();

    public const int RemarkMaxChar = 250;

    /// <summary>
    /// This bundle is handed in before the page shows, and SetSpareTimeActivityFormData stores all
    /// three values.
    /// </summary>
    public class SpareTimeActivityFormArgument
    {
        public List<OpeningHoursDto> OpeningHours { get; init; }
        public PresenceDaySchedule PresenceTemplate { get; init; }
        public ParentDailyOverviewInstitutionProfileDto InstitutionProfile { get; init; }
    }

    private readonly IComeGoServiceManager _comeGoServiceManager;

    public SpareTimeActivityFormPageViewModel(IComeGoServiceManager comeGoServiceManager)
    {
        _comeGoServiceManager = comeGoServiceManager;
    }

    public static string PageTitle
    {
        get => "PRESENCE_TIMES_DETAILS_FREE_ACTIVITY".Translate().ToUpper();
    }

    public static string SaveButtonText
    {
        get => "BUTTON_SAVE".Translate();
    }

    public static string FromTimeTitle
    {
        get => "PRESENCE_DEPARTURE_TIME_FROM".Translate().ToUpper();
    }

    public static string ToTimeTitle
    {
        get => "PRESENCE_DEPARTURE_TIME_TO".Translate().ToUpper();
    }

    public static string CommentTitleLabel
    {
        // Only the comment label is upper-cased; the max-characters hint is appended after a
        // single space as translated.
        get => "PRESENCE_COMMENT".Translate().ToUpper() + " " + "COME_GO_COMMENT_MAX_CHARACTERS".Translate();
    }

    public static string CommentTextViewPlaceholder
    {
        get => "MESSAGE_TYPING_PLACEHOLDER".Translate();
    }

    public static string OutsideOpeningHoursWarningText {
        get => "COME_GO_WARNING_SPECIFIED_TIMES_OUTSIDE_OPENING_HOURS".Translate();
    }


    public ISpareTimeActivityForm SpareTimeActivityForm { get; set; }
    private ParentDailyOverviewInstitutionProfileDto InstitutionProfile { get; set; }
    public string Comment { get; set; }
    public DateTime ToTime { get; set; }
    public DateTime FromTime { get; set; }

    public PresenceDaySchedule PresenceTemplate { get; set; }

    public List<OpeningHoursDto> OpeningHours { get; set; }
    
    // MARK: - Validation

    private OpeningHoursDto OpeningHoursOfCurrentDay => OpeningHoursInPresenceTemplateDomainService.GetOpeningHoursOfDate(OpeningHours, DateTime.Today);
    
    /// <summary>
    /// Both opening-hours checks share one warning text and are left out of the first validation,
    /// so they surface only on save.
    /// </summary>
    [IsTrue(ErrorMessageGeneratorProperty = nameof(OutsideOpeningHoursWarningText))]
    public bool IsFromTimeInsideOpeningHoursValidation {
        get => !OpeningHoursInPresenceTemplateDomainService.IsTimeOutsideOpeningHours(FromTime, OpeningHoursOfCurrentDay);
    }

    [IsTrue(ErrorMessageGeneratorProperty = nameof(OutsideOpeningHoursWarningText))]
    public bool IsToTimeInsideOpeningHoursValidation {
        get => !OpeningHoursInPresenceTemplateDomainService.IsTimeOutsideOpeningHours(ToTime, OpeningHoursOfCurrentDay);
    }

    /// <summary>
    /// Unlike the opening-hours checks, this check also runs when the page first shows.
    /// </summary>
    [IsTrue(ErrorMessageKey = "COME_GO_EXIT_TIME_MUST_BE_AFTER_ENTRY_TIME_TEXT")]
    public bool IsToTimeAfterFromTimeValidation {
        get => DateUtils.IsTimeAfter(ToTime, FromTime);
    }
    
    // MARK: - Opening Hours Remarks

    public string HtmlFormattedOpeningHoursRemarkText =>
        OpeningHoursInPresenceTemplateDomainService.GetHtmlFormattedOpeningHoursString(OpeningHoursOfCurrentDay);
    
    /// <summary>
    /// Recomputed on every read from today's opening hours; it is not tied to the schedule's
    /// ByDate.
    /// </summary>
    public bool ShouldShowOpeningHoursRemark => OpeningHoursInPresenceTemplateDomainService.ShouldShowOpeningHours(HtmlFormattedOpeningHoursRemarkText,
        OpeningHours, DateTime.Today);

    // MARK: - Setup methods
    
    public void SetSpareTimeActivityFormData(SpareTimeActivityFormArgument argument)
    {
        OpeningHours = argument.OpeningHours;
        PresenceTemplate = argument.PresenceTemplate;
        // Both times are cut to hours and minutes, the same precision as the HH:mm strings sent on
        // save. SpareTimeActivity is dereferenced here, so the template must carry one.
        FromTime = DateUtils.TrimToHoursMinutes(argument.PresenceTemplate.SpareTimeActivity.StartTime);
        ToTime = DateUtils.TrimToHoursMinutes(argument.PresenceTemplate.SpareTimeActivity.EndTime);
        Comment = argument.PresenceTemplate.SpareTimeActivity.Comment;
        InstitutionProfile = argument.InstitutionProfile;
    }

    // MARK: - UI Handling Methods

    public async Task PageWillShowHandler()
    {
        // Binding happens before the first validation; with no form attached it is skipped, but
        // validation still runs.
        SpareTimeActivityForm?.BindData();
        await ShowInitialValidationWarningIfNeeded();
    }

    public (DateTime, DateTime) GetSpareTimeActivityTimePickerMinAndMax()
    {
        // Picker bounds come from today's opening hours, falling back to the domain service's
        // defaults, and are trimmed the same way as FromTime and ToTime.
        var minTime = DateUtils.TrimToHoursMinutes(OpeningHoursInPresenceTemplateDomainService.GetOpeningHoursOpenTimeOrDefault(OpeningHoursOfCurrentDay));
        var maxTime = DateUtils.TrimToHoursMinutes(OpeningHoursInPresenceTemplateDomainService.GetOpeningHoursCloseTimeOrDefault(OpeningHoursOfCurrentDay));
        return (minTime, maxTime);
    }
    
    public string GetSpareTimeActivityMinTimeWarningText => OpeningHoursInPresenceTemplateDomainService.GetTimeIsBeforeOpeningHoursWarning(OpeningHoursOfCurrentDay); 

    public string GetSpareTimeActivityMaxTimeWarningText => OpeningHoursInPresenceTemplateDomainService.GetTimeIsAfterOpeningHoursWarning(OpeningHoursOfCurrentDay);

    private async Task ShowInitialValidationWarningIfNeeded()
    {
        // Every runtime property name except the two opening-hours checks is passed. The first
        // pass can therefore flag an exit before entry, but not times outside opening hours.
        await ValidatorManager.Validate(this,
            validateOnProperties: GetType().GetRuntimeProperties().Select(p => p.Name).Except(new[]
                { nameof(IsFromTimeInsideOpeningHoursValidation), nameof(IsToTimeInsideOpeningHoursValidation) }).ToArray());
    }

    // MARK: - Save logic

    public async Task SaveSpareTimeActivity()
    {
        // The finally block stops the progress bar on every path: failed validation, failed
        // update, success and exception.
        try
        {
            SpareTimeActivityForm?.StartProgressBar();
            var validationResult = await ValidatorManager.Validate(this);
            if (!validationResult.Success)
            {
                return;
            }

            var updateRequest = CreateUpdatePresenceTemplateRequest();

            // A false result falls through and leaves the page open; only success dismisses it.
            if (await _comeGoServiceManager.UpdateOneDayPresence(updateRequest))
            {
                SpareTimeActivityForm?.DismissPage();
                return;
            }
        }
        catch (Exception e)
        {
            // The exception is logged and not rethrown, so the awaiting caller sees a normal
            // completion.
            LogUtils.LogExceptionForReport(e, "Exception saving spare time activity in SaveSpareTimeActivity",
                LogLevel.Error);
        }
        finally
        {
            SpareTimeActivityForm?.StopProgressBar();
        }
    }

    private UpdatePresenceDayRequestModel CreateUpdatePresenceTemplateRequest()
    {
        // Everything except the spare-time activity is copied from the stored schedule, so the
        // day's other data is sent back as loaded. Dates use yyyy-MM-dd and times 24-hour HH:mm
        // (14:05 becomes "14:05"), and a missing entry or exit time becomes null.
        var request = new UpdatePresenceDayRequestModel()
        {
            Id = PresenceTemplate.Id,
            InstitutionProfileId = InstitutionProfile.Id,
            ByDate = PresenceTemplate.ByDate.ToString("yyyy-MM-dd"),
            DayOfWeek = (int)PresenceTemplate.DayOfWeek,
            Comment = PresenceTemplate.Comment,
            PresenceActivity = new UpdatePresenceDayActivityRequestModel
            {
                ActivityType = PresenceTemplate.ActivityType,
                EntryTime = PresenceTemplate.EntryTime?.ToString("HH:mm"),
                ExitTime = PresenceTemplate.ExitTime?.ToString("HH:mm"),
            },
            SpareTimeActivity = new UpdatePresenceDay.SpareTimeActivityRequestModel()
            {
                StartDate = FromTime.ToString("HH:mm"),
                EndDate = ToTime.ToString("HH:mm"),
                Comment = Comment,
            }
        };
        // resultRequest refers to the same object as request; the helper fills in
        // activity-specific details on it in place.
        var resultRequest = request;
        BindExistingPickUpActivityToRequest(resultRequest);


        return resultRequest;
    }

    /// <summary>
    /// Attaches the sub-model matching the schedule's activity type. An activity type outside the
    /// four cases leaves every such sub-model unset.
    /// </summary>
    private void BindExistingPickUpActivityToRequest(UpdatePresenceDayRequestModel request)
    {
        var entryTimeString = PresenceTemplate.EntryTime?.ToString("HH:mm");
        var exitTimeString = PresenceTemplate.ExitTime?.ToString("HH:mm");
        var exitWith = PresenceTemplate.ExitWith;
        switch (PresenceTemplate.ActivityType)
        {
            case ActivityTypeEnum.PICKED_UP_BY:
                request.PresenceActivity.Pickup = new UpdatePresenceDayPickedUpActivityRequestModel()
                {
                    EntryTime = entryTimeString,
                    ExitTime = exitTimeString,
                    ExitWith = exitWith,
                };
                break;
            case ActivityTypeEnum.GO_HOME_WITH:
                request.PresenceActivity.GoHomeWith = new UpdatePresenceDayGoHomeWithActivityRequestModel()
                {
                    EntryTime = entryTimeString,
                    ExitTime = exitTimeString,
                    ExitWith = exitWith,
                };
                break;
            // Send-home carries no ExitWith, unlike pick-up and go-home-with.
            case ActivityTypeEnum.SEND_HOME:
                request.PresenceActivity.SendHome = new UpdatePresenceDaySendHomeActivityRequestModel()
                {
                    EntryTime = entryTimeString,
                    ExitTime = exitTimeString,
                };
                break;
            // Self-decider swaps the exit time for a window from SelfDeciderStartTime to
            // SelfDeciderEndTime.
            case ActivityTypeEnum.SELF_DECIDER:
                request.PresenceActivity.SelfDecider = new UpdatePresenceDaySelfDeciderActivityRequestModel()
                {
                    EntryTime = entryTimeString,
                    ExitStartTime = PresenceTemplate.SelfDeciderStartTime?.ToString("HH:mm"),
                    ExitEndTime = PresenceTemplate.SelfDeciderEndTime?.ToString("HH:mm"),
                };
                break;
        }
    }
}
