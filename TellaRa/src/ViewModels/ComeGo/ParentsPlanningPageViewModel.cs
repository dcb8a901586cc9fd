/*
 * Decides which ComeGo planning tabs a guardian sees by building a list of display items from the
 * fetched configuration. Each ShouldShow property only checks whether an item of that tab type is
 * in the list. FetchData must run first; until then, or when the configuration is empty, every
 * flag is false.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.DataManager;
using TellaRa.Enums.ComeGo;
using TellaRa.Services.Singleton;
using I18NPortable;

namespace TellaRa.ViewModels.ComeGo
{
    public class ParentsPlanningPageViewModel
    {
        /// <summary>
        /// Each title is looked up through Translate on every read, so it follows the current
        /// language.
        /// </summary>
        public static string TEXT_VACATION_REQUEST_TAB_NAME => "COME_GO_VACATION_REQUEST".Translate();
        public static string TEXT_TIMES_TAB_NAME => "COME_GO_PICK_UP_AND_ARRIVAL_TIMES".Translate();
        public static string TEXT_PICK_UP_TAB_NAME => "PRESENCE_PICK_UP_TAB".Translate();
        public static string TEXT_OPENING_HOURS_AND_CLOSED_DAYS_TAB_NAME => "COME_GO_OPENING_HOURS_AND_CLOSED_DAYS_TITLE".Translate();


        public ParentsPlanningPageViewModel(ComeGoConfigurationDataManager dataManager)
        {
            DataManager = dataManager;
        }

        /// <summary>
        /// Shared state filled by FetchData and read by every ShouldShow property through
        /// CanViewComeGoPage.
        /// </summary>
        List<ComeGoGuardianOverviewViewModel.ComeGoOverviewDisplayItem> DisplayItems { get; set; } = new List<ComeGoGuardianOverviewViewModel.ComeGoOverviewDisplayItem>();


        ComeGoConfigurationDataManager DataManager { get; set; }

        public bool ShouldShowVacationRegistration => CanViewComeGoPage(ComeGoTabEnum.AbsenceTab);

        public bool ShouldShowPickUpAndArrivalTime => CanViewComeGoPage(ComeGoTabEnum.TimeTab);

        public bool ShouldShowPickUpResponsible => CanViewComeGoPage(ComeGoTabEnum.PickupResponsible);

        public bool ShouldShowOpeningHoursAndClosedDays => CanViewComeGoPage(ComeGoTabEnum.OpeningHoursAndClosedDays);
        
        public bool ShouldShowOpeningHoursAndClosedDaysInstitutionPage => CanViewComeGoPage(ComeGoTabEnum.OpeningHoursAndClosedDaysInstitutionListPage);
        
        /// <summary>
        /// Only checks whether an item of that type is present; a duplicate item would change
        /// nothing.
        /// </summary>
        bool CanViewComeGoPage(ComeGoTabEnum comeGoPage) => DisplayItems.Any(x => x.Type == comeGoPage);

        public async Task FetchData(bool forceRefresh = false)
        {
            var comeGoConfiguration = await DataManager.FetchData(forceRefresh);

            // Cleared before the empty check, so a refresh that returns no configuration also
            // hides tabs shown earlier.
            DisplayItems.Clear();
            if (comeGoConfiguration.ConfigurationData.Length == 0)
            {
                return;
            }

            // Absence and time tabs are added whenever at least one configuration entry exists;
            // only the pickup and opening-hours tabs depend on further conditions.
            DisplayItems.AddRange(new ComeGoGuardianOverviewViewModel.ComeGoOverviewDisplayItem[]
            {
                new (ComeGoTabEnum.AbsenceTab, TEXT_VACATION_REQUEST_TAB_NAME),
                new (ComeGoTabEnum.TimeTab, TEXT_TIMES_TAB_NAME)
            });

            // The order of these calls sets the order of the tabs in DisplayItems: pickup, when
            // present, sits before opening hours.
            AddPickupResponsibleIfNeeded(comeGoConfiguration);

            AddOpeningHoursAndClosedDays();
        }


        void AddOpeningHoursAndClosedDays()
        {
            // Exactly one of the two opening-hours items is added, so after a non-empty fetch one
            // of ShouldShowOpeningHoursAndClosedDays or
            // ShouldShowOpeningHoursAndClosedDaysInstitutionPage is true and the other is false.
            if (ProfileManager.Instance.IsSelectingMultipleInstitutions)
            {
                DisplayItems.Add(new ComeGoGuardianOverviewViewModel.ComeGoOverviewDisplayItem(ComeGoTabEnum.OpeningHoursAndClosedDaysInstitutionListPage, TEXT_OPENING_HOURS_AND_CLOSED_DAYS_TAB_NAME));
            }
            else
            {
                DisplayItems.Add(new ComeGoGuardianOverviewViewModel.ComeGoOverviewDisplayItem(ComeGoTabEnum.OpeningHoursAndClosedDays, TEXT_OPENING_HOURS_AND_CLOSED_DAYS_TAB_NAME));
            }
        }

        void AddPickupResponsibleIfNeeded(ComeGoConfigurationViewModel configurationViewModel)
        {
            // One entry with PickUp set is enough. With two entries where only the second allows
            // pickup, Any returns true and the tab is added.
            if (configurationViewModel.ConfigurationData.Any(x => x.PresenceConfiguration.PickUp))
            {
                DisplayItems.Add(new ComeGoGuardianOverviewViewModel.ComeGoOverviewDisplayItem(ComeGoTabEnum.PickupResponsible, TEXT_PICK_UP_TAB_NAME));
            }
        }
    }
}
