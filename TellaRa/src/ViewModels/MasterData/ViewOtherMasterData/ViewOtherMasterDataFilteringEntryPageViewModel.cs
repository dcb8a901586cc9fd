/*
 * Backs a two-step search: the user first picks a child, guardian, employee or group as recipient,
 * then picks a question or consent to view for them. Recipient suggestions come from a search
 * service scoped to the chosen institution and are grouped into headed sections.
 * SetChosenRecipient fetches the recipient's questions and caches them in a private field. The
 * question search only filters that cache, so SetChosenRecipient must be awaited before question
 * suggestions appear. The final selections are handed to the page view model that shows the
 * answers.
 */
using TellaRa.Models.Search.RequestModels;
using TellaRa.CustomViews.AutoComplete.Models;
using TellaRa.Interfaces;
using TellaRa.ServiceManagers;
using TellaRa.ViewModels.MasterData.ViewOtherMasterData.ViewOtherMasterDataPage;
using System;
using TellaRa.Enums;
using TellaRa.Services.Singleton;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using TellaRa.Models.PersonalReferenceData;
using TellaRa.Models.Institutions;
using I18NPortable;

namespace TellaRa.ViewModels.MasterData.ViewOtherMasterData
{
    public class ViewOtherMasterDataFilteringEntryPageViewModel
    {
        /// <summary>
        /// Questions and consents for the current recipient. It is null before any recipient is
        /// chosen or after the recipient is cleared, which makes the question search return
        /// nothing.
        /// </summary>
        PersonalReferenceDataQuestionResultModel _fetchedPersonalReferenceDataQuestionResultModel;
        /// <summary>
        /// Only set through SetChosenRecipient, so setting a new recipient also triggers a fresh
        /// question fetch.
        /// </summary>
        public RecipientViewModel ChosenRecipient { get; private set; }
        public IPersonalReferenceQuestionDataViewModel ChosenMasterData { get; set; }
        public InstitutionViewModel ChosenInstitution { get; set; }
        /// <summary>
        /// InstitutionSource is rebuilt from the profile on each read, so this builds a new list
        /// every time it is evaluated.
        /// </summary>
        public bool ShowInstitutionPicker => InstitutionSource.Count > 1;
        public bool ShowPickingMasterData => ChosenRecipient != null;
        public bool ShowSubmitButton => ChosenRecipient != null && ChosenMasterData != null;
        /// <summary>
        /// Only institutions where the user holds the view-additional-data permission are offered,
        /// each wrapped in a new view model.
        /// </summary>
        public List<InstitutionViewModel> InstitutionSource => ProfileManager.Instance.Profile.Institutions
            .Where(x => x.Permissions.Exists(p => p.PermissionId == PermissionEnum.VIEW_USERS_ADDITIONAL_DATA))
            .Select(y => new InstitutionViewModel(y, false)).ToList();
        public static string SUBMIT_BTN_TEXT => ("STAMKORT_FILTERING_SUBMIT_BTN_TEXT".Translate()).ToUpper();
        public static string SEARCH_FOR_GROUP_OR_PROFILES_TITLE => "STAMKORT_SEARCH_FOR_PROFILE_OR_GROUP_TITLE".Translate();
        public static string SEARCH_FOR_MASTER_DATA_TITLE => "STAMKORT_SEARCH_FOR_MASTER_DATA_TITLE".Translate();
        public static string SEARCH_FOR_INSTITUTION_TITLE => "STAMKORT_SEARCH_FOR_INSTITUTION".Translate();
        public static string MY_GROUP_AUTO_COMPLETE_TITLE => "STAMKORT_MY_GROUP_TEXT".Translate();
        public static string NOT_MY_GROUP_AUTO_COMPLETE_TITLE => "STAMKORT_NOT_MY_GROUP_TEXT".Translate();

        public ViewOtherMasterDataFilteringEntryPageViewModel()
        {
            // Defaults to the first permitted institution, or null when there is none, which sends
            // a null institution code with the recipient search.
            ChosenInstitution = InstitutionSource.FirstOrDefault();
        }
        public async Task<IEnumerable<IAutoCompleteGroupData<IControlWithText>>> GetFilterRecipientSource(string text, CancellationToken ctoken)
        {
            SearchRecipientParameters parameters = new SearchRecipientParameters(text, true)
            {
                InstCode = ChosenInstitution == null ? null : ChosenInstitution.InstitutionCode
            };

            var res = await new SearchServiceManager().SearchForRecipientsForPersonalReference(parameters, ctoken);
            var data = res.Data;

            // Result sections come out in a fixed order: group sections first, then profile
            // sections. A null data payload yields an empty list.
            var source = new List<AutoCompleteGroupData<RecipientViewModel>>();
            if (data == null)
                return source;

            if (data.Groups.Any())
            {
                var groups = GenerateAutoCompleteGroupDataForViewOtherMasterData(data.Groups);
                source.AddRange(groups);
            }
            // Profiles pass through the parameters' filter delegate before grouping, so only the
            // profiles it keeps are shown.
            var filteredProfiles = parameters.FilterDelegate.FilterProfiles(data.Profiles);
            if (filteredProfiles.Any())
            {
                // Sort key for role sections: children 1, guardians 2, employees 3, any other role
                // 4. For results with one employee and two children, the children section comes
                // first.
                int roleOrdering(PortalRole x) =>
                    x switch
                    {
                        PortalRole.Child => 1,
                        PortalRole.Guardian => 2,
                        PortalRole.Employee => 3,
                        _ => 4,
                    };
                // Roles without a listed header get an empty section name.
                string header(PortalRole x) =>
                    x switch
                    {
                        PortalRole.Child => "SEARCH_FILTER_CHILDREN_LABEL".Translate(),
                        PortalRole.Guardian => "SEARCH_RECIPIENT_GUARDIAN".Translate(),
                        PortalRole.Employee => "SEARCH_RECIPIENT_EMPLOYEE".Translate(),
                        _ => string.Empty,
                    };
                // Groups by role and then orders the groups stably, so roles that share key 4 keep
                // the order in which they first appear in the results.
                var profileGroups = filteredProfiles
                    .GroupBy(x => x.Role)
                    .OrderBy(x => roleOrdering(x.Key))
                    .AsEnumerable()
                    .Select(group => new AutoCompleteGroupData<RecipientViewModel>
                    {
                        Data = group.Select(x => RecipientViewModel.CreateFrom(x)).ToList(),
                        Name = (header(group.Key)).ToUpper()
                    });

                source.AddRange(profileGroups);
            }

            return source;
        }

        private List<AutoCompleteGroupData<RecipientViewModel>> GenerateAutoCompleteGroupDataForViewOtherMasterData(List<Models.Search.SearchResultGroupItem> groups)
        {
            List<AutoCompleteGroupData<RecipientViewModel>> source = new List<AutoCompleteGroupData<RecipientViewModel>>();
            // With the all-children-and-guardians permission, groups are split by membership. The
            // list in ownGroupAutoComplete holds non-member groups under the not-my-group title,
            // and notOwnGroupAutoComplete holds member groups under the my-group title.
            if (PermissionManager.Instance.CanViewPersonalReferenceDataForAllChildrenAndGuardian)
            {
                AutoCompleteGroupData<RecipientViewModel> ownGroupAutoComplete = new AutoCompleteGroupData<RecipientViewModel>()
                {
                    Data = groups.Where(x => x.IsGroupMember == false).Select<Models.Search.SearchResultGroupItem, GroupRecipientViewModel>(item => RecipientViewModel.CreateFrom(item)).ToList(),
                    Name = NOT_MY_GROUP_AUTO_COMPLETE_TITLE.ToUpper()
                };
                AutoCompleteGroupData<RecipientViewModel> notOwnGroupAutoComplete = new AutoCompleteGroupData<RecipientViewModel>()
                {
                    Data = groups.Where(x => x.IsGroupMember == true).Select<Models.Search.SearchResultGroupItem, GroupRecipientViewModel>(item => RecipientViewModel.CreateFrom(item)).ToList(),
                    Name = MY_GROUP_AUTO_COMPLETE_TITLE.ToUpper()
                };

                // Member groups are added before non-member groups, and an empty section is left
                // out.
                if (notOwnGroupAutoComplete.Data.Any())
                {
                    source.Add(notOwnGroupAutoComplete);
                }

                if (ownGroupAutoComplete.Data.Any())
                {
                    source.Add(ownGroupAutoComplete);
                }
            }
            else
            {
                // Without that permission, all groups share one section under the generic group
                // header, with no emptiness check; the caller only reaches this method when there
                // are groups.
                AutoCompleteGroupData<RecipientViewModel> notOwnGroupAutoComplete = new AutoCompleteGroupData<RecipientViewModel>()
                {
                    Data = groups.Select<Models.Search.SearchResultGroupItem, GroupRecipientViewModel>(item => RecipientViewModel.CreateFrom(item)).ToList(),
                    Name = "SEARCH_RECIPIENT_GROUP".Translate().ToUpper()
                };
                source.Add(notOwnGroupAutoComplete);
            }

            return source;
        }

        public async Task SetChosenRecipient(RecipientViewModel rep)
        {
            // The recipient is stored before the request, so ShowPickingMasterData turns true at
            // once, while the cached questions are replaced only after the fetch completes.
            ChosenRecipient = rep;
            var apicontroller = new PersonalReferenceDataServiceManager();
            if(ChosenRecipient == null)
            {
                // Clearing the recipient drops the cache but leaves ChosenMasterData as it is.
                _fetchedPersonalReferenceDataQuestionResultModel = null;
                return;
            }
            // A new recipient resets the chosen question, which hides the submit button until a
            // question is picked again.
            ChosenMasterData = null;
            long? refGroupId = null;
            long? institutionProfileId = null;
            // Profiles are looked up by institution profile id and groups by group id; any other
            // recipient type sends a request with both ids null.
            if (rep is ProfileRecipientViewModel pr)
            {
                institutionProfileId = pr.InstitutionProfileId;
            }
            else
            {
                if (rep is GroupRecipientViewModel gr)
                    refGroupId = gr.GroupId;
            }
            var dataQuestionResult = await apicontroller.GetPersonalReferenceQuestionData(new GetPersonalReferenceDataQuestionRequestModel
            {
                GroupId = refGroupId,
                InstitutionProfileId = institutionProfileId
            });
            _fetchedPersonalReferenceDataQuestionResultModel = dataQuestionResult;
        }
        public async Task<IEnumerable<IAutoCompleteGroupData<IPersonalReferenceQuestionDataViewModel>>> GetFilterAdditionalMasterDataSource(string text, CancellationToken ctoken)
        {

            var source = new List<AutoCompleteGroupData<IPersonalReferenceQuestionDataViewModel>>();
            if (_fetchedPersonalReferenceDataQuestionResultModel == null)
                return source;
            // Matching is a case-insensitive substring test done by lowering both sides. The text
            // "photo" matches the question "Photo consent", and empty text matches everything.
            text = text.ToLower();
            var filteredCombinedAdditionalDataList = _fetchedPersonalReferenceDataQuestionResultModel.CombinedAdditionalDataList
                .Where(x => x.Question.ToLower().Contains(text)).ToList();
            var filteredConsentList = _fetchedPersonalReferenceDataQuestionResultModel.ConsentList
                .Where(x=>x.Title.ToLower().Contains(text)).ToList();
            if (filteredCombinedAdditionalDataList.Any())
            {
                // Additional-data questions are split on the Permission flag: permission questions
                // form the first section and other questions the second. Sections with no matches
                // are skipped.
                var filteredPermissionDataList = filteredCombinedAdditionalDataList.Where(x => x.Permission).ToArray();
                var filteredNoPermissionDataList = filteredCombinedAdditionalDataList.Where(x => !x.Permission).ToArray();
                if(filteredPermissionDataList.Any())
                    source.Add(new AutoCompleteGroupData<IPersonalReferenceQuestionDataViewModel>
                    {
                        Name = "STAMKORT_QUESTION_FILTERING_YESNO_QUESTION_HEADER".Translate(),
                        Data = filteredPermissionDataList.Select(x => new PersonalReferenceQuestionAdditionalDataViewModel(x)).ToList()
                    });
                if(filteredNoPermissionDataList.Any())
                    source.Add(new AutoCompleteGroupData<IPersonalReferenceQuestionDataViewModel>
                    {
                        Name = "STAMKORT_QUESTION_FILTERING_NORMAL_QUESTION_HEADER".Translate(),
                        Data = filteredNoPermissionDataList.Select(x => new PersonalReferenceQuestionAdditionalDataViewModel(x)).ToList()
                    });
            }
            // Matching consents come last, in their own upper-cased section.
            if(filteredConsentList.Any())
                source.Add(new AutoCompleteGroupData<IPersonalReferenceQuestionDataViewModel>
                {
                    Name = "SHARING_CONTACT_INFORMATION".Translate().ToUpper(),
                    Data = filteredConsentList.Select(x => new PersonalReferenceQuestionConsentViewModel(x)).ToList()
                });
            return source;
        }
        public ViewOtherMasterDataPageViewModel GetViewOtherMasterDataPageViewModel()
        {
            // Passes the current selections as they are; ShowSubmitButton is the check that both
            // are set.
            return new ViewOtherMasterDataPageViewModel(ChosenRecipient, ChosenMasterData);
        }
    }
}
