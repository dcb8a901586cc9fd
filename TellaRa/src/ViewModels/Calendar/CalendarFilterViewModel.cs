/*
 * Turns the calendar's filter choices into the event types, IDs and display columns used to
 * request and show events. The shared resources selected in ChosenSharedResourcesVM are split into
 * recipients (profiles and groups) and resources, and the chosen event types are expanded for the
 * API. Several results check the same contexts in turn: an active delegate from
 * DelegateAccessManager, a chosen group from GroupManager, and otherwise the logged-in profile
 * from ProfileManager. GetDisplayEntities builds the landscape columns and adds the filtered
 * schools, people, groups and resources only outside a group dashboard and without a delegate. Its
 * count gives NumberOfEntitiesColumnInLandscape.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.DTOs.Calendar;
using TellaRa.Enums;
using TellaRa.Enums.Calendar;
using TellaRa.Models.Groups;
using TellaRa.Models.Institutions;
using TellaRa.Models.ProfileModels;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.ViewModels.common;
using TellaRa.ViewModels.Calendar.CalendarOverview.Landscape;
using TellaRa.ViewModels.Calendar.Filtering.SchoolFiltering;
using TellaRa.ViewModels.Calendar.Resource;

namespace TellaRa.ViewModels.Calendar
{
    public class CalendarFilterViewModel
    {
        /// <summary>
        /// Event types as the user picked them; an empty list means no selection, which the API
        /// conversion turns into the default set.
        /// </summary>
        public List<EventType> ChosenEventTypeList { get; set; } = new List<EventType>();

        /// <summary>
        /// Recomputed on each read, so a change to ChosenEventTypeList shows up here without a
        /// refresh.
        /// </summary>
        public List<EventType> ChosenEventTypesForApiRequest =>
            ConvertChosenEventTypesToApiRequest(this.ChosenEventTypeList);

        /// <summary>
        /// Holds both the selected shared resources and the school filter, and is constructed for
        /// viewing other calendars.
        /// </summary>
        public CalendarChosenSharedResourcesViewModel ChosenSharedResourcesVM { get; set; } =
            new CalendarChosenSharedResourcesViewModel(CalendarMenuSearchPurpose.ViewOtherCalendar);

        /// <summary>
        /// Recipient entries among the selected shared resources, filtered again on every access.
        /// </summary>
        public List<RecipientViewModel> FilterRecipientViewModels =>
            this.ChosenSharedResourcesVM.SelectedSharedResourcesList
                .Where(arg => arg.Type == TypeResult.Recipient)
                .Select(arg => arg.RecipientViewModel)
                .ToList();

        /// <summary>
        /// When true, a guardian's selected children are left out of
        /// FilterLoggedUserInstProfileIds.
        /// </summary>
        public bool ShowOnlyMyEvents { get; set; }

        /// <summary>
        /// Profile and group recipients are told apart only by their runtime type.
        /// </summary>
        public IEnumerable<ProfileRecipientViewModel> FilterProfileRecipients =>
            this.FilterRecipientViewModels.OfType<ProfileRecipientViewModel>();

        public IEnumerable<GroupRecipientViewModel> FilterGroupsRecipients =>
            this.FilterRecipientViewModels.OfType<GroupRecipientViewModel>();

        public List<ResourceViewModel> ResourceViewModels =>
            this.ChosenSharedResourcesVM.SelectedSharedResourcesList
                .Where(arg => arg.Type == TypeResult.Resource)
                .Select(arg => arg.ResourceViewModel)
                .ToList();

        /// <summary>
        /// Selected school filter entries are mapped back to the profile's Institution objects by
        /// institution code.
        /// </summary>
        public Institution[] ViewingSchools
        {
            get
            {
                if (GroupId.HasValue)
                    return new Institution[] { };

                if (DelegateAccessManager.Instance.CurrentDelegate != null)
                    return new Institution[] { };

                // First throws if a selected code has no matching institution in the profile, so
                // the school filter must only list the profile's own institutions.
                return this.ChosenSharedResourcesVM.CalendarSchoolFilteringViewModel
                    .Where(x => x.IsSelected)
                    .Select(x => ProfileManager.Instance.Profile.Institutions.First(inst =>
                        inst.InstitutionCode == x.InstitutionCode))
                    .ToArray();
            }
        }

        /// <summary>
        /// Unlike the other ID getters, this one ignores a chosen group. A delegate yields only its
        /// institution code, a guardian gets the codes of the selected children, and anyone else
        /// gets those of the selected institutions. Codes are not deduplicated, so two children at
        /// one school give that code twice.
        /// </summary>
        public string[] InstitutionCodesForFetchingBirthdays
        {
            get
            {
                if (DelegateAccessManager.Instance.CurrentDelegate != null)
                    return new[] { DelegateAccessManager.Instance.CurrentDelegate.InstitutionCode };

                return ProfileManager.Instance.IsGuardian()
                    ? ProfileManager.Instance.SelectedChildren.Select(arg => arg.InstCode).ToArray()
                    : ProfileManager.Instance.SelectedInstitutions.Select(arg => arg.InstitutionCode).ToArray();
            }
        }

        public List<long> FilterLoggedUserInstProfileIds
        {
            get
            {
                if (GroupId.HasValue)
                    return new List<long>();

                if (DelegateAccessManager.Instance.CurrentDelegate != null)
                {
                    return new List<long>() { DelegateAccessManager.Instance.CurrentDelegate.InstitutionProfileId };
                }

                var ids = new List<long>();
                ids.AddRange(ProfileManager.Instance.SelectedInstitutions.Select(x => x.InstitutionProfileId));
                // Example: a guardian with selected institution profile 10 and children 21 and 22
                // gets [10, 21, 22], or only [10] when ShowOnlyMyEvents is true.
                if (ProfileManager.Instance.IsGuardian() && ShowOnlyMyEvents == false)
                {
                    ids.AddRange(ProfileManager.Instance.SelectedChildren.Select(c => c.InstProfileId));
                }

                return ids;
            }
        }

        /// <summary>
        /// Empty for a chosen group; otherwise the delegate's single ID, or the IDs ProfileManager
        /// generates with both flags set.
        /// </summary>
        public List<long> DisplayUserInstProfileIdsInLandscape
        {
            get
            {
                if (GroupId.HasValue)
                    return new List<long>();

                if (DelegateAccessManager.Instance.CurrentDelegate is null)
                    return ProfileManager.Instance.GenerateInstProfileIds(true, true);
                else
                {
                    return new List<long>() { DelegateAccessManager.Instance.CurrentDelegate.InstitutionProfileId };
                }
            }
        }

        /// <summary>
        /// Builds the columns in a fixed order: first the owner (the delegate, the chosen group,
        /// the employee or child themselves, or one column per selected child), then the filter
        /// entries from AddDetailedViewModels. Returns an empty list when no profile is loaded.
        /// </summary>
        public List<EventBelongToViewModel> GetDisplayEntities()
        {
            var belongToVms = new List<EventBelongToViewModel>();
            if (ProfileManager.Instance.Profile is null)
                return belongToVms;

            if (DelegateAccessManager.Instance.CurrentDelegate is not null)
            {
                var delegateResult = DelegateAccessManager.Instance.CurrentDelegate;
                // The delegate's institution profile ID serves both as the entity ID and as its
                // only institution profile ID.
                belongToVms.Add(new EventBelongToViewModel(new ProfileLandscapeEntityViewModel(
                    delegateResult.InstitutionProfileId, new List<long>() { delegateResult.InstitutionProfileId },
                    new ImageViewModel().InitUser(null, delegateResult.Role, delegateResult.FullName,
                        UserUtils.UserAbbreviation(delegateResult.FullName), delegateResult.ProfilePicture,
                        delegateResult.InstitutionProfileId))));
            }
            else if (GroupId != null)
            {
                belongToVms.Add(new EventBelongToViewModel(this.Group));
            }
            else if (ProfileManager.Instance.IsEmployee() || ProfileManager.Instance.IsChild())
            {
                // An employee or child gets one column covering all of their institution profile
                // IDs, and the image is set up with the Employee role in both cases.
                var instProfileIds = ProfileManager.Instance.GenerateInstProfileIds(true, true);
                belongToVms.Add(new EventBelongToViewModel(new ProfileLandscapeEntityViewModel(
                    ProfileManager.Instance.ProfileId.Value, instProfileIds,
                    new ImageViewModel().InitUser(ProfileManager.Instance.ProfileId.Value, PortalRole.Employee,
                        ProfileManager.Instance.Profile.InstitutionProfile.FullName,
                        ProfileManager.Instance.Profile.InstitutionProfile.ShortName, null,
                        ProfileManager.Instance.Profile.InstitutionProfile.InstitutionProfileId))));
            }
            else
            {
                // Children are grouped by ProfileId so that a child with several institution
                // profiles appears once. For example, entries (7, 70) and (7, 71) give one column
                // for profile 7 with [70, 71]. A null SelectedChildren adds no columns.
                var childGroups = ProfileManager.Instance.SelectedChildren?.GroupBy(x => x.ProfileId).ToList();
                if (childGroups != null)
                {
                    belongToVms.AddRange(childGroups
                        .Select(child => new EventBelongToViewModel(new ProfileLandscapeEntityViewModel(child.Key,
                            child.Select(x => x.InstProfileId).ToList(),
                            new ImageViewModel(child.First())))));
                }
            }

            // Filter columns are skipped in a group dashboard and for a delegate.
            if (!GroupManager.Instance.IsInGroupDashboard && DelegateAccessManager.Instance.CurrentDelegate == null)
            {
                belongToVms = AddDetailedViewModels(belongToVms);
            }

            return belongToVms;
        }

        /// <summary>
        /// Appends schools, then profile recipients, group recipients and resources, and returns
        /// the same list it was given.
        /// </summary>
        private List<EventBelongToViewModel> AddDetailedViewModels(List<EventBelongToViewModel> belongToVms)
        {
            foreach (var institution in this.ViewingSchools)
            {
                belongToVms.Add(new EventBelongToViewModel(institution));
            }

            foreach (var profileViewModel in this.FilterProfileRecipients)
            {
                // A profile recipient without a ProfileId gets no column.
                if (profileViewModel.ProfileId.HasValue)
                    belongToVms.Add(new EventBelongToViewModel(profileViewModel));
            }

            foreach (var groupViewModel in this.FilterGroupsRecipients)
            {
                // A group recipient with ID 0 gets no column.
                if (groupViewModel.GroupId != 0)
                    belongToVms.Add(new EventBelongToViewModel(groupViewModel));
            }

            foreach (var resourceViewModel in this.ResourceViewModels)
            {
                belongToVms.Add(new EventBelongToViewModel(resourceViewModel));
            }

            return belongToVms;
        }

        /// <summary>
        /// The resource and school selections are cleared before the setting is saved, so the saved
        /// state is the emptied one; event types are cleared only after the save.
        /// </summary>
        public async Task ResetFilters()
        {
            this.ChosenSharedResourcesVM.SelectedSharedResourcesList.Clear();
            this.ChosenSharedResourcesVM.CalendarSchoolFilteringViewModel.Clear();
            await this.ChosenSharedResourcesVM.SaveCalendarSetting(true);
            this.ChosenEventTypeList.Clear();
        }

        /// <summary>
        /// A null or empty selection falls back to ChosenEventTypesViewModel.HardCodedEventTypes.
        /// Example: [Meeting, Holiday, Unknown] becomes [Holiday, SchoolHomeMeeting,
        /// ParentalMeeting, PerformanceMeeting, PresenceHoliday, VacationRegistration].
        /// </summary>
        public static List<EventType> ConvertChosenEventTypesToApiRequest(List<EventType> chosenTypes)
        {
            var eventTypesForApiRequest = chosenTypes is null || !chosenTypes.Any()
                ? ChosenEventTypesViewModel.HardCodedEventTypes
                : chosenTypes.ToList();

            if (eventTypesForApiRequest.Contains(EventType.Meeting))
            {
                // The generic Meeting is replaced by its three specific kinds; Remove drops only
                // the first occurrence.
                eventTypesForApiRequest.Remove(EventType.Meeting);
                eventTypesForApiRequest.AddRange(new[]
                    { EventType.SchoolHomeMeeting, EventType.ParentalMeeting, EventType.PerformanceMeeting });
            }

            if (eventTypesForApiRequest.Contains(EventType.Unknown))
            {
                eventTypesForApiRequest.Remove(EventType.Unknown);
            }

            if (eventTypesForApiRequest.Contains(EventType.Holiday))
            {
                // Holiday itself stays in the list, and its related kinds are added alongside it.
                eventTypesForApiRequest.AddRange(new[]
                    { EventType.PresenceHoliday, EventType.VacationRegistration });
            }

            return eventTypesForApiRequest;
        }

        /// <summary>
        /// Null when GroupManager has no group being chosen; a value switches several getters here
        /// to group mode.
        /// </summary>
        public long? GroupId => GroupManager.Instance.ChoosingGroup?.Id;

        public bool IsViewGroup => this.GroupId.HasValue;

        /// <summary>
        /// Searches each institution's groups for GroupId and stops at the first match; the result
        /// is null if nothing matches.
        /// </summary>
        public Group Group
        {
            get
            {
                Group group = null;
                foreach (var institution in ProfileManager.Instance.Profile.Institutions)
                {
                    group = institution.Groups.FirstOrDefault(x => x.Id == this.GroupId);
                    if (group != null)
                    {
                        break;
                    }
                }

                return group;
            }
        }

        /// <summary>
        /// Rebuilds the whole entity list on each read just to count it.
        /// </summary>
        public int NumberOfEntitiesColumnInLandscape => this.GetDisplayEntities().Count;

        public void UpdateChosenEventTypeList(List<EventType> chosenEventTypes)
        {
            this.ChosenEventTypeList = chosenEventTypes;
        }

        /// <summary>
        /// A delegate sends only its own ID. Otherwise the logged-in user's filter IDs come first,
        /// followed by the profile recipients' institution profile IDs.
        /// </summary>
        public long[] GetListRecipientAndUserProfileForApi()
        {
            if (DelegateAccessManager.Instance.CurrentDelegate != null)
            {
                return new long[] { DelegateAccessManager.Instance.CurrentDelegate.InstitutionProfileId };
            }

            var profileIds = new List<long>();
            var loggedUserInstIdsFilter = this.FilterLoggedUserInstProfileIds;
            if (loggedUserInstIdsFilter != null && loggedUserInstIdsFilter.Any())
            {
                profileIds.AddRange(loggedUserInstIdsFilter);
            }

            if (this.FilterProfileRecipients != null && this.FilterProfileRecipients.Any())
            {
                // Value throws for a profile recipient without an InstitutionProfileId.
                profileIds.AddRange(this.FilterProfileRecipients.Select(x => x.InstitutionProfileId.Value).ToList());
            }

            return profileIds.ToArray();
        }

        /// <summary>
        /// The result is an empty array when no resources are selected.
        /// </summary>
        public long[] GetListResource()
        {
            var resourceIds = new List<long>();
            if (this.ResourceViewModels != null && this.ResourceViewModels.Any())
            {
                resourceIds = this.ResourceViewModels.Select(x => x.Id).ToList();
            }

            return resourceIds.ToArray();
        }
    }
}
