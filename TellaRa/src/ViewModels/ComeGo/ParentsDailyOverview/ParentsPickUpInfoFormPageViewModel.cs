/*
 * Drives a form where a parent sets how a child leaves the institution on one day: picked up by a
 * person, going home with another child, sent home, or deciding alone within a leave window.
 * SetPickUpInfoFormData must be called first, because almost every property reads the profile,
 * opening hours, presence template or activity type it stores. FetchAndBindDataIfNeeded then seeds
 * the exit time and remark from the template and loads the per-type data once, driving the page
 * through IPickUpInfoForm. The IsTrue-attributed properties are checked by ValidatorManager before
 * AddNewPickUpPerson or SavePickUpInfo call IComeGoServiceManager. Saving builds an
 * UpdatePresenceDayRequestModel with one type-specific activity block and dismisses the page when
 * the server reports success.
 */
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.CustomViews.AutoComplete.Models;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.CustomViews.SelectionTableView;
using TellaRa.DomainService.ComeGo;
using TellaRa.DTOs.ComeGo;
using TellaRa.DTOs.ComeGo.OpeningHoursAndClosedDays;
using TellaRa.DTOs.ComeGo.PresenceDataViewModels;
using TellaRa.Enums;
using TellaRa.Enums.ComeGo;
using TellaRa.Interfaces;
using TellaRa.Models.ComeGo.ParentsRegisterActivity;
using TellaRa.Models.ComeGo.PickupResponsible;
using TellaRa.Models.Search;
using TellaRa.ViewModels.ComeGo.ParentsRegisterActivity;
using TellaRa.Utils;
using TellaRa.Utils.ValidationPattern.Attributes;
using TellaRa.Utils.ValidationPattern.Helpers;
using I18NPortable;
using Plugin.Fingerprint.Abstractions;

namespace TellaRa.ViewModels.ComeGo.ParentsDailyOverview;

public class ParentsPickUpInfoFormPageViewModel : BaseViewModel, IViewModelValidation
{
    public ControlValidationManager ControlValidationManager { get; } = new ControlValidationManager();

    public const int RemarkMaxChar = 250;
    /// <summary>
    /// Length bounds for a typed new pick-up name, enforced by the two NewPickUpPerson validations;
    /// an empty name passes both.
    /// </summary>
    private const int NewPickUpPersonMaxChar = 100;
    private const int NewPickUpPersonMinChar = 2;
    /// <summary>
    /// Gap used when the self-decider window has no stored start: the start defaults to this many
    /// hours before the exit time.
    /// </summary>
    private const int SelfDeciderFromAndToTimeDefaultDifferenceInHour = 1;
    public const int SelfDeciderFromAndToTimeDifferenceInMinute = 5;
    private readonly IComeGoServiceManager _comeGoServiceManager;
    /// <summary>
    /// Lets FetchAndBindDataIfNeeded run its load only once; it is cleared in a finally block, so a
    /// load that threw is not retried on the next call.
    /// </summary>
    private bool IsInitialLoad { get; set; } = true;

    /// <summary>
    /// Pick-up choices rebuilt from the server for PICKED_UP_BY; SelectedPickUpResponsible takes
    /// the first entry marked selected.
    /// </summary>
    public SelectionTableDataGroup<SelectionControl> PickUpResponsibles { get; } =
        new(PickUpPersonSelectionPageTitle, new List<SelectionControl>());

    public ParentsPickUpInfoFormPageViewModel(IComeGoServiceManager comeGoServiceManager)
    {
        _comeGoServiceManager = comeGoServiceManager;
    }

    /// <summary>
    /// Must run before FetchAndBindDataIfNeeded and before any binding, since the computed
    /// properties dereference these values without null checks.
    /// </summary>
    public void SetPickUpInfoFormData(PickUpInfoFormArgument argument)
    {
        InstitutionProfile = argument.InstitutionProfile;
        OpeningHours = argument.OpeningHours;
        PresenceTemplate = argument.PresenceTemplate;
        ActivityType = argument.ActivityType;
        ShouldShowRemarkAndExitTime = argument.ShouldShowRemarkAndExitTime;
    }

    #region Static Texts

    /// <summary>
    /// These static texts are translated again on every read, so they follow the current language.
    /// </summary>
    public static string NotSpecifiedText =>
        StringUtils.ToUpperFirstCharacter(LocKeys.COME_GO_NOT_FILLED_OUT.Translate());

    public static string PickUpPersonSelectionPageTitle => LocKeys.PICKUP_RESPONSIBLE_CONTACT_PERSON.Translate().ToUpper();

    public static string SaveButtonText => LocKeys.BUTTON_SAVE.Translate();

    public static string AddNewPickUpPersonTitle => LocKeys.COME_GO_ADD_NEW_PICKUP_PERSON_TITLE.Translate().ToUpper();

    public static string
        AddNewPickUpPersonTextFieldPlaceholder => LocKeys.COME_GO_CREATE_PICK_UP_RESPONSIBLE_INPUT_NAME_TITLE
            .Translate();

    public static string AddNewPickUpPersonButtonText => LocKeys.BUTTON_ADD.Translate().ToUpper();

    public static string PickUpByTitle => LocKeys.COME_GO_ACTIVITY_PICK_UP.Translate().ToUpper();

    public static string GoHomeWithTitle => LocKeys.COME_GO_DAILY_OVERVIEW_GO_HOME_WITH_TITLE.Translate().ToUpper();

    public static string GoHomeWithTextFieldPlaceholder => LocKeys.ADVANCED_SEARCH_SEARCH.Translate();

    private static string PickUpTimeTitle => LocKeys.COME_GO_PICK_UP_TIME_TITLE.Translate().ToUpper();
    private static string GoHomeWithTimeTitle => LocKeys.COME_GO_GO_HOME_WITH_TIME_TITLE.Translate().ToUpper();
    private static string SendHomeTimeTitle => LocKeys.COME_GO_SEND_HOME_TIME_TITLE.Translate().ToUpper();
    public static string SelfDeciderStartLeaveTimeTitle => LocKeys.PRESENCE_DEPARTURE_TIME_FROM.Translate().ToUpper();
    public static string SelfDeciderExitTimeTitle => LocKeys.PRESENCE_DEPARTURE_TIME_TO.Translate().ToUpper();

    public static string OutsideOpeningHoursWarningText =>
        LocKeys.COME_GO_WARNING_SPECIFIED_TIMES_OUTSIDE_OPENING_HOURS.Translate();

    /// <summary>
    /// Joins the translated comment title and the max-characters hint with one space.
    /// </summary>
    public static string
        CommentTitleLabel => LocKeys.PRESENCE_COMMENT.Translate().ToUpper() + " " +
                             LocKeys.COME_GO_COMMENT_MAX_CHARACTERS.Translate();

    public static string CommentTextViewPlaceholder => LocKeys.MESSAGE_TYPING_PLACEHOLDER.Translate();

    #endregion

    public string PageTitle => ActivityType.ToFriendlyString().ToUpper();

    public IPickUpInfoForm? PickUpInfoFormPage { get; set; }

    private List<OpeningHoursDto> OpeningHours { get; set; }
    private PresenceDaySchedule PresenceTemplate { get; set; }
    private ParentDailyOverviewInstitutionProfileDto InstitutionProfile { get; set; }

    public string HtmlFormattedOpeningHoursRemarkText =>
        OpeningHoursInPresenceTemplateDomainService.GetHtmlFormattedOpeningHoursString(OpeningHoursOfCurrentDay);

    /// <summary>
    /// Looks up the entry for DateTime.Today, not the template's ByDate, and may be null when no
    /// hours match.
    /// </summary>
    private OpeningHoursDto? OpeningHoursOfCurrentDay =>
        OpeningHoursInPresenceTemplateDomainService.GetOpeningHoursOfDate(OpeningHours, DateTime.Today);

    private long ChildInstProfileId => InstitutionProfile.Id;
    private ActivityTypeEnum ActivityType { get; set; }
    private bool ShouldShowRemarkAndExitTime { get; set; }
    /// <summary>
    /// Shown only with the exit time section and when the domain service finds something to show
    /// for today's formatted hours.
    /// </summary>
    public bool ShouldShowOpeningHoursRemark =>
        ShouldShowExitTimeSection &&
        OpeningHoursInPresenceTemplateDomainService.ShouldShowOpeningHours(HtmlFormattedOpeningHoursRemarkText,
            OpeningHours, DateTime.Today);

    public bool IsPickedUpByActivityType => ActivityType == ActivityTypeEnum.PICKED_UP_BY;
    public bool IsGoHomeWithActivityType => ActivityType == ActivityTypeEnum.GO_HOME_WITH;
    public bool IsSelfDeciderActivityType => ActivityType == ActivityTypeEnum.SELF_DECIDER;
    /// <summary>
    /// Reflects the template's stored flag, not the times currently edited in the form.
    /// </summary>
    public bool ShouldShowOutsideOpeningHoursWarning =>
        ShouldShowExitTimeSection && PresenceTemplate.IsPlannedTimesOutsideOpeningHours;

    public bool ShouldShowRemarkSection => ShouldShowRemarkAndExitTime;
    /// <summary>
    /// Self-deciders always get the time section, because their leave window is required; other
    /// types get it only when the caller sets the flag.
    /// </summary>
    public bool ShouldShowExitTimeSection => IsSelfDeciderActivityType || ShouldShowRemarkAndExitTime;

    /// <summary>
    /// Stored selections and names are preselected only when the form edits the same activity type
    /// the day already has; switching type starts from defaults.
    /// </summary>
    private bool IsEditingSamePickUpType => ActivityType == PresenceTemplate.ActivityType;

    /// <summary>
    /// For self-deciders this holds the end of the leave window; for other types it is the single
    /// exit time.
    /// </summary>
    public DateTime UpdatedExitTime { get; set; }
    public string? UpdatedRemark { get; set; }

    /// <summary>
    /// Set only while AddNewPickUpPerson validates, so the length rules can read it; cleared after
    /// a successful add.
    /// </summary>
    private string? NewPickUpPerson { get; set; }
    public DateTime? SelfDeciderFromTime { get; set; }

    #region Validations

    /// <summary>
    /// Each rule returns true when it does not apply, e.g. a 120-character name fails here only
    /// while the type is PICKED_UP_BY.
    /// </summary>
    [IsTrue(ErrorMessageKey = nameof(LocKeys.COME_GO_CREATE_PICK_UP_RESPONSIBLE_MAX_IS_100))]
    public bool IsPickUpTypeAndNewPickUpPersonNotTooLongValidation => !IsPickedUpByActivityType ||
                                                                      string.IsNullOrEmpty(NewPickUpPerson) ||
                                                                      NewPickUpPerson.Length <= NewPickUpPersonMaxChar;

    [IsTrue(ErrorMessageKey = nameof(LocKeys.COME_GO_CREATE_PICK_UP_RESPONSIBLE_MIN_IS_2))]
    public bool IsPickUpTypeAndNewPickUpPersonNotTooShortValidation =>
        !IsPickedUpByActivityType || string.IsNullOrEmpty(NewPickUpPerson) ||
        NewPickUpPerson.Length >= NewPickUpPersonMinChar;

    /// <summary>
    /// Compares times of day only: a window from 15:00 to 14:55 fails this rule.
    /// </summary>
    [IsTrue(ErrorMessageKey = nameof(LocKeys.COME_GO_EXIT_TIME_MUST_BE_AFTER_ENTRY_TIME_TEXT))]
    public bool IsSelfDeciderAndFromTimeIsBeforeToTimeValidation =>
        !IsSelfDeciderActivityType || DateUtils.IsTimeAfter(UpdatedExitTime, SelfDeciderFromTime!.Value);

    public SelectionControl? SelectedPickUpResponsible =>
        PickUpResponsibles.FirstOrDefault(x => x.IsSelected);

    [IsTrue(ErrorMessageKey = nameof(LocKeys.PICKUP_RESPONSIBLE_IS_REQUIRED_WARNING_TEXT))]
    public bool IsPickUpTypeAndPickUpResponsibleSpecifiedValidation => !IsPickedUpByActivityType ||
                                                                       SelectedPickUpResponsible != null;

    public ProfileRecipientViewModel? GoHomeWithChild { get; set; }

    [IsTrue(ErrorMessageKey = nameof(LocKeys.GO_HOME_WITH_IS_REQUIRED_WARNING_TEXT))]
    public bool IsGoHomeWithAndGoHomeWithChildSpecifiedValidation =>
        !IsGoHomeWithActivityType || GoHomeWithChild != null;

    /// <summary>
    /// The error message is generated from OutsideOpeningHoursWarningText instead of a fixed key.
    /// </summary>
    [IsTrue(ErrorMessageGeneratorProperty = nameof(OutsideOpeningHoursWarningText))]
    public bool IsTimesInsideOpeningHoursValidation
    {
        get
        {
            if (!ShouldShowExitTimeSection)
                return true;

            // A default entry time is replaced by the initial arrival value derived from the
            // opening hours; otherwise the stored entry time is used.
            var arrivalTime = PresenceTemplate.IsDefaultEntryTime
                ? OpeningHoursInPresenceTemplateDomainService.GetArrivalTimeInitialValue(OpeningHours)
                : PresenceTemplate.EntryTime!.Value;

            if (IsSelfDeciderActivityType)
            {
                // The self-decider overload returns a third flag; here the second and third flags
                // cover the from and to times.
                var (_, isFromTimeOutsideOpeningHours, isToTimeOutsideOpeningHours) =
                    OpeningHoursInPresenceTemplateDomainService.AreTimesOutsideOpeningHours(OpeningHoursOfCurrentDay,
                        arrivalTime, SelfDeciderFromTime!.Value, UpdatedExitTime);
                return !isFromTimeOutsideOpeningHours &&
                       !isToTimeOutsideOpeningHours; // Both must be inside opening hours
            }

            // For the other types the entry flag is ignored, so an entry outside opening hours
            // still passes.
            var (isEntryTimeOutsideHours, isExitTimeOutsideHours, _) =
                OpeningHoursInPresenceTemplateDomainService.AreTimesOutsideOpeningHours(OpeningHoursOfCurrentDay,
                    arrivalTime, UpdatedExitTime);
            return !isExitTimeOutsideHours; // only Exit time should be inside opening hours
        }
    }
    #endregion

    /// <summary>
    /// Picks the exit picker title by activity type; types outside the four listed get an empty
    /// title.
    /// </summary>
    public string ExitTimeTitle => ActivityType switch
    {
        ActivityTypeEnum.PICKED_UP_BY => PickUpTimeTitle,
        ActivityTypeEnum.GO_HOME_WITH => GoHomeWithTimeTitle,
        ActivityTypeEnum.SEND_HOME => SendHomeTimeTitle,
        ActivityTypeEnum.SELF_DECIDER => SelfDeciderExitTimeTitle,
        _ => string.Empty
    };

    public string ExitTimeDatePickerTitle => StringUtils.ToUpperFirstCharacter(ExitTimeTitle);

    /// <summary>
    /// Both fall back to a default from the domain service when today has no opening hours entry.
    /// </summary>
    private DateTime OpeningHoursCloseTime =>
        OpeningHoursInPresenceTemplateDomainService.GetOpeningHoursCloseTimeOrDefault(OpeningHoursOfCurrentDay);

    private DateTime OpeningHoursOpenTime =>
        OpeningHoursInPresenceTemplateDomainService.GetOpeningHoursOpenTimeOrDefault(OpeningHoursOfCurrentDay);

    /// <summary>
    /// Shared data is bound first because SetDataForSelfDecider derives its default from
    /// UpdatedExitTime. SEND_HOME has no case and needs only the shared exit time and remark.
    /// Exceptions are logged and swallowed; after one, BindData is skipped and the progress bar
    /// still stops.
    /// </summary>
    public async Task FetchAndBindDataIfNeeded()
    {
        try
        {
            if (!IsInitialLoad) return;
            PickUpInfoFormPage?.StartProgressBar();

            BindPickUpTypeSharedData();

            switch (ActivityType)
            {
                case ActivityTypeEnum.PICKED_UP_BY:
                    await FetchAndSetDataForPickUpBy();
                    break;
                case ActivityTypeEnum.GO_HOME_WITH:
                    SetDataForGoHomeWith();
                    break;
                case ActivityTypeEnum.SELF_DECIDER:
                    SetDataForSelfDecider();
                    break;
            }

            PickUpInfoFormPage?.BindData();
        }
        catch (Exception e)
        {
            LogUtils.LogExceptionForReport(e, "Exception fetching data in FetchAndBindDataIfNeeded");
        }
        finally
        {
            IsInitialLoad = false;
            PickUpInfoFormPage?.StopProgressBar();
        }
    }

    private void BindPickUpTypeSharedData()
    {
        // The self-decider end time wins over the plain exit time, and both fall back to the
        // initial exit value from the opening hours.
        var exitTime = PresenceTemplate.SelfDeciderEndTime
                       ?? PresenceTemplate.ExitTime
                       ?? OpeningHoursInPresenceTemplateDomainService.GetExitTimeInitialValue(OpeningHours);

        UpdatedExitTime = exitTime.TrimToHoursMinutes();
        UpdatedRemark = PresenceTemplate?.Comment;
    }

    private void SetDataForSelfDecider()
    {
        // Same type: the stored start, trimmed, which can be null. New type: exit 16:00 minus one
        // hour gives 15:00.
        SelfDeciderFromTime = IsEditingSamePickUpType
            ? PresenceTemplate.SelfDeciderStartTime?.TrimToHoursMinutes()
            : UpdatedExitTime.AddHours(-SelfDeciderFromAndToTimeDefaultDifferenceInHour);
    }

    private void SetDataForGoHomeWith()
    {
        // Only a same-type edit restores the stored companion, rebuilt from the stored name alone,
        // without a profile id.
        if (!IsEditingSamePickUpType) return;
        if (!string.IsNullOrEmpty(PresenceTemplate?.ExitWith))
        {
            GoHomeWithChild =
                new ProfileRecipientViewModel(null, PresenceTemplate?.ExitWith);
        }
    }

    /// <summary>
    /// The picker minimum is the later of the stored entry time and opening time: entry 07:30 with
    /// opening 08:00 gives 08:00. The maximum is today's close time, trimmed to hours and minutes.
    /// </summary>
    public (DateTime min, DateTime max) GetExitTimePickerMinAndMax()
    {
        var arrivalTime = PresenceTemplate.IsDefaultEntryTime
            ? OpeningHoursInPresenceTemplateDomainService.GetArrivalTimeInitialValue(OpeningHours)
            : new[] { PresenceTemplate.EntryTime.Value.TrimToHoursMinutes(), OpeningHoursOpenTime }.Max();
        var max = OpeningHoursCloseTime.TrimToHoursMinutes();
        return (arrivalTime, max);
    }

    /// <summary>
    /// Formats warning texts from the same minimum and maximum the picker uses, so the two always
    /// agree.
    /// </summary>
    public (string minTimeWarningText, string maxTimeWarningText) GetExitTimePickerMinAndMaxWarningText()
    {
        var (min, max) = GetExitTimePickerMinAndMax();
        return (OpeningHoursInPresenceTemplateDomainService.FormatCannotBeEarlierThanTimeWarningText(min),
            OpeningHoursInPresenceTemplateDomainService.FormatCannotBeLaterThanTimeWarningText(max));
    }

    /// <summary>
    /// Fetches the child's full go-home-with list on each call, drops entries without a name, keeps
    /// case-insensitive matches on the search text, sorts them by name and returns them as one
    /// group under the children label.
    /// </summary>
    public async Task<IEnumerable<IAutoCompleteGroupData<IControlWithText>>> GetGoHomeWithRecipientData(string text,
        CancellationToken ctoken)
    {
        text = text.ToLower();
        var goHomeWithArrayResult = await _comeGoServiceManager.GetChildGoHomeWith(ChildInstProfileId);
        var goHomeWithData = goHomeWithArrayResult
            .Where(x=> !string.IsNullOrEmpty(x.FullName) && x.FullName.Contains(text, StringComparison.CurrentCultureIgnoreCase)).OrderBy(x => x.FullName).Select(x => new ProfileRecipientViewModel(null, x.FullName,
                role: PortalRole.Child,
                profileId: x.InstitutionProfileId, instRole: InstitutionRole.Child,
                mainGroup: new MainGroup() { Name = x.MainGroup }));

        return new[]
        {
            new CustomViews.AutoComplete.Models.AutoCompleteGroupData<ProfileRecipientViewModel>()
            {
                Data = goHomeWithData,
                Name = LocKeys.SEARCH_FILTER_CHILDREN_LABEL.Translate()
            }
        };
    }

    /// <summary>
    /// Only the first result for the child is used; when none comes back, the existing list is left
    /// untouched.
    /// </summary>
    private async Task FetchAndSetDataForPickUpBy()
    {
        var getPickupResponsibleChildResultModel = (await _comeGoServiceManager.GetPickupResponsibles(
            new List<long> { ChildInstProfileId })).FirstOrDefault();
        if (getPickupResponsibleChildResultModel != null)
        {
            // Clearing before adding keeps a repeated load from duplicating entries; related
            // persons are listed before suggestions.
            PickUpResponsibles.Clear();
            AddRelatedPersonsToPickUpResponsibles(getPickupResponsibleChildResultModel);
            AddPickUpSuggestionsToPickUpResponsibles(getPickupResponsibleChildResultModel);
        }
    }

    private void AddPickUpSuggestionsToPickUpResponsibles(GetPickupResponsibleChildResultModel pickupResponsibleDto)
    {
        var pickUpResponsibles = pickupResponsibleDto.PickupSuggestions.Select(x =>
        {
            var name = x.PickUpName;
            // Suggestions match the stored name exactly as entered.
            var isSelected = IsEditingSamePickUpType && PresenceTemplate.ExitWith == x.PickUpName;
            return new SelectionControl { Text = name, IsSelected = isSelected };
        }).ToList();

        PickUpResponsibles.AddRange(pickUpResponsibles);
    }

    private void AddRelatedPersonsToPickUpResponsibles(GetPickupResponsibleChildResultModel pickupResponsibleDto)
    {
        var pickUpResponsibles = pickupResponsibleDto.RelatedPersons.Select(x =>
        {
            // Related persons are labelled as "Name (Relation)", so the stored name must have this
            // same composed form to be preselected.
            var name = $"{x.Name} ({x.Relation})";
            var isSelected = IsEditingSamePickUpType && PresenceTemplate.ExitWith == name;
            return new SelectionControl { Text = name, IsSelected = isSelected };
        }).ToList();

        PickUpResponsibles.AddRange(pickUpResponsibles);
    }

    /// <summary>
    /// Only the two length rules are checked here. If they fail the method returns early and
    /// NewPickUpPerson keeps the rejected text. A new entry is added unselected, and only after the
    /// server confirms the suggestion update.
    /// </summary>
    public async Task AddNewPickUpPerson(string text)
    {
        try
        {
            NewPickUpPerson = text;

            PickUpInfoFormPage?.StartProgressBar();

            var validationResult = await ValidatorManager.Validate(this,
                validateOnProperties:
                new[]
                {
                    nameof(IsPickUpTypeAndNewPickUpPersonNotTooLongValidation),
                    nameof(IsPickUpTypeAndNewPickUpPersonNotTooShortValidation)
                });

            if (!validationResult.Success) return;

            var result = await _comeGoServiceManager.UpdateSuggestionsForPickUp(text, ChildInstProfileId, true);

            if (result)
            {
                PickUpResponsibles.Add(new SelectionControl { Text = text, IsSelected = false });
                NewPickUpPerson = null;
                PickUpInfoFormPage?.BindPickUpResponsiblesSpecificViews();
            }
        }
        catch (Exception e)
        {
            LogUtils.LogExceptionForReport(e, "Exception add new pickup person in AddNewPickUpPerson");
        }
        finally
        {
            PickUpInfoFormPage?.StopProgressBar();
        }
    }

    /// <summary>
    /// Runs every IsTrue rule. A server result of false leaves the page open, with the progress bar
    /// stopped in finally.
    /// </summary>
    public async Task SavePickUpInfo()
    {
        try
        {
            PickUpInfoFormPage?.StartProgressBar();

            var validationResult = await ValidatorManager.Validate(this);
            if (!validationResult.Success) return;

            var request = CreateUpdatePresenceTemplateRequest();

            var result = await _comeGoServiceManager.UpdateOneDayPresence(request);
            if (result)
            {
                PickUpInfoFormPage?.DismissPage();
            }
        }
        catch (Exception e)
        {
            LogUtils.LogExceptionForReport(e, "Exception updating presence template in SavePickUpInfo");
        }
        finally
        {
            PickUpInfoFormPage?.StopProgressBar();
        }
    }

    private UpdatePresenceDayRequestModel CreateUpdatePresenceTemplateRequest()
    {
        // ByDate goes out as yyyy-MM-dd and DayOfWeek as its integer value; the spare time
        // activity is copied from the template, or sent as null.
        var request = new UpdatePresenceDayRequestModel
        {
            Id = PresenceTemplate.Id,
            InstitutionProfileId = ChildInstProfileId,
            ByDate = PresenceTemplate.ByDate.ToString("yyyy-MM-dd"),
            DayOfWeek = (int)PresenceTemplate.DayOfWeek,
            PresenceActivity =
                new UpdatePresenceDayActivityRequestModel { ActivityType = ActivityType },
            Comment = UpdatedRemark,
            SpareTimeActivity =
                PresenceTemplate.SpareTimeActivity != null
                    ? new SpareTimeActivityViewModel(PresenceTemplate.SpareTimeActivity).ToRequestModel()
                    : null
        };

        // Adds the one activity block that matches ActivityType; the other blocks stay unset.
        BindSpecificsPickUpTypeInfoToRequest(request);

        return request;
    }

    private void BindSpecificsPickUpTypeInfoToRequest(UpdatePresenceDayRequestModel request)
    {
        // The arrival time is the stored entry time, not edited here, and is null when none is
        // stored; times use 24-hour HH:mm.
        var arrivalTime = PresenceTemplate.EntryTime?.ToString("HH:mm");
        var exitTime = UpdatedExitTime.ToString("HH:mm");

        switch (ActivityType)
        {
            case ActivityTypeEnum.PICKED_UP_BY:
                // Sends the label as shown, e.g. the composed "Name (Relation)" text of a related
                // person.
                var pickUpName = SelectedPickUpResponsible?.Text;
                request.PresenceActivity.Pickup = new UpdatePresenceDayPickedUpActivityRequestModel
                {
                    EntryTime = arrivalTime,
                    ExitTime = exitTime,
                    ExitWith = pickUpName
                };
                break;
            case ActivityTypeEnum.GO_HOME_WITH:
                // The child's main group is appended in parentheses when present, e.g. a name plus
                // " (Group)".
                var goHomeWithName = GoHomeWithChild!.FullName ?? "";
                if (!string.IsNullOrEmpty(GoHomeWithChild.MainGroup?.Name))
                {
                    goHomeWithName += $" ({GoHomeWithChild.MainGroup?.Name})";
                }

                request.PresenceActivity.GoHomeWith = new UpdatePresenceDayGoHomeWithActivityRequestModel
                {
                    EntryTime = arrivalTime,
                    ExitTime = exitTime,
                    ExitWith = goHomeWithName
                };
                break;
            case ActivityTypeEnum.SEND_HOME:
                request.PresenceActivity.SendHome = new UpdatePresenceDaySendHomeActivityRequestModel
                {
                    EntryTime = arrivalTime,
                    ExitTime = exitTime
                };
                break;
            case ActivityTypeEnum.SELF_DECIDER:
                // The form's from time becomes the window start and the edited exit time its end.
                var fromTime = SelfDeciderFromTime!.Value.ToString("HH:mm");
                request.PresenceActivity.SelfDecider = new UpdatePresenceDaySelfDeciderActivityRequestModel
                {
                    EntryTime = arrivalTime,
                    ExitStartTime = fromTime,
                    ExitEndTime = exitTime
                };
                break;
        }
    }

    /// <summary>
    /// Init-only bundle the caller fills in and passes to SetPickUpInfoFormData.
    /// </summary>
    public class PickUpInfoFormArgument
    {
        public ParentDailyOverviewInstitutionProfileDto InstitutionProfile { get; init; }
        public PresenceDaySchedule PresenceTemplate { get; init; }
        public List<OpeningHoursDto> OpeningHours { get; init; }
        public ActivityTypeEnum ActivityType { get; init; }
        public bool ShouldShowRemarkAndExitTime { get; init; }
    }
}
