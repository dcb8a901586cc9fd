/*
 * Builds and prepares recipients for tagging gallery media. CreateTaggingRecipients turns stored
 * tags into recipient view models and applies a removability rule. GetTaggingDataSource runs the
 * gallery recipient search and clears user relation data from profile results.
 * GetRecipientsForTagging flattens a selection of profiles, groups and subgroups into profiles.
 */
using TellaRa.CustomViews.AutoComplete.Models;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Enums;
using TellaRa.Interfaces;
using TellaRa.Models.Common.Api.Files.Parameters;
using TellaRa.Models.Search;
using TellaRa.Models.Search.RequestModels;
using TellaRa.Services.Singleton;
using TellaRa.Utils;


namespace TellaRa.ViewModels.Gallery.Tagging;

public class TaggingViewModelUtils
{
	public List<ProfileRecipientViewModel> CreateTaggingRecipients(List<TellaRa.Models.Common.Api.Files.Result.AulaFileResultProfileDto> tags, bool ignoringRules = false)
	{
		return tags.Select(t =>
		{
			var p = new ProfileRecipientViewModel(null, t.Name, t.InstitutionCode, t.InstitutionName, null, t.PortalRoleEnum, t.ProfileId, t.InstProfileId, null, null,
				UserRelationType.Others, new DownloadFileFromAulaArguments(t.ProfilePicture));

			// Employees may remove any tag. Other users may only remove tags on one of their own
			// institution profiles, unless ignoringRules makes every tag removable.
			bool isRemovable = true;
			if (ProfileManager.Instance.IsEmployee() == false)
			{
				var ownInstProfileIds = ProfileManager.Instance.GenerateInstProfileIds(false);
				// InstitutionProfileId must have a value here for non-employees, as it is read
				// through ! and .Value.
				if (ownInstProfileIds.Contains(p.InstitutionProfileId!.Value) == false)
				{
					isRemovable = false;
				}
			}

			p.Removable = ignoringRules || isRemovable;
			return p;
		}).ToList();
	}

	public async Task<List<AutoCompleteGroupData<RecipientViewModel>>> GetTaggingDataSource(string text, string? institutionCode = null, CancellationToken cToken = default, 
		SearchRecipientParameters.SearchRecipientDocTypeEnum? docType = null, SearchRecipientParameters.GroupSearchScopeEnum? groupSearchScope = null)
	{
		// Without docType the search covers both profiles and groups, with employees scoped to the
		// given institution.
		var searchResult = await RecipientViewModel.GetAutoCompleteGroupDatas(new SearchRecipientParameters(text)
			{FromModule = SearchRecipientParameters.SearchRecipientModuleEnum.Gallery,
				DocTypes = docType ?? SearchRecipientParameters.SearchRecipientDocTypeEnum.Profile | SearchRecipientParameters.SearchRecipientDocTypeEnum.Group, 
				ScopeEmployeesToInstitution = true, InstCode = institutionCode, GroupSearchScope = groupSearchScope}, cToken);
		searchResult = RemoveExpandableData(searchResult);

		return searchResult;
	}

	
	private List<AutoCompleteGroupData<RecipientViewModel>> RemoveExpandableData(
		List<AutoCompleteGroupData<RecipientViewModel>> searchResult)
	{
		//We do not want to tag subgroup to suggestions in Tag window, as it can remove tagging rules, 
		//and existing rules are for the specific profile
		foreach (var grp in searchResult)
		{
			// A null group yields no items, and each profile result gets an empty
			// UserRelationsData list.
			foreach (var data in grp?.Data ?? Array.Empty<RecipientViewModel>())
			{
				if (data is ProfileRecipientViewModel profileRecipient)
				{
					profileRecipient.UserRelationsData = new List<UserRecipientDataGroupViewModel>();
				}
			}
		}

		return searchResult;
	}

	public List<ProfileRecipientViewModel> GetRecipientsForTagging(IEnumerable<IControlWithText> selectedData)
	{
		var items = selectedData.ToList();
		// Directly selected profiles are also carried through the group and subgroup expansion, so
		// they appear more than once before DistinctByCustom keyed on InstitutionProfileId.
		// Example: profile A plus group G, whose subgroup holds A and B, gives A, A, A, B before
		// deduplication and A, B after. An item that is still not a profile after expansion would
		// throw at Cast.
		var tagsResult = items.OfType<ProfileRecipientViewModel>()
			.Concat<IControlWithText>(GetRecipientsSubgroup(GetRecipientsGroup(items)) ?? new List<ProfileRecipientViewModel>()).Cast<ProfileRecipientViewModel>().DistinctByCustom(recipient => recipient.InstitutionProfileId).ToList();
		return tagsResult;
	}

	private IEnumerable<IControlWithText> GetRecipientsGroup(IEnumerable<IControlWithText> selectedData)
	{
		var result = selectedData?.ToList() ?? new List<IControlWithText>();
		
		var selectedGroups = result.OfType<GroupRecipientViewModel>().ToList();
		if (selectedGroups.Any())
		{
			// Selected groups are replaced by their expandable data, so loose subgroups selected
			// next to a group are kept.
			result.RemoveAll(data => selectedGroups.FirstOrDefault(recipient => Equals(recipient, data)) != null);
			// Expandable data goes through GetRecipientsSubgroup at once, so the group contributes
			// profiles rather than subgroups.
			result.AddRange(GetRecipientsSubgroup(selectedGroups.SelectMany(recipient => recipient?.ExpandableData ?? new List<RecipientRoleGroupingViewModel>())) ?? new List<IControlWithText>());
		}

		return result;
	}

	private IEnumerable<IControlWithText> GetRecipientsSubgroup(IEnumerable<IControlWithText> selectedData)
	{
		var result = selectedData?.ToList() ?? new List<IControlWithText>();
		// An empty selection is returned as is, skipping the subgroup scan.
		if (result.Any() == false)
			return result;
		
		var selectedSubgroups = result.Where(data => data != null).OfType<RecipientRoleGroupingViewModel>().ToList();
		if (selectedSubgroups.Any())
		{
			// Subgroups are removed and replaced by their non-null profiles, while profiles and
			// other items in the selection stay.
			result.RemoveAll(data => selectedSubgroups.FirstOrDefault(recipient => Equals(recipient, data)) != null);
			var profiles = selectedSubgroups.SelectMany(recipient => recipient?.Profiles ?? new List<ProfileRecipientViewModel>()).Where(profile => profile != null);
			result.AddRange(profiles);
		}

		return result;
	}
}
