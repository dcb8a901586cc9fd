/*
 * Builds the list of tabs that the come-and-go overview shows, based on the come-go configuration.
 * The constructor fills a fixed catalogue of five tab items. LoadConfiguration must be awaited
 * before DisplayItems is read, because it sets ComeGoConfiguration and then copies the matching
 * catalogue entries into DisplayItems. LoadVacationRequestData fetches notification data into
 * VacationRequsts on its own. The static texts are read from the translation resources each time
 * they are accessed.
 */
using TellaRa.DataManager;
using TellaRa.Enums.ComeGo;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels.Notification;
using I18NPortable;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TellaRa.ViewModels.ComeGo
{
    public class ComeGoOverviewViewModel
    {
        public ComeGoConfigurationViewModel ComeGoConfiguration { get; private set; }
        public NotificationComeGoListViewModel VacationRequsts;
        /// <summary>
        /// Catalogue of every tab the page can offer. LoadConfiguration picks from it by Type, so
        /// each enum value it asks for must be present here or First throws.
        /// </summary>
        public List<ComeGoOverviewDisplayItem> OriginalDisplayItems;
        public List<ComeGoOverviewDisplayItem> DisplayItems;

        public ComeGoOverviewViewModel()
        {
            DisplayItems = new List<ComeGoOverviewDisplayItem>();
            OriginalDisplayItems = new List<ComeGoOverviewDisplayItem>
            {
                new ComeGoOverviewDisplayItem(ComeGoTabEnum.DailyOverview, ParentsComeGoViewModel.TEXT_DAILY_OVER_VIEW_TAB_NAME),
                new ComeGoOverviewDisplayItem(ComeGoTabEnum.TimeTab, ParentsComeGoViewModel.TEXT_TIMES_TAB_NAME),
                new ComeGoOverviewDisplayItem(ComeGoTabEnum.PickupResponsible, ParentsComeGoViewModel.TEXT_PICK_UP_TAB_NAME),
                new ComeGoOverviewDisplayItem(ComeGoTabEnum.AbsenceTab, ParentsComeGoViewModel.TEXT_ABSENCE_TAB_NAME),
                new ComeGoOverviewDisplayItem(ComeGoTabEnum.OpeningHoursAndClosedDays, ParentsComeGoViewModel.TEXT_OPENING_HOURS_AND_CLOSED_DAYS_TAB_NAME),
            };    
        }

        /// <summary>
        /// The initialiser runs once per instance, so it captures the group dashboard state at
        /// construction and does not see later changes.
        /// </summary>
        public bool AllowNotificationToBeShown = !GroupManager.Instance.IsInGroupDashboard;
        /// <summary>
        /// Translated on each read and joined with a single space to the generic accessibility word
        /// for a button.
        /// </summary>
        public static string AccessSeeAllButton => "SEE_ALL_BUTTON_TEXT".Translate() + " " + Locales.AccessibilityGenericTexts.BUTTON;
        public async Task LoadConfiguration()
        {
            ComeGoConfiguration = await ComeGoConfigurationDataManager.Instance.FetchData(false);
            // Clearing first lets this method run again without duplicating tabs.
            DisplayItems.Clear();

            // Tabs are added in this order, which differs from the catalogue: daily overview,
            // absence, times, pickup, opening hours. Every tab except pickup needs at least one
            // configuration entry. With empty data the list stays empty, because the pickup check
            // also needs an entry. For example, two entries with neither having PickUp set give
            // four tabs.
            if (ComeGoConfiguration.ConfigurationData.Any())
                DisplayItems.Add(OriginalDisplayItems.First(x => x.Type == ComeGoTabEnum.DailyOverview));

            if (ComeGoConfiguration.ConfigurationData.Any())
                DisplayItems.Add(OriginalDisplayItems.First(x => x.Type == ComeGoTabEnum.AbsenceTab));

            if (ComeGoConfiguration.ConfigurationData.Any())
                DisplayItems.Add(OriginalDisplayItems.First(x => x.Type == ComeGoTabEnum.TimeTab));

            if (ShouldShowPickupTab())
                DisplayItems.Add(OriginalDisplayItems.First(x => x.Type == ComeGoTabEnum.PickupResponsible));

            if (ComeGoConfiguration.ConfigurationData.Any())
                DisplayItems.Add(OriginalDisplayItems.First(x => x.Type == ComeGoTabEnum.OpeningHoursAndClosedDays));
        }

        /// <summary>
        /// True when at least one configuration entry has PickUp set in its presence configuration,
        /// and false on empty data.
        /// </summary>
        private bool ShouldShowPickupTab()
        {
            return ComeGoConfiguration.ConfigurationData.Any(x => x.PresenceConfiguration.PickUp);
        }

        public async Task LoadVacationRequestData()
        {
            // A fresh default filter is built on each call, and the result replaces any earlier
            // value.
            VacationRequsts = await NotificationDataManager.Instance.GetNotificationComeGoListViewModel(new NotificationTableViewFilter());
        }
        /// <summary>
        /// Only the first institution among the selected children is used. The result is null when
        /// none is returned.
        /// </summary>
        public string GetInstitutionCodeForOpeningHoursAndClosedDays => ProfileManager.Instance.GetInstitutionsFromSelectedChildren().FirstOrDefault()?.InstitutionCode;
        public static string COME_GO_NOT_SUPPORTED_TEXT => "COME_TO_NOT_SUPPORTED_TEXT".Translate();
        /// <summary>
        /// Pairs a tab kind with its display text. Type is fixed after construction, while Text can
        /// still be changed.
        /// </summary>
        public class ComeGoOverviewDisplayItem
        {
            public ComeGoOverviewDisplayItem(ComeGoTabEnum type, string text)
            {
                Type = type;
                Text = text;
            }

            public string Text { get; set; }

            public ComeGoTabEnum Type { get; private set; }
        }
    }
}
