/*
 * View model for the go-home-with activity, where the child leaves together with another child
 * picked from an autocomplete list. BindDataFromApi loads the stored name and the times. The
 * BindDataToApi overloads write the name and times to either the presence-day or the registration
 * request. GetRecipientData fetches the candidate list once for the constructor's child id, caches
 * it in _tempFetchChildGoHomeWith, and filters that cached list locally for every query.
 */
using TellaRa.CustomViews.AutoComplete.Models;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Enums;
using TellaRa.Enums.ComeGo;
using TellaRa.Interfaces;
using TellaRa.Models.ComeGo.ParentsRegisterActivity;
using TellaRa.Models.Search;
using TellaRa.ServiceManagers;
using TellaRa.Utils;
using TellaRa.Utils.ValidationPattern.Attributes;
using I18NPortable;
using System.Threading;
using TellaRa.DTOs.ComeGo;
using TellaRa.Models.ComeGo.ActivityList;
using TellaRa.Models.ComeGo.PresenceConfiguration;

namespace TellaRa.ViewModels.ComeGo.ParentsRegisterActivity;

public class ParentsTimeDetailActivityTypeGoHomeWithViewModel : BaseActivityTypeViewModel, IHasEntryTime, IHasExitTime
{
    /// <summary>
    /// Null until the first GetRecipientData call; after that every search reuses it, so this
    /// instance does not refetch.
    /// </summary>
    private ChildGoHomeWithResultModel[] _tempFetchChildGoHomeWith = null;
    private string _childFullName;
    private long _childId;

    public ParentsTimeDetailActivityTypeGoHomeWithViewModel(long childId, string childFullName)
    {
        _childFullName = childFullName;
        _childId = childId;
    }

    public override ActivityTypeEnum? ActivityType => ActivityTypeEnum.GO_HOME_WITH;

    /// <summary>
    /// The required-message comes from GoHomeWithIsRequiredErrorText, which puts the child's full
    /// name into the translated text.
    /// </summary>
    [Required(ErrorMessageGeneratorProperty = nameof(GoHomeWithIsRequiredErrorText))]
    public ProfileRecipientViewModel GoHomeWithChild
    {
        get; set;
    }

    public DateTime? EntryTime { get; set; }

    /// <summary>
    /// Valid when an entry time is set, or when the entry time field is hidden.
    /// </summary>
    [IsTrue(ErrorMessageKey = "COME_GO_TIME_NEEDS_TO_BE_SPECIFIED_TEXT")]
    public bool IsEntryTimeValid => EntryTime.HasValue || HideEntryTime;

    [Required(ErrorMessageKey = "COME_GO_TIME_NEEDS_TO_BE_SPECIFIED_TEXT")]
    public DateTime? ExitTime { get; set; }

    /// <summary>
    /// Passes when either time is missing; otherwise it passes only if CompareTimes(entry, exit)
    /// returns exactly -1.
    /// </summary>
    public bool IsExitTimeAfterEntryTime =>
       EntryTime.HasValue && ExitTime.HasValue
           ? DateUtils.CompareTimes(EntryTime.Value, ExitTime.Value) == -1
           : true;

    /// <summary>
    /// The translated format string receives the child's name from the constructor as argument {0}.
    /// </summary>
    public string GoHomeWithIsRequiredErrorText => string.Format("COME_GO_TIMES_GO_HOME_WITH_IS_REQUIRED".Translate(), _childFullName);

    public override void BindDataFromApi(ActivityTypeMappingArguments arguments)
    {
        // The loaded name is wrapped as an employee-role profile built with mainGroup null.
        GoHomeWithChild = new ProfileRecipientViewModel(
            role: PortalRole.Employee,
            entityName: arguments.ExitWith,
            mainGroup: null);
        EntryTime = arguments.EntryTime.GetTimeCommonType();
        // If the API supplies no exit time, the current ExitTime is kept instead of being cleared.
        ExitTime = arguments.ExitTime.GetTimeCommonType() ?? ExitTime;
        // Marks both times as API-supplied rather than entered locally.
        EntryTimeIsLocal = false;
        ExitTimeIsLocal = false;
        IsDefaultEntryTime = arguments.IsDefaultEntryTime;
        IsDefaultExitTime = arguments.IsDefaultExitTime;
    }

    /// <summary>
    /// Returns null when the pickup type is hidden or disabled. Otherwise it returns FullName, or
    /// an empty string if FullName is null, with the group name in parentheses when the group has
    /// one: FullName "X" with group "G" gives "X (G)". GoHomeWithChild must be non-null here.
    /// </summary>
    private string GetExitWithApiString()
    {
        if (HidePickUpType || DisablePickUpType) return null;

        string fullName = GoHomeWithChild.FullName ?? "";
        if (!string.IsNullOrEmpty(GoHomeWithChild.MainGroup?.Name))
            fullName = $"{fullName} ({GoHomeWithChild.MainGroup?.Name})";

        return fullName;
    }

    /// <summary>
    /// Presence-day path: sets the activity type and the GoHomeWith block. The entry time obeys the
    /// hide/disable flags, and the exit time also needs guardian permission.
    /// </summary>
    public override void BindDataToApi(ref UpdatePresenceDayRequestModel requestModel, PresenceConfigurationResultModel configuration)
    {
        requestModel.PresenceActivity.ActivityType = ActivityType;
        requestModel.PresenceActivity.GoHomeWith = new UpdatePresenceDayGoHomeWithActivityRequestModel
        {
            ExitWith = GetExitWithApiString(),
            EntryTime = GetEntryTimeForApi(EntryTime),
            ExitTime = GetExitTimeForApiForGuardian(ExitTime, configuration)
        };
    }

    /// <summary>
    /// Registration path: the base call sets CheckoutType first. No entry time is sent, and the
    /// exit time needs employee permission.
    /// </summary>
    public override void BindDataToApi(ref UpdatePresenceRegistrationRequest requestModel, PresenceConfigurationResultModel configuration)
    {
        base.BindDataToApi(ref requestModel, configuration);
        requestModel.GoHomeWith = new UpdateCheckoutDayGoHomeWithActivityRequest
        {
            ExitWith = GetExitWithApiString(),
            ExitTime = GetExitTimeForApiForEmployee(ExitTime, configuration)
        };
    }

    /// <summary>
    /// Lower-cases the query and keeps candidates whose non-empty lower-cased FullName contains it,
    /// sorted by name, in one translated group. If the child has no candidates at all, an empty
    /// array is returned.
    /// </summary>
    public async Task<IEnumerable<IAutoCompleteGroupData<IControlWithText>>> GetRecipientData(string text, CancellationToken ctoken)
    {
        text = text.ToLower();

        if (_tempFetchChildGoHomeWith == null)
            _tempFetchChildGoHomeWith = await new ComeGoServiceManager().GetChildGoHomeWith(_childId);

        if (_tempFetchChildGoHomeWith.Any() == false)
            return Array.Empty<IAutoCompleteGroupData<IControlWithText>>();

        return new IAutoCompleteGroupData<IControlWithText>[] {
            new AutoCompleteGroupData<ProfileRecipientViewModel>
            {
                // Each match becomes a child-role recipient carrying its institution profile id
                // and its main group name.
                Data = _tempFetchChildGoHomeWith
                    .Where(x => !string.IsNullOrEmpty(x.FullName) && x.FullName.ToLower().Contains(text))
                    .OrderBy(x => x.FullName)
                    .Select(x => new ProfileRecipientViewModel(
                        role: PortalRole.Child,
                        entityName: x.FullName,
                        institutionProfileId: x.InstitutionProfileId,
                        instRole: InstitutionRole.Child,
                        mainGroup: new MainGroup
                        {
                            Name = x.MainGroup
                        })),
                Name = "SEARCH_FILTER_CHILDREN_LABEL".Translate()
            }
        };
    }
}
