/*
 * Manages the list of employee profiles allowed to handle the logged-in user's calendar. It loads
 * the current delegates from the calendar service, exposes them as recipient view models for the
 * picker, and saves a new selection. Saving first removes the user's own profiles and compares the
 * rest against the cached list. Only when they differ does it build one request entry per own
 * institution, then reload the cache after success. GetAndSetDelegatedAccesses must run before
 * saving, since the change check reads the cached list. Picker searches are limited to employee
 * profiles.
 */
using TellaRa.CustomViews.AutoComplete.Models;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Interfaces;
using TellaRa.Models.Calendar.Event;
using TellaRa.Models.Search;
using TellaRa.Models.Search.RequestModels;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using I18NPortable;

namespace TellaRa.ViewModels.Calendar;

public class DelegatedAccessViewModel : CalendarMenuSearchBaseViewModel
{
    CalendarServiceManager _csm;

    public override string ViewTitle => CalendarMenuViewModel.GrantUsersControllTitle.ToUpper();

    public override string SubTitle => "CALENDAR_HANDLE_CALENDAR".Translate();

    /// <summary>
    /// Cached delegates as last loaded from the service; replaced by GetAndSetDelegatedAccesses and
    /// set to an empty list when the service returns null.
    /// </summary>
    private List<DelegateAccessesItem> _usersWhoCanAccessMyCalendarList;

    public List<ProfileRecipientViewModel> UsersWhoCanAccessMyCalendarListRecipientViewModels
    {
        get
        {
            if (_usersWhoCanAccessMyCalendarList == null)
            {
                return new List<ProfileRecipientViewModel>();
            }

            // Every delegate is mapped with the employee role, so the picker shows them as
            // employee recipients.
            return _usersWhoCanAccessMyCalendarList.Select(x => new ProfileRecipientViewModel(
                institutionProfileId: x.InstProfileId,
                entityName: x.FullName,
                institutionCode: x.InstitutionCode,
                institutionName: x.InstitutionName,
                metadata: x.MetaData,
                role: Enums.PortalRole.Employee)).ToList();
        }
    }

    public DelegatedAccessViewModel(CalendarMenuSearchPurpose purpose) : base(purpose)
    {
        _csm = new();
    }

    List<DelegateAccessesInput> PrepareForApi(List<ProfileRecipientViewModel> chosenRecipients)
    {
        List<DelegateAccessesInput> list = new();
        // Builds one entry per institution of the logged-in profile, holding the chosen recipients
        // whose institution code matches; an institution with no match still gets an entry with an
        // empty id array.
        foreach (var item in ProfileManager.Instance.Profile.Institutions)
        {
            DelegateAccessesInput user = new()
            {
                OwnerInstProfileId = item.InstitutionProfileId,
                DelegatedInstProfileIds = chosenRecipients
                    .Where(x => x.InstitutionCode == item.InstitutionCode)
                    .Select(arg => arg.InstitutionProfileId.Value).ToArray()
            };
            list.Add(user);
        }

        return list;
    }
    public async Task<bool> SetDelegatedAccesses(List<ProfileRecipientViewModel> chosenRecipients)
    {
        var strippedRecipients = StripLoggedInUserProfile(chosenRecipients);

        // Only send if something has changed.
        if (ChosenRecipientsHasChanged(strippedRecipients))
        {
            var result = await _csm.SetDelegatedAccesses(PrepareForApi(strippedRecipients));
            if (result.Success)
            {
                // Reloading after success makes the cache match what was saved, so the next change
                // check compares against it.
                await GetAndSetDelegatedAccesses();
            }

            return result.Success;
        }
        // Nothing changed, so no request is sent and the call reports success.
        return true;
    }
    bool ChosenRecipientsHasChanged(List<ProfileRecipientViewModel> chosenRecipients)
    {
        var savedRecipients = _usersWhoCanAccessMyCalendarList.Select(arg => arg.InstProfileId).ToList();
        var idList = chosenRecipients.Select(arg => arg.InstitutionProfileId).ToList();

        // Equal counts plus every saved id found among the chosen ids means unchanged; e.g. saved
        // [5, 8] and chosen [8, 5] returns false, while chosen [5, 9] returns true at id 8.
        if (savedRecipients.Count == idList.Count)
        {
            foreach (var item in savedRecipients)
            {
                if (!idList.Contains((int)item))
                    return true;
            }
        }
        else
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Drops any recipient whose institution profile id belongs to the logged-in user; a missing id
    /// is checked as 0.
    /// </summary>
    List<ProfileRecipientViewModel> StripLoggedInUserProfile(List<ProfileRecipientViewModel> recipients) =>
        recipients.Where(arg => !ProfileManager.Instance.InstitutionProfileIdList.Contains(arg.InstitutionProfileId.GetValueOrDefault())).ToList();

    public async Task GetAndSetDelegatedAccesses()
    {
        var list = await _csm.GetDelegatedAccesses();
        _usersWhoCanAccessMyCalendarList = list ?? new();
    }

    private async Task<IEnumerable<IAutoCompleteGroupData<IControlWithText>>> SearchDelegatedAccessItems(string? text, CancellationToken ctoken, SearchRecipientParameters.SearchRecipientDocTypeEnum? docType = default)
    {
        // The typed text and cancellation token pass to the shared recipient search, restricted to
        // employee profiles only.
        var result = await RecipientViewModel.GetAutoCompleteGroupDatas(new SearchForProfilesAndGroupsParameters(text)
        {
            PortalRoles = Enums.Search.SearchProfilePortalRoleEnum.Employee,
            OnlyProfiles = true
        }, ctoken);
        return result;
    }

    public override SearchRecipientsAutoCompleteControlSelectionPageViewModel GetAutoCompleteSelectionPageViewModel() => SearchRecipientsAutoCompleteControlSelectionPageViewModel.Create(SearchDelegatedAccessItems, SearchRecipientTypeEnum.Employee, false, false);
}
