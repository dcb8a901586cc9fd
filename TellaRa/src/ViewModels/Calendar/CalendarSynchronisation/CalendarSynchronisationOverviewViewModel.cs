/*
 * Builds the calendar synchronisation settings list: one item per institution and, for
 * non-employees, one per child, limited to institutions whose municipality has the calendar feed
 * enabled. FetchData must load the enabled municipalities before the configurations, because
 * CreateConfigurationItem filters against that list; while it is empty, no items are built. Each
 * configuration reload clears ConfigurationItems and refills it with sorted institution items
 * followed by sorted child items. MostRecentSelectedItem is not set here; GetNewConfigurationItem
 * reads it to find the rebuilt item for the same profile.
 */
using TellaRa.Models.Institutions;
using TellaRa.Models.ProfileModels;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using I18NPortable;
using System.Threading.Tasks;

namespace TellaRa.ViewModels.Calendar.CalendarSynchronisation
{
    public class CalendarSynchronisationOverviewViewModel
    {
        public static string CalendarSynchronisationTitle => "CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_TITLE".Translate();
        public static string CalendarSynchronisationEnabled => "CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_ENABLED".Translate();
        public static string CalendarSynchronisationDisabled => "CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_DISABLED".Translate();

        private ServiceManagers.CalendarServiceManager _calendarServiceManager;
        public List<Institution> institutionProfiles;
        public List<ChildProfile> childProfiles;
        public List<CalendarSynchronisationConfigurationItemViewModel> ConfigurationItems { get; set; } = new List<CalendarSynchronisationConfigurationItemViewModel>();
        public CalendarSynchronisationConfigurationItemViewModel MostRecentSelectedItem;
        /// <summary>
        /// Enabled municipality feeds are appended on each fetch and never cleared, which does not
        /// change the result of the membership test.
        /// </summary>
        private List<Models.Calendar.CalendarSynchronisation.CalendarSynchronisationMunicipalityFeedModel> _enabledMunicipalities { get; set; } = new();

        public CalendarSynchronisationOverviewViewModel()
        {
            _calendarServiceManager = new CalendarServiceManager();
            childProfiles = new List<ChildProfile>();
            institutionProfiles = new List<Institution>();

            // Children are loaded only for guardians, while institutions are loaded for every
            // profile type.
            if (ProfileManager.Instance.IsGuardian())
            {
                childProfiles = ProfileManager.Instance.GetChildren();
            }
            institutionProfiles = ProfileManager.Instance.GetInstitutions();
        }

        public async Task FetchData()
        {
            await GetCalendarFeedEnabledForMunicipality();

            await GetCalendarSynchronisationConfigurations();
        }

        public async Task GetCalendarSynchronisationConfigurations()
        {
            var result = await _calendarServiceManager.GetCalendarSynchronisationConfigurations();
            ConfigurationItems.Clear();
            CreateConfigurationItem(result);
        }

        public CalendarSynchronisationConfigurationItemViewModel GetNewConfigurationItem()
        {
            // Requires MostRecentSelectedItem to be non-null, and First throws if no rebuilt item
            // has the same institution profile id.
            return ConfigurationItems.First(x => x.InstitutionProfileId == MostRecentSelectedItem.InstitutionProfileId);
        }

        private void CreateConfigurationItem(List<Models.Calendar.CalendarSynchronisation.CalendarSynchronisationConfigurationItem> configurations)
        {
            var institutions = new List<InstitutionCalendarSynchronisationConfigurationViewModel>();
            var children = new List<ChildCalendarSynchronisationConfigurationViewModel>();
            foreach (var institution in this.institutionProfiles)
            {
                // An institution whose municipality feed is not enabled gets no item, and for
                // guardians none of its children get items either.
                if (!IsMunicipalityFeedEnabled(institution))
                    continue;

                if (ProfileManager.Instance.IsEmployee())
                {
                    // Employees get one item per institution, matched on owner alone.
                    // SingleOrDefault gives null when nothing matches and throws on more than one
                    // match.
                    var institutionConfig = configurations.SingleOrDefault(x => x.OwnerId == institution.InstitutionProfileId);
                    institutions.Add(new InstitutionCalendarSynchronisationConfigurationViewModel(institution, institutionConfig));
                    continue;
                }

                // For other profiles the institution's own configuration is the one it both owns
                // and regards, which separates it from the per-child configurations matched on
                // RegardingId below.
                var config = configurations.SingleOrDefault(x => x.OwnerId == institution.InstitutionProfileId && x.OwnerId == x.RegardingId);
                institutions.Add(new InstitutionCalendarSynchronisationConfigurationViewModel(institution, config));
                foreach (var child in institution.Children)
                {
                    var childConfig = configurations.SingleOrDefault(x => x.RegardingId == child.InstProfileId);
                    children.Add(new ChildCalendarSynchronisationConfigurationViewModel(child, childConfig));
                }
            }

            // Sorting each list before appending keeps all institutions ahead of all children,
            // each group in alphabetical order by display name.
            institutions = institutions.OrderBy(institution => institution.DisplayName).ToList();
            children = children.OrderBy(child => child.DisplayName).ToList();

            ConfigurationItems.AddRange(institutions);
            ConfigurationItems.AddRange(children);
        }

        private bool IsMunicipalityFeedEnabled(Institution institution)
        {
            return _enabledMunicipalities.Select(code => code.MunicipalityCode).Contains(institution.MunicipalityCode);
        }

        private async Task GetCalendarFeedEnabledForMunicipality()
        {
            // Codes come only from the selected institutions, while CreateConfigurationItem walks
            // all institutions. An unselected institution is therefore listed only if its
            // municipality matches one of a selected institution.
            var municaplityCodes = ProfileManager.Instance.SelectedInstitutions.Select(arg => arg.MunicipalityCode).ToArray();
            var response = await _calendarServiceManager.GetIsCalendarFeedEnabledForMunicipality(municaplityCodes);
            _enabledMunicipalities.AddRange(response.Where(arg => arg.CalendarFeedEnabled)
                .Select(arg => arg));
        }
    }
}
