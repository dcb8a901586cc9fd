/*
 * Keeps the user's chosen other people's and resources' calendars, plus the chosen schools, in
 * SQLite app settings and reloads them into view state. LoadFromDb reads both settings as JSON,
 * falls back to an empty or unselected state when parsing fails, and then writes the repaired
 * state back. SaveCalendarSetting validates, enforces a combined cap, writes both settings and can
 * send a message named after this class, which makes each subscribed instance call LoadFromDb
 * again. The settings manager is resolved lazily in LoadFromDb, which the constructor runs, so
 * saving relies on that first load having happened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TellaRa.CustomViews.AutoComplete.Models;
using TellaRa.CustomViews.AutoCompleteControl;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Enums.Search;
using TellaRa.Interfaces;
using TellaRa.Models.Common;
using TellaRa.Models.Search.RequestModels;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Services.CrossPlatform;
using TellaRa.SQLiteData.Interfaces;
using TellaRa.SQLiteData.Managers;
using TellaRa.SQLiteData.Models;
using TellaRa.Utils.MessagingCenter;
using TellaRa.Utils.ValidationPattern.Helpers;
using TellaRa.ViewModels.Calendar.Filtering.SchoolFiltering;
using CommonServiceLocator;
using I18NPortable;
using Newtonsoft.Json;
using static TellaRa.CustomViews.AutoCompleteControl.SearchRecipients.SearchRecipientsAutoCompleteControlSelectionPageViewModel;

namespace TellaRa.ViewModels.Calendar
{
    public class CalendarChosenSharedResourcesViewModel : CalendarMenuSearchBaseViewModel, IViewModelValidation
    {
        /// <summary>
        /// Resolved on the first LoadFromDb call and reused afterwards; SaveCalendarSetting writes
        /// through it, so it must already be set by then.
        /// </summary>
        private ISQLiteAppSettingManager _sqlCalendarSettingManager;

        public static string PickingSchoolSubTitle => "CALENDAR_VIEW_OTHER_PICK_SCHOOL_TITLE".Translate();

        public override string ViewTitle => CalendarMenuViewModel.SharedCalendarsTitle.ToUpper();
        public override string SubTitle => "CALENDAR_TOOLBAR_SHARED_CALENDAR".Translate();

        public static string AccessSearchCalendar => "ACCESS_SEARCH_KALENDER".Translate();

        public List<SearchForRecipientAndResourceViewModel> SelectedSharedResourcesList { get; set; }

        public List<CalendarSchoolFilteringViewModel> CalendarSchoolFilteringViewModel { get; set; }

        /// <summary>
        /// Removes this instance's subscription to the reload message when it is finalized.
        /// </summary>
        ~CalendarChosenSharedResourcesViewModel()
        {
            MessagingCenter.Unsubscribe<CalendarChosenSharedResourcesViewModel>(this, nameof(CalendarChosenSharedResourcesViewModel));
        }

        /// <summary>
        /// Runs when the reload message is sent and re-reads both stored settings, replacing the
        /// current selections.
        /// </summary>
        private void OnFilterDbChanged(CalendarChosenSharedResourcesViewModel obj)
        {
            LoadFromDb();
        }

        public CalendarChosenSharedResourcesViewModel(CalendarMenuSearchPurpose purpose) : base(purpose)
        {
            MessagingCenter.Subscribe<CalendarChosenSharedResourcesViewModel>(this, nameof(CalendarChosenSharedResourcesViewModel), OnFilterDbChanged);
            // The school list must exist before LoadFromDb, because LoadFromDb sets IsSelected on
            // each entry of it.
            CalendarSchoolFilteringViewModel = Services.Singleton.ProfileManager.Instance.Profile.Institutions.Select(x => new CalendarSchoolFilteringViewModel(x)).ToList();
            LoadFromDb();
        }

        /// <summary>
        /// Built from the current institution profile and marked non-removable, so it stays fixed
        /// at the head of GetResourcesIncludingLoggedInUser.
        /// </summary>
        public ProfileRecipientViewModel GetLoggedInUser()
        {
            var v = ProfileRecipientViewModel.CreateFromInstitutionProfile(Services.Singleton.ProfileManager.Instance.Profile.InstitutionProfile);
            v.Removable = false;
            return v;
        }

        public static async Task<IEnumerable<IAutoCompleteGroupData<IControlWithText>>> GetRecipientAndResource(string text, CancellationToken ctoken, SearchRecipientParameters.SearchRecipientDocTypeEnum? docType = null)
        {
            // Only the profile's first institution scopes the resource search.
            string institutionProfileInstitutionCode = Services.Singleton.ProfileManager.Instance.Profile.Institutions[0].InstitutionCode;
            
            var prs = new SearchForProfilesAndGroupsParameters(text);
            // The people search covers employees and children, and OnlyProfiles set to false lets
            // groups come back as well.
            prs.PortalRoles = SearchProfilePortalRoleEnum.Employee | SearchProfilePortalRoleEnum.Child;
            prs.OnlyProfiles = false;
            
            // A null or empty code is sent as a one-element list holding an empty string, not as
            // an empty list.
            var rs = new SearchResourceParameters(text, new List<string> { string.IsNullOrEmpty(institutionProfileInstitutionCode) ? "" : institutionProfileInstitutionCode })
            {
                // Only location resources are searched.
                IncludeTypes = new List<SearchResourceParameters.SearchResouceTypeEnum> { SearchResourceParameters.SearchResouceTypeEnum.Location }
            };
            
            return await SearchForRecipientAndResourceViewModel.GetRecipientAndResourceAutoCompleteData(prs, rs, ctoken);
        }

        public ControlValidationManager ControlValidationManager => new ControlValidationManager();

        /// <summary>
        /// Returns false and writes nothing when validation fails or the cap is exceeded;
        /// notifyDbChange is false only for the repair write from LoadFromDb.
        /// </summary>
        public async Task<bool> SaveCalendarSetting(bool notifyDbChange = true)
        {
            // Failures are shown in a dialog built from the result instead of the default error
            // popup.
            var validationResult = await ValidatorManager.Validate(this, showInErrorPopup: false);
            if (!validationResult.Success)
            {
                var confirmboxtext = Utils.GetValidationsWarning(validationResult);
                await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(confirmboxtext);
                return false;
            }

            // The logged-in user is removed before saving because
            // GetResourcesIncludingLoggedInUser adds them back at the front.
            var resources = StripSelectedResourcesFromLoggedInUser(SelectedSharedResourcesList);

            //Save the data to the db
            var model = new AppSettingsModel(SQLiteAppSettingManager.VIEW_OTHER_RESOURCE_ID, ConvertListModelToJson(resources));

            var selectedInstitution = CalendarSchoolFilteringViewModel.Where(x => x.IsSelected).Select(x => x.InstitutionCode).ToArray();

            // Schools and resources share one cap of five: for example, 2 selected schools plus 4
            // resources gives 6 and is rejected, while 2 plus 3 is saved.
            if (selectedInstitution.Count() + resources.Count > 5)
            {
                var confirmboxtext = new ConfirmBoxTexts();
                confirmboxtext.Description = "CALENDAR_TOOLBAR_MAXIMUM_SHARED_CALENDAR_WARNING".Translate();
                await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(confirmboxtext);
                return false;
            }
            
            // Resources are written before schools, and only after both checks have passed.
            _sqlCalendarSettingManager.InsertOrUpdateCalendarSetting(model);
            model = new AppSettingsModel(SQLiteAppSettingManager.VIEW_SCHOOL_ID, ConvertListModelToJson(selectedInstitution));
            _sqlCalendarSettingManager.InsertOrUpdateCalendarSetting(model);

            if (notifyDbChange)
            {
                // Each subscriber to this message reloads from the database and so picks up the
                // new selection.
                MessagingCenter.Send(this, nameof(CalendarChosenSharedResourcesViewModel));
            }

            return true;
        }
        /// <summary>
        /// Works on a copy, so the caller's list is left unchanged. An entry is removed only when
        /// it is a recipient whose view model is a ProfileRecipientViewModel with the current
        /// ProfileId; groups, resources and other people stay.
        /// </summary>
        private List<SearchForRecipientAndResourceViewModel> StripSelectedResourcesFromLoggedInUser(List<SearchForRecipientAndResourceViewModel> selectedResources)
        {
            List<SearchForRecipientAndResourceViewModel> resources = new List<SearchForRecipientAndResourceViewModel>();
            resources.AddRange(selectedResources);

            // ToList takes a snapshot of the matches, so removing from resources does not disturb
            // the enumeration.
            foreach (var selectedResource in resources.Where(arg => arg.Type == TypeResult.Recipient && arg.RecipientViewModel is ProfileRecipientViewModel{ ProfileId: var profileId } && profileId == Services.Singleton.ProfileManager.Instance.ProfileId).ToList())
            {
                resources.Remove(selectedResource);
            }

            return resources;
        }

        public void LoadFromDb()
        {
            _sqlCalendarSettingManager ??= ServiceLocator.Current.GetInstance<ISQLiteAppSettingManager>();

            AppSettingsModel model = _sqlCalendarSettingManager.GetViewOtherResource();

            // Set when either stored JSON value cannot be parsed, so the defaults are written back
            // once both settings have been processed.
            var needsFix = false;

            try
            {
                //parse result to List
                SelectedSharedResourcesList = (model != null) ? ConvertJsonToViewOtherListModel(model.Content) : new List<SearchForRecipientAndResourceViewModel>();
            }
            catch (JsonException)
            {
                SelectedSharedResourcesList = new List<SearchForRecipientAndResourceViewModel>();
                needsFix = true;
            }

            model = _sqlCalendarSettingManager.GetViewOtherSchools();
            try
            {
                //parse result to List
                var institutions = (model != null) ? ConvertJsonToSelectedSchool(model.Content) : new string[] { };

                foreach (var cf in CalendarSchoolFilteringViewModel)
                {
                    // A school is selected only if its code appears in the stored array; stored
                    // codes that match none of the profile's institutions are dropped at the next
                    // save.
                    cf.IsSelected = institutions.Contains(cf.InstitutionCode);
                }
            }
            catch (JsonException)
            {
                foreach (var cf in CalendarSchoolFilteringViewModel)
                {
                    cf.IsSelected = false;
                }
                needsFix = true;
            }

            if (needsFix)
            {
                // Not awaited, and called with false so the rewrite does not send the reload
                // message back into LoadFromDb. It still runs validation and the cap check, so it
                // can show a dialog and save nothing.
                _ = SaveCalendarSetting(false);
            }
        }

        private string ConvertListModelToJson(object obj)
        {
            // TypeNameHandling.All embeds .NET type names in the JSON, and both readers below use
            // the same setting to rebuild the concrete recipient view model types.
            return JsonConvert.SerializeObject(obj, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All });
        }

        private List<SearchForRecipientAndResourceViewModel> ConvertJsonToViewOtherListModel(string json)
        {
            return JsonConvert.DeserializeObject<List<SearchForRecipientAndResourceViewModel>>(json, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All });
        }

        private string[] ConvertJsonToSelectedSchool(string json)
        {
            return JsonConvert.DeserializeObject<string[]>(json, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All });
        }

        public IEnumerable<ISearchRecipientCellData> GetResourcesIncludingLoggedInUser()
        {
            // The logged-in user is always the first cell, followed by the saved selections in
            // their stored order.
            var loggedInUser = new List<ISearchRecipientCellData> { GetLoggedInUser() };
            loggedInUser.AddRange(SelectedSharedResourcesList.Select(x => x.CellData));

            return loggedInUser;
        }

        public override SearchRecipientsAutoCompleteControlSelectionPageViewModel GetAutoCompleteSelectionPageViewModel()
        {
            // The picker offers employees, children and groups.
            SearchRecipientTypeEnum searchRecipientType = SearchRecipientTypeEnum.Employee | SearchRecipientTypeEnum.Children | SearchRecipientTypeEnum.Group;
            return Create(GetRecipientAndResource, new SearchRecipientCellDataConfig(searchRecipientType));
        }
    }
}
