/*
 * Supplies the calendar overview with its widget configuration and localized labels, and restores
 * a stored delegate. Widgets come from the profile's page configuration only outside a group and
 * when a configuration exists; otherwise the list is empty.
 */
using TellaRa.Models.ProfileModels;
using TellaRa.Locales;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using System.Collections.Generic;
using CommonServiceLocator;
using TellaRa.SQLiteData.Managers;
using I18NPortable;

namespace TellaRa.ViewModels.Calendar
{
    public class CalendarOverviewViewModel
    {
        /// <summary>
        /// A static field, so it is translated once when the type initializes, unlike
        /// AccessSeeAllButton, which translates on every read.
        /// </summary>
        public static string CalendarTabs = "ACCESS_CALENDAR_TABS".Translate();
        public static string AccessSeeAllButton => "SEE_ALL_BUTTON_TEXT".Translate() + " " + AccessibilityGenericTexts.BUTTON;

        public List<WidgetConfigurationDto> CalendarWidgets { get; }

        public CalendarOverviewViewModel()
        {
            if (GroupManager.Instance.ChoosingGroup == null && ProfileManager.Instance.Profile?.PageConfiguration != null)
            {
                CalendarWidgets = ProfileManager.Instance.Profile.PageConfiguration.FilteredCalendarWidgetConfigurations;
            }
            else
            {
                CalendarWidgets = new List<WidgetConfigurationDto>();
            }
        }

        /// <summary>
        /// This field initializer runs at construction, so it reflects the dashboard state at that
        /// moment.
        /// </summary>
        public bool AllowNotificationToBeShown = !GroupManager.Instance.IsInGroupDashboard;

        public static async Task SetDelegateContextFromLocal()
        {
            // Switches the delegate only outside the group dashboard, when local storage holds a
            // profile id, and when that id differs from the current delegate's.
            if (!GroupManager.Instance.IsInGroupDashboard &&
                ServiceLocator.Current.GetInstance<SQLiteDelegatedContextManager>().GetInstitutionProfileIdOfCurrentDelegate() is
                { } profileId &&
                DelegateAccessManager.Instance.CurrentDelegate?.InstitutionProfileId != profileId)
            {
                await DelegateAccessManager.Instance.SetDelegate(profileId);
            }
        }
    }
}
