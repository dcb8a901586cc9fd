/*
 * Feeds the overview page: the widget list is taken once at construction, while the create-button
 * flag is read from the singletons on each access.
 */
using TellaRa.Models.ProfileModels;
using TellaRa.Services.Singleton;
using I18NPortable;

namespace TellaRa.ViewModels.Overview
{
    public class OverviewPageViewModel
    {
        public System.Collections.Generic.List<WidgetConfigurationDto> OverviewWidgets { get; }

        public OverviewPageViewModel()
        {
            // While a group is being chosen, the overview gets an empty widget list; otherwise it
            // uses the profile's filtered widgets, so construction needs a loaded profile.
            OverviewWidgets = GroupManager.Instance.ChoosingGroup == null ? ProfileManager.Instance.Profile.PageConfiguration.FilteredOverviewWidgetConfigurations
                : new System.Collections.Generic.List<WidgetConfigurationDto>();
        }

        /// <summary>
        /// The create button is hidden when the institution profile has a communication block or a
        /// group is being chosen.
        /// </summary>
        public bool ShouldShowCreateButton =>
            !ProfileManager.Instance.Profile.InstitutionProfile.CommunicationBlock
            && GroupManager.Instance.ChoosingGroup == null;

        public bool ShowTabBar => false;

        public static string OverviewTabTitleText => "POSTS_PAGETITLE".Translate();
        public static string AccessAddButton => "ACCESS_ADD_BUTTON".Translate();
    }
}
