/*
 * View model for the picked-up-by activity, where a named pickup responsible collects the child.
 * FindSuggestions calls GetPickupResponsibles for the constructor's child id, caches the result in
 * _pickUpSuggestions, and splits its matches into a related-person group and an other group.
 * UpdateSuggestionsForPickUp saves a newly typed name to the server and clears that cache so the
 * next search refetches. BindDataFromApi stores the loaded name in _oldPickUpName, which
 * UpdateSuggestionsForPickUp compares against to skip an unchanged selection. The BindDataToApi
 * overloads write the name and times to either request.
 */
using TellaRa.CustomViews.AutoComplete.Models;
using CommonServiceLocator;
using TellaRa.Enums;
using TellaRa.Enums.ComeGo;
using TellaRa.Interfaces;
using TellaRa.Models.ComeGo.PickupResponsible;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using TellaRa.ServiceManagers;
using TellaRa.Utils;
using TellaRa.Utils.ValidationPattern.Attributes;
using TellaRa.ViewModels.ComeGo.PickupResponsible;
using I18NPortable;
using System.Threading;
using TellaRa.DTOs.ComeGo;
using TellaRa.Models.ComeGo.ActivityList;
using TellaRa.Models.ComeGo.PresenceConfiguration;

namespace TellaRa.ViewModels.ComeGo.ParentsRegisterActivity;

public class ParentsTimeDetailActivityTypePickedUpByViewModel : BaseActivityTypeViewModel, IHasEntryTime, IHasExitTime
{
    /// <summary>
    /// Null means not fetched yet, the fetch returned an empty list, or the cache was cleared after
    /// a save; otherwise it holds the first entry of the last response.
    /// </summary>
    private GetPickupResponsibleChildResultModel _pickUpSuggestions = null;
    private readonly ComeGoServiceManager _comeGoServiceManager;
    private readonly string _childFullName;
    private readonly long _childId;

    public ParentsTimeDetailActivityTypePickedUpByViewModel(long childId, string childFullName)
    {
        _comeGoServiceManager = new ComeGoServiceManager();
        _childFullName = childFullName;
        _childId = childId;
    }

    public override ActivityTypeEnum? ActivityType => ActivityTypeEnum.PICKED_UP_BY;

    public IControlWithText PickupName { get; set; }

    /// <summary>
    /// Passes when the pickup type is hidden or disabled, when a name is entered, or when the
    /// current profile is an employee.
    /// </summary>
    [IsTrue(ErrorMessageGeneratorProperty = nameof(PickUpResponsibleIsRequiredErrorText))]
    public bool IsPickUpTypeAndEnabledValid => DisablePickUpType || HidePickUpType  ||
                                               !string.IsNullOrEmpty(PickupName?.Text) ||
                                               ProfileManager.Instance.IsEmployee(); //Employee can enter empty name

    /// <summary>
    /// Requires at least 2 characters, so "A" fails. A null name gives a null length, which makes
    /// the lifted &gt;= false, so it fails unless the hide/disable or empty-employee exception
    /// applies.
    /// </summary>
    [IsTrue(ErrorMessageGeneratorProperty = nameof(PickUpResponsibleNameTooShort))]
    public bool IsPickUpTypeEnabledAndNotTooShort => DisablePickUpType || HidePickUpType || (PickupName?.Text?.Length >= 2) ||
                                                     (string.IsNullOrEmpty(PickupName?.Text) && ProfileManager.Instance.IsEmployee()); //Employee can enter empty name

    /// <summary>
    /// Caps the name at 100 characters, with the same hide/disable and empty-name-for-employees
    /// exceptions; a null name makes the lifted &lt;= false.
    /// </summary>
    [IsTrue(ErrorMessageGeneratorProperty = nameof(PickUpResponsibleNameTooLong))]
    public bool IsPickUpTypeEnabledAndNotTooLong => DisablePickUpType || HidePickUpType || (PickupName?.Text?.Length <= 100) ||
                                                    (string.IsNullOrEmpty(PickupName?.Text) && ProfileManager.Instance.IsEmployee()); //Employee can enter empty name
    public string PickUpResponsibleIsRequiredErrorText => string.Format("COME_GO_TIMES_PICK_UP_RESPONSIBLE_IS_REQUIRED".Translate(), _childFullName);

    public string PickUpResponsibleNameTooShort => "COME_GO_CREATE_PICK_UP_RESPONSIBLE_MIN_IS_2".Translate();
    public string PickUpResponsibleNameTooLong => "COME_GO_CREATE_PICK_UP_RESPONSIBLE_MAX_IS_100".Translate();
    /// <summary>
    /// The name loaded from the API, or null. UpdateSuggestionsForPickUp compares it to PickupName
    /// by reference to detect an unchanged selection.
    /// </summary>
    public PresencePickupSuggestionViewModel _oldPickUpName { get; private set; }

    /// <summary>
    /// Fetches only when nothing is cached and returns an empty list if still nothing is available.
    /// Matching is a case-insensitive substring test, and each group is added only when it has
    /// matches, with related persons before other suggestions.
    /// </summary>
    public async Task<IEnumerable<IAutoCompleteGroupData<IControlWithText>>> FindSuggestions(string text, CancellationToken ctoken)
    {
        if (_pickUpSuggestions == null)
        {
            // Only one child id is requested, so only the first response entry is kept.
            List<GetPickupResponsibleChildResultModel> response = await _comeGoServiceManager.GetPickupResponsibles(new List<long> { _childId });
            if (response.Any())
                _pickUpSuggestions = response[0];
        }

        List<IAutoCompleteGroupData<IControlWithText>> result = new List<IAutoCompleteGroupData<IControlWithText>>();

        if (_pickUpSuggestions == null)
            return result;

        // Filter by related persons
        IEnumerable<PresenceRelatedPersonPickResponsibleResutModel> filteredRelatedPersons = _pickUpSuggestions.RelatedPersons
            .Where(rp => rp.Name.Contains(text, StringComparison.OrdinalIgnoreCase));

        if (filteredRelatedPersons.Any())
        {
            result.Add(new AutoCompleteGroupData<IControlWithText>
            {
                Name = PickupResponsibleListPageViewModel.TEXT_CONTACT_PERSON,
                Data = filteredRelatedPersons.Select(x => new PresenceRelatedPersonPickResponsibleViewModel(x)).ToList<IControlWithText>()
            });
        }

        // Filter by pickup suggestions
        IEnumerable<PresencePickupSuggestionResultModel> filteredPickupSuggestions = _pickUpSuggestions.PickupSuggestions
            .Where(ps => ps.PickUpName.Contains(text, StringComparison.OrdinalIgnoreCase));

        if (filteredPickupSuggestions.Any())
        {
            result.Add(new AutoCompleteGroupData<IControlWithText>
            {
                Name = PickupResponsibleListPageViewModel.TEXT_OTHER,
                Data = filteredPickupSuggestions.Select(x => new PresencePickupSuggestionViewModel(x)).ToList<IControlWithText>()
            });
        }

        return result;
    }

    public async Task<UpdatePickUpResponsibleDataModel> UpdateSuggestionsForPickUp()
    {
        var result = new UpdatePickUpResponsibleDataModel();
        // No save happens when the selection is the same object as the loaded name or is a related
        // person; Result false reports that nothing was saved.
        if (_oldPickUpName == PickupName || 
            PickupName is PresenceRelatedPersonPickResponsibleViewModel)
        {
            result.HasWhiteSpaceError = false;
            result.Result = false;
            return result;
        }
        // Whitespace-only or one-character names show a warning dialog and return with
        // HasWhiteSpaceError set. The length is checked on the untrimmed text, so " a" has length
        // 2 and passes. PickupName must be non-null here.
        if (string.IsNullOrWhiteSpace(PickupName.Text.Trim()) || PickupName.Text.Length < 2)
        {
            await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>()
                .Show("WARNING_MODAL".Translate(), PickUpResponsibleNameTooShort, "OK".Translate(), null);
            result.HasWhiteSpaceError = true;
            return result;
        }

        // Cleared before the save so the next FindSuggestions call refetches from the server.
        _pickUpSuggestions = null;
        result.Result = await _comeGoServiceManager.UpdateSuggestionsForPickUp(PickupName.Text, _childId, false);
        return result;
    }

    public override void BindDataFromApi(ActivityTypeMappingArguments arguments)
    {
        // A blank or whitespace ExitWith yields null, which leaves PickupName empty.
        _oldPickUpName =
            !string.IsNullOrWhiteSpace(arguments.ExitWith) ? new PresencePickupSuggestionViewModel(arguments.ExitWith) : null;
        PickupName = _oldPickUpName;
        EntryTime = arguments.EntryTime.GetTimeCommonType();
        // Keeps the current ExitTime when the API supplies none.
        ExitTime = arguments.ExitTime.GetTimeCommonType() ?? ExitTime;
        EntryTimeIsLocal = false;
        ExitTimeIsLocal = false;
        IsDefaultEntryTime = arguments.IsDefaultEntryTime;
        IsDefaultExitTime = arguments.IsDefaultExitTime;
    }
    
    /// <summary>
    /// Presence-day path: the name and entry time obey the hide/disable flags, and the exit time
    /// also needs guardian permission.
    /// </summary>
    public override void BindDataToApi(ref UpdatePresenceDayRequestModel requestModel, PresenceConfigurationResultModel configuration)
    {
        requestModel.PresenceActivity.ActivityType = ActivityType;
        requestModel.PresenceActivity.Pickup = new UpdatePresenceDayPickedUpActivityRequestModel
        {
            ExitWith = GetPickupResponsibleName(PickupName),
            EntryTime = GetEntryTimeForApi(EntryTime),
            ExitTime = GetExitTimeForApiForGuardian(ExitTime, configuration)
        };
    }

    /// <summary>
    /// Registration path: the base call sets CheckoutType first; only the name and the
    /// employee-gated exit time are sent.
    /// </summary>
    public override void BindDataToApi(ref UpdatePresenceRegistrationRequest requestModel, PresenceConfigurationResultModel configuration)
    {
        base.BindDataToApi(ref requestModel, configuration);
        requestModel.PickupBy = new UpdateCheckoutPickedUpActivityRequest
        {
            ExitWith = GetPickupResponsibleName(PickupName),
            ExitTime = GetExitTimeForApiForEmployee(ExitTime, configuration)
        };
    }
    
    /// <summary>
    /// Null when the pickup type is disabled or hidden or nothing is selected; otherwise the
    /// displayed text is sent as is, which may be empty for employees.
    /// </summary>
    private string GetPickupResponsibleName(IControlWithText textElement)
    {
        if (DisablePickUpType || HidePickUpType) return null;
        if (textElement == null) return null;

        return textElement.Text;
    }

    #region EntryTime

    public DateTime? EntryTime { get; set; }

    /// <summary>
    /// Valid when an entry time is set, or when the entry time field is hidden.
    /// </summary>
    [IsTrue(ErrorMessageKey = "COME_GO_TIME_NEEDS_TO_BE_SPECIFIED_TEXT")]
    public bool IsEntryTimeValid => EntryTime.HasValue || HideEntryTime;

    #endregion

    #region ExitTime

    [Required(ErrorMessageKey = "COME_GO_TIME_NEEDS_TO_BE_SPECIFIED_TEXT")]
    public DateTime? ExitTime { get; set; }

    /// <summary>
    /// Passes when either time is missing; otherwise only a CompareTimes result of exactly -1
    /// passes.
    /// </summary>
    public bool IsExitTimeAfterEntryTime =>
        EntryTime.HasValue && ExitTime.HasValue
            ? DateUtils.CompareTimes(EntryTime.Value, ExitTime.Value) == -1
            : true;

    #endregion
}
