/*
 * Runs the app-wide search and splits one SearchResponse over a fixed set of per-type result
 * sections, such as profiles, groups, messages, posts, events, files and media.
 * PerformGlobalSearch sends a query for the chosen facet, then refreshes every section's total and
 * rebuilds DisplaySections. Items reach the sections only through UpdateSearchResponse or
 * UpdateChosenFacetSearchResponse, so a caller has to pass the returned response on. The class
 * also handles joining or leaving a group from a result. It re-fetches that group, updates the
 * result item and passes its position to a delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.Enums.Groups;
using TellaRa.Models.Groups;
using TellaRa.Models.Institutions;
using TellaRa.Models.Search;
using TellaRa.Models.Search.RequestModels;
using TellaRa.Models.Web;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.ViewModels.GlobalSearch.Items;
using TellaRa.ViewModels.GlobalSearch.Sections;
using TellaRa.Views.GlobalSearch;
using I18NPortable;
using TellaRa.Enums.Search;

namespace TellaRa.ViewModels.GlobalSearch {
    public class GlobalSearchViewModel {
        public static string AccessSearchFieldLabel => "ACCESS_GLOBAL_SEARCH_FIELD".Translate();
        public static string AccessCloseBtnHint => "ACCES_GLOBAL_SEARCH_FIELD_HINT".Translate();
        public static string AccessResults => "ACCESS_RESULTS".Translate();

        /// <summary>
        /// Serviceslagte klasser.
        /// </summary>
        private IGroupServiceManager _groupServiceManager;

        #region Localized Texts

        public static string PageTitle => "GLOBAL_SEARCH_TITLE".Translate().ToUpper();
        public static string SearchStringText => "SEARCH_RESULT_MOBILE_LABEL".Translate();

        #endregion

        /// <summary>
        /// Built once in the constructor in a fixed order, and that order is kept in
        /// DisplaySections.
        /// </summary>
        public List<GlobalSearchSectionViewModel> Sections { get; }

        /// <summary>
        /// Null until the first PerformGlobalSearch, then the sections whose TotalResults is above
        /// zero. PreviousFacet, NextFacet and ChosenFacetPosition all index into it.
        /// </summary>
        public List<GlobalSearchSectionViewModel> DisplaySections { get; private set; }

        /// <summary>
        /// Set only while a group is being chosen. It is sent as the search's GroupId, so the
        /// search is narrowed to that group.
        /// </summary>
        public long? ChosenGroupId => GroupManager.Instance.ChoosingGroup?.Id;

        public GlobalSearchSectionViewModel ChosenFacet { get; set; }

        /// <summary>
        /// With three display sections and the chosen one at index 2, this returns index 1. At
        /// index 0, or when the chosen facet is not displayed (position -1), it returns null.
        /// </summary>
        public GlobalSearchSectionViewModel PreviousFacet {
            get {
                if (0 > this.ChosenFacetPosition - 1 || !((this.DisplaySections?.Count ?? 0) > 0)) {
                    return null;
                }

                return this.DisplaySections[this.ChosenFacetPosition - 1];
            }
        }

        /// <summary>
        /// With three display sections and the chosen one at index 2, 3 &lt;= 3 gives null. If the
        /// chosen facet is not displayed, -1 + 1 = 0, so the first display section is returned.
        /// </summary>
        public GlobalSearchSectionViewModel NextFacet {
            get {
                if (this.DisplaySections?.Count() <= this.ChosenFacetPosition + 1) {
                    return null;
                }

                return this.DisplaySections[this.ChosenFacetPosition + 1];
            }
        }

        /// <summary>
        /// Gives -1 when ChosenFacet has no results and so is missing from DisplaySections.
        /// </summary>
        public int ChosenFacetPosition => this.DisplaySections.IndexOf(this.ChosenFacet);

        public GlobalSearchViewModel(IGroupServiceManager serviceManager = null) {
            var profileSection = new ProfileGlobalSearchSectionViewModel();
            var eventSection = new EventGlobalSearchSectionViewModel();
            _groupServiceManager = serviceManager ?? new GroupServiceManager();
            Sections = new List<GlobalSearchSectionViewModel> {
                profileSection,
                new GroupGlobalSearchSectionViewModel(GroupTypeEnum.Institutional),
                new GroupGlobalSearchSectionViewModel(GroupTypeEnum.Municipal),
                new MessageGlobalSearchSectionViewModel(),
                new PostGlobalSearchSectionViewModel(),
                eventSection,
                new CommonFileGlobalSearchSectionViewModel(),
                new InternalSecureDocumentGlobalSearchSectionViewModel(),
                new ExternalSecureDocumentGlobalSearchSectionViewModel(),
                new MediaGlobalSearchSectionViewModel()
            };
            
            // Inside a group the search starts on events. Otherwise it starts on profiles.
            this.ChosenFacet = GroupManager.Instance.ChoosingGroup == null ? profileSection : eventSection;

        }

        /// <summary>
        /// Checks every section, not only the displayed ones.
        /// </summary>
        public bool HaveData => this.Sections.Any(s => s.TotalResults > 0);

        /// <summary>
        /// This constructor builds the default sections and fills them from the given response.
        /// </summary>
        public GlobalSearchViewModel(SearchResponse searchResponse) : this() {
            this.UpdateSearchResponse(searchResponse);
        }

        /// <summary>
        /// Each section takes from the response only the result types it handles, so one response
        /// can be passed to all of them.
        /// </summary>
        public void UpdateSearchResponse(SearchResponse searchResponse) {
            foreach (var section in this.Sections) {
                UpdateSearchResponse(searchResponse, section);
            }
        }

        /// <summary>
        /// Adds items to one section only, for paging within the chosen facet.
        /// </summary>
        public void UpdateChosenFacetSearchResponse(SearchResponse searchResponse,
            GlobalSearchSectionViewModel chosenSection) {
            UpdateSearchResponse(searchResponse, chosenSection);
        }

        private static void UpdateSearchResponse(SearchResponse searchResponse,
            GlobalSearchSectionViewModel chosenSection) {
            chosenSection.AddSearchResponse(searchResponse);
        }

        /// <summary>
        /// Every section gets the same response and parameters and works out its own total from
        /// them.
        /// </summary>
        private void UpdateTotalResults(SearchResponse response, GlobalSearchParameters searchParams) {
            foreach (var section in this.Sections) {
                section.UpdateTotalResult(response, searchParams);
            }
        }

        public string GetDisplayNameByTabName(SearchResultItemType type) {
            return GlobalSearchUtils.StringFromSearchResultItemType(type);
        }


        /// <summary>
        /// Chooses the current user's institutions that may act on the group. Institutional groups
        /// match on institution code. Cross-institutional groups match when the institution's
        /// administrative authority lists that code. Any other type, such as municipal, matches on
        /// municipality code.
        /// </summary>
        public List<Institution> GetValidInstitutionProfilesToGroupBtnAction(
            SearchResultGroupViewModel searchResultGroupItem) {
            if (searchResultGroupItem.Type == GroupTypeEnum.Institutional) {
                return ProfileManager
                       .Instance
                       .Profile
                       .Institutions
                       .Where(x => x.InstitutionCode == searchResultGroupItem.InstitutionCode).ToList();
            }
            
            if (searchResultGroupItem.Type == GroupTypeEnum.Cross_institutional) {
                return ProfileManager
                       .Instance
                       .Profile
                       .Institutions
                       .Where(x => x.AdministrativeAuthority.InstitutionCodes.Any(instCode => instCode == searchResultGroupItem.InstitutionCode)).ToList();
            }

            return ProfileManager
                   .Instance
                   .Profile
                   .Institutions
                   .Where(i => i.MunicipalityCode == searchResultGroupItem.MunicipalityCode)
                   .ToList();
        }

        /// <summary>
        /// Changes membership, then reloads the group to learn whether the user can now open its
        /// dashboard. The result item is updated and the delegate notified only when the membership
        /// call returned true and the reload returned a group. The catch path is the exception, and
        /// it always notifies.
        /// </summary>
        public async Task SetMembership(
            GroupActionType action, ISetMembershipProcessDelegate processingDelegate,
            SearchResultGroupViewModel groupResultViewModel,
            long[] regardingInstitutionProfileIds
        ) {
            var newGroupResultViewModel = groupResultViewModel;
            var success                 = await _groupServiceManager.SetMembership(
                regardingInstitutionProfileIds,
                newGroupResultViewModel.Id,
                action
            );
            var response = new AulaServiceResponse<Group>();
            
            // Pargruppe logikken gør, at man gerne vil hente gruppen igen når de melder sig ind.
            if (action == GroupActionType.Join || groupResultViewModel.GroupAccessType == GroupsAccesType.Application) {
                try {
                    // Hent gruppen igen, så vi kan få den nye opdaterede status for current user can access group - se mainView for videre behandling:
                    response = await _groupServiceManager.GetGroup(newGroupResultViewModel.Id);
                }
                catch (Exceptions.API.ApiFailWithDetailsException<object>) {
                    // This means user has joined the group but cannot access the group dashboard (most often due to not being a guardian)
                    SetGroupSettingsAfterReload(false, action, processingDelegate, newGroupResultViewModel);
                    // Skips the check at the end, because the failed reload already counts as no
                    // dashboard access.
                    return;
                }
            }
            else {
                // This path has no catch, so a failing reload here reaches the caller.
                response = await _groupServiceManager.GetGroup(newGroupResultViewModel.Id);
            }

            if (success != null && success.Data && response.Data != null) {
                SetGroupSettingsAfterReload(response.Data.CurrentUserCanAccessGroupDashBoard, action, processingDelegate, newGroupResultViewModel);
            }
        }

        private void SetGroupSettingsAfterReload(bool currentUserCanAccessGroupDashBoard, GroupActionType action, ISetMembershipProcessDelegate processingDelegate, SearchResultGroupViewModel newGroupResultViewModel) {
            newGroupResultViewModel.CurrentUserCanAccessGroupDashboard = currentUserCanAccessGroupDashBoard;
            newGroupResultViewModel.ChangeUserStatusBasedOnGroupAction(action);
            NotifyViewThatGroupFieldHasUpdated(processingDelegate, newGroupResultViewModel);
        }

        /// <summary>
        /// Finds the item's index in the group section of the same group type and hands it to the
        /// delegate. It gives 0 when no such section exists and -1 when the item is not in it.
        /// </summary>
        private void NotifyViewThatGroupFieldHasUpdated(ISetMembershipProcessDelegate processingDelegate, SearchResultGroupViewModel newGroupResultViewModel) {
            // add index to notify view
            var index = Sections?.OfType<GroupGlobalSearchSectionViewModel>().FirstOrDefault(x => x.GroupType == newGroupResultViewModel.Type)
                                ?.Data.IndexOf(newGroupResultViewModel) ?? 0;
            processingDelegate.OnSetMembershipAndGetGroupSuccessfully(index);
        }

        /// <summary>
        /// Uses the chosen facet's doc type and its current page number, so paging state belongs to
        /// each section.
        /// </summary>
        public async Task<SearchResponse> PerformGlobalSearch(string searchString) {
            var chosenSection = this.ChosenFacet;
            var searchParams = new GlobalSearchParameters() {
                Text       = searchString, DocType = this.ChosenFacet.Facet, PageNumber = chosenSection.PageNumber,
                GroupId    = this.ChosenGroupId
            };

            // Lets the chosen section change the parameters before they are sent.
            chosenSection.InterceptSearchParams(searchParams);
            
            var response   = await new SearchServiceManager().GlobalSearch(searchParams);
            // A failed request is replaced by an empty response, so totals and DisplaySections are
            // still rebuilt. All sections then fall to zero and none is displayed.
            var result = response.Success
                ? response.Data
                : new SearchResponse { TotalSize = 0, DocTypeCount = new List<SearchResultCountItem>(), Results = new List<SearchResultItem>() };
            OrderFacetsAndUpdateTotalResult(result, searchParams);

            return result;
        }

        private void OrderFacetsAndUpdateTotalResult(SearchResponse result, GlobalSearchParameters searchParams) {
            this.UpdateTotalResults(result, searchParams);
            // Rebuilt from the fresh totals on every search, so the facet order follows Sections.
            this.DisplaySections = this.Sections.Where(x => x.TotalResults > 0).ToList();
        }

        /// <summary>
        /// Clears the section contents but leaves ChosenFacet and DisplaySections as they are.
        /// </summary>
        public void ResetData() {            
            foreach (var section in this.Sections) {
                section.Reset();
            }
        }
    }
}
