/*
 * Backs the calendar filter menu: event type choices, delegated calendar access, shared school
 * calendars, and whether calendar synchronisation is offered. The constructor only stores its
 * inputs and reads the employee flag. FetchData must be awaited before the lists and the consent
 * model are filled. Several members read global state from the ProfileManager, GroupManager and
 * DelegateAccessManager singletons, so their values can change between reads without this object
 * changing.
 */
using TellaRa.Enums.Calendar;
using TellaRa.Models.Calendar.CalendarSynchronisation;
using TellaRa.DataManager.Calendar;
using TellaRa.DTOs.Calendar;
using TellaRa.Models.Calendar.Event;
using TellaRa.Models.Institutions;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.ViewModels.Calendar.Filtering.SchoolFiltering;
using I18NPortable;

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TellaRa.ViewModels.Calendar
{
    public class CalendarMenuViewModel
    {
        /// <summary>
        /// One service manager serves three calls: the delegated-access profile lookup, the
        /// synchronisation consent, and the municipality feed checks.
        /// </summary>
        private CalendarServiceManager _calendarSynchronisationManager;

        public ChosenEventTypesViewModel ChosenEventTypesViewModel;
        public DelegatedAccessViewModel DelegatedAccessViewModel;
        public CalendarSynchronisationModel ConsentModel;
        /// <summary>
        /// Held until FetchData passes it to ChosenEventTypesViewModel, which uses it to mark which
        /// event types start out selected.
        /// </summary>
        private List<EventType> _initChosenTypes;

        /// <summary>
        /// Set once in the constructor. It gates the delegate loading in FetchData, the
        /// grant-access cell, and the calendar sync option.
        /// </summary>
        public readonly bool IsViewingDelegatedResource;
        /// <summary>
        /// Read from the profile only at construction and not refreshed afterwards.
        /// </summary>
        public bool IsEmployee;
        public static string FilterTextTitle => "CALENDAR_TOOLBAR_FILTER".Translate();
        public static string Title => "CALENDAR_FILTER_TITLE".Translate().ToUpper();
        public static string SharedCalendarsTitle => "MOBILE_CALENDAR_TOOLBAR_SHARED_CALENDAR_OPEN".Translate();
        public static string GrantUsersControllTitle => "CALENDAR_TITLE_RIGHT_OF_DISPOSAL".Translate();
        public static string CalendarsICanControllTitle => "CALENDAR_TOOLBAR_CONTROLLABLE_CALENDARS_MOBILE".Translate();
        public static string SHOW_ONLY_MY_EVENTS_TEXT => "CALENDAR_SHOW_ONLY_MY_EVENT_TITLE".Translate();
        public static string CalendarSyncText => "CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_TITLE".Translate();

        /// <summary>
        /// Reads through to the child model. LoadFilteringData replaces that list, so a reference
        /// taken before FetchData still points at the old, empty list.
        /// </summary>
        public List<EventTypeViewModel> EventTypeVMList => ChosenEventTypesViewModel.EventTypeVMList;

        public CalendarChosenSharedResourcesViewModel ChosenSharedResources { get; set; }

        /// <summary>
        /// Gets ShowGrantAccessToCalendarCell.
        /// </summary>
        public bool ShowGrantAccessToCalendarCell => !IsViewingDelegatedResource && IsEmployee && GroupManager.Instance.ChoosingGroup == null;

        /// <summary>
        /// This show only my events could be spread across all the view models, but it is hard to get to
        /// </summary>
        public bool ShouldShowOnlyMyEvents => ProfileManager.Instance.IsGuardian();
        public bool ShowOnlyMyEvents { get; set; }

        public bool InGroupDashboard => GroupManager.Instance.ChoosingGroup != null;
        /// <summary>
        /// Filtered lazily, so each enumeration reflects the IsSelected flags as they are at that
        /// moment.
        /// </summary>
        public IEnumerable<string> ViewingSchoolCalendarInstCodes =>
            ChosenSharedResources.CalendarSchoolFilteringViewModel.Where(x => x.IsSelected).Select(x => x.InstitutionCode);
        public List<InstitutionDelegateAccessesItem> UsersWhichCalendarICanAccessList { get; set; } = new List<InstitutionDelegateAccessesItem>();
        /// <summary>
        /// Starts as true, so the sync entry shows until SetCalendarFeedEnabledForMunicipality has
        /// finished.
        /// </summary>
        public bool ShouldShowCalendarSync { get; set; } = true;
        public CalendarMenuViewModel(List<EventType> chosenTypes, bool isViewingDelegatedResource, CalendarChosenSharedResourcesViewModel chosenSharedResources)
        {
            _calendarSynchronisationManager = new CalendarServiceManager();
            _initChosenTypes = chosenTypes;
            ChosenEventTypesViewModel = new ChosenEventTypesViewModel();

            IsViewingDelegatedResource = isViewingDelegatedResource;
            IsEmployee = ProfileManager.Instance.IsEmployee();
            DelegatedAccessViewModel = new DelegatedAccessViewModel(CalendarMenuSearchPurpose.DelegateAccess);

            ChosenSharedResources = chosenSharedResources;
        }

        /// <summary>
        /// The slot is located by Type. If no entry has that Type, FindIndex returns -1 and the
        /// indexer throws ArgumentOutOfRangeException.
        /// </summary>
        public void UpdateChosenEventTypes(EventTypeViewModel eventTypeToChange)
        {
            // Task is done via the DataTemplate setting the viewmodel bool
            // here we need to change the view model bool to the correct value.
            EventTypeVMList[EventTypeVMList.FindIndex(obj => obj.Type == eventTypeToChange.Type)] = eventTypeToChange;
        }

        /// <summary>
        /// Only forwards to the DelegateAccessManager singleton; no state on this view model
        /// changes.
        /// </summary>
        public async Task SetDelegateAccess(long? instProfileId)
        {
            await DelegateAccessManager.Instance.SetDelegate(instProfileId);
        }

        /// <summary>
        /// A null Data falls back to an empty list, so anything bound to the list never receives
        /// null.
        /// </summary>
        public async Task GetAndSetInstitutionProfilesWithDelegatedAccesses()
        {
            var result = await _calendarSynchronisationManager.GetInstitutionProfilesWithDelegatedAccesses();

            UsersWhichCalendarICanAccessList = result.Data ?? new List<InstitutionDelegateAccessesItem>();
        }

        /// <summary>
        /// The calls run one after another. Event types load first. Delegate profiles and accesses
        /// load only for an employee who is not viewing a delegated calendar. The consent model and
        /// the sync flag are fetched last.
        /// </summary>
        public async Task FetchData()
        {
            await ChosenEventTypesViewModel.LoadFilteringData(_initChosenTypes);

            if (!IsViewingDelegatedResource && IsEmployee)
            {
                await GetAndSetInstitutionProfilesWithDelegatedAccesses();
                await DelegatedAccessViewModel.GetAndSetDelegatedAccesses();
            }

            ConsentModel = await GetCalendarSynchronisationConsent();
            await SetCalendarFeedEnabledForMunicipality();
        }

        public Task<CalendarSynchronisationModel> GetCalendarSynchronisationConsent() =>
            _calendarSynchronisationManager.GetCalendarSynchronisationConsent();

        /// <summary>
        /// Gathers one municipality code per selected institution and keeps duplicates. Sync is
        /// shown only if at least one municipality has its feed enabled, the user is not viewing a
        /// delegated calendar, and the user is not a child. For example, with two institutions
        /// where one feed is enabled, a guardian gets true. An empty result list makes Any false,
        /// which hides the option.
        /// </summary>
        private async Task SetCalendarFeedEnabledForMunicipality()
        {
            var municipalityCodes = new List<string>();
            foreach (var institution in ProfileManager.Instance.SelectedInstitutions)
            {
                municipalityCodes.Add(institution.MunicipalityCode);
            }

            var codes = municipalityCodes.ToArray();

            var results = await GetCalendarFeedEnabledForMunicipality(codes);
            ShouldShowCalendarSync = results.Any(x => x.CalendarFeedEnabled) && !IsViewingDelegatedResource && !ProfileManager.Instance.IsChild();

        }

        public Task<List<CalendarSynchronisationMunicipalityFeedModel>> GetCalendarFeedEnabledForMunicipality(string[] municipalityCode) =>
            _calendarSynchronisationManager.GetIsCalendarFeedEnabledForMunicipality(municipalityCode);

    }
}
