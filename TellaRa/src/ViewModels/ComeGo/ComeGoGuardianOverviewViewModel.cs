/*
 * Prepares the data for the guardian's overview screen: the list of tabs to show and the pending
 * vacation request notifications. LoadConfiguration awaits the configuration fetch, stores it in
 * ComeGoConfiguration and rebuilds DisplayItems from it. LoadVacationRequestData runs
 * independently and replaces VacationRequests. ComeGoConfiguration and VacationRequests stay null
 * until their load methods finish, so views should await those calls before reading them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TellaRa.DataManager;
using TellaRa.Enums.ComeGo;
using TellaRa.Locales;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Notification;
using I18NPortable;

namespace TellaRa.ViewModels.ComeGo
{
	public class ComeGoGuardianOverviewViewModel
	{

		private readonly ComeGoConfigurationDataManager _comeGoConfigurationDataManager;
		private readonly INotificationDataManager _notificationDataManager;

		public static string AccessSeeAllButton => "SEE_ALL_BUTTON_TEXT".Translate() + " " + AccessibilityGenericTexts.BUTTON;
		public static string TEXT_DAILY_OVER_VIEW_TAB_NAME => "PRESENCE_DAILY_OVERVIEW_TAB".Translate();
		public static string TEXT_PLANNING_TITLE => "COME_GO_PLANNING_TITLE".Translate();	
		public static string COME_GO_NOT_SUPPORTED_TEXT => "COME_TO_NOT_SUPPORTED_TEXT".Translate();
		public List<ComeGoOverviewDisplayItem> DisplayItems { get; set; } = new List<ComeGoOverviewDisplayItem>();

		public ComeGoGuardianOverviewViewModel(ComeGoConfigurationDataManager comeGoConfigurationDataManager, INotificationDataManager notificationDataManager)
		{
			_comeGoConfigurationDataManager = comeGoConfigurationDataManager;
			_notificationDataManager = notificationDataManager;
		}
		
		public NotificationComeGoListViewModel VacationRequests { get; set; }

		/// <summary>
		/// Notifications are hidden while the group manager reports that a group dashboard is open.
		/// </summary>
		public bool AllowNotificationToBeShown => !Services.Singleton.GroupManager.Instance.IsInGroupDashboard;

		public async Task LoadConfiguration()
		{
			ComeGoConfiguration = await _comeGoConfigurationDataManager.FetchData(false);
			// Clearing first keeps repeated loads from duplicating the tabs. If the fetched
			// configuration has an empty ConfigurationData array, the list stays empty and no tabs
			// are offered.
			DisplayItems.Clear();
			
			if (ComeGoConfiguration.ConfigurationData.Length > 0)
			{
                // Both tabs are added together, so the guardian sees either both the daily
                // overview and planning tabs or neither.
                var items = new List<ComeGoOverviewDisplayItem>() { new ComeGoOverviewDisplayItem(ComeGoTabEnum.DailyOverview, TEXT_DAILY_OVER_VIEW_TAB_NAME), new ComeGoOverviewDisplayItem(ComeGoTabEnum.PlanningPage, TEXT_PLANNING_TITLE) };
                DisplayItems.AddRange(items);
            }	
		}
		
		public async Task LoadVacationRequestData()
		{
			// A new filter with its default values is passed. The result replaces any list from an
			// earlier call.
			VacationRequests = await _notificationDataManager.GetNotificationComeGoListViewModel(new NotificationTableViewFilter());
		}
		
		
		public ComeGoConfigurationViewModel ComeGoConfiguration { get; private set; }

		
		public class ComeGoOverviewDisplayItem
		{
			public ComeGoOverviewDisplayItem(ComeGoTabEnum type, string text)
			{
				Type = type;
				Text = text;
			}

			public string Text { get; }
			public ComeGoTabEnum Type { get; }
		}
	}
}
