/*
 * Holds a profile's module and widget configuration and derives the ordered lists the app shows.
 * Modules pass through OrderedModuleConfigurations, which keeps supported and shown modules sorted
 * by Order. They then pass through FilteredModuleConfigurations, which moves the module chosen as
 * the front page in the app settings to the top and caches the result. The cache is cleared only
 * when ModuleConfigurations is replaced, so editing the list in place or changing the setting
 * later keeps the old order. Widget lists filter by Shown and by placement or mobile access, then
 * sort by Order.
 */
using System.Collections.Generic;
using System.Linq;
using TellaRa.Enums.App;
using TellaRa.Enums.Widget;
using TellaRa.SQLiteData.Interfaces;
using TellaRa.ViewModels;
using CommonServiceLocator;

namespace TellaRa.Models.ProfileModels
{
    public class PageConfiguration
    {
        private ISQLiteAppSettingManager _frontPageSettingRepo;

        public PageConfiguration()
        {
            // Resolves the settings manager through the service locator, so one must be registered
            // before any PageConfiguration is created.
            _frontPageSettingRepo = ServiceLocator.Current.GetInstance<ISQLiteAppSettingManager>();
        }
        private List<ModuleConfigurationDto> _moduleConfigurations;
        
        public override int GetHashCode()
        {
            return ViewModelUtils.Instance.GenerateHashCode(ModuleConfigurations, WidgetConfigurations);
        }
        public List<ModuleConfigurationDto> ModuleConfigurations
        {
            get
            {
                return _moduleConfigurations;
            }
            set
            {
                // Clearing the cache here makes the next read of FilteredModuleConfigurations
                // rebuild it from the new modules.
                _filteredModuleConfigurations = null;
                _moduleConfigurations = value;
            }
        }
        
        public List<WidgetConfigurationDto> WidgetConfigurations { get; set; }
        public List<EditorPluginDetail> EditorPluginDetails { get; set; }
        
        /// <summary>
        /// The type of the first filtered module, or an empty string when none qualify; Module is
        /// non-null here because entries with a null Module fail the SupportedModules check.
        /// </summary>
        public string FirstModuleConfiguredToShow => FilteredModuleConfigurations?.FirstOrDefault()?.Module.Type ?? string.Empty;
        
        /// <summary>
        /// Recomputed on every read; for example, overview(2), a hidden messages(1) and calendar(3)
        /// give overview, then calendar.
        /// </summary>
        public List<ModuleConfigurationDto> OrderedModuleConfigurations => ModuleConfigurations
            .Where(x => ModuleType.SupportedModules.Contains(x.Module?.Type) && x.Shown)
            .OrderBy(x => x.Order)
            .ToList();

        
        private List<ModuleConfigurationDto> _filteredModuleConfigurations;
        
        public List<ModuleConfigurationDto> FilteredModuleConfigurations
        {
            get
            {
                if (_filteredModuleConfigurations != null)
                {
                    return _filteredModuleConfigurations;
                }

                var startPageConfig = ServiceLocator.Current.GetInstance<ISQLiteAppSettingManager>()
                    .GetAppFrontPageConfiguration();
                var configStr = GetConfigurationString(startPageConfig);
                // A null stored choice, or one that maps to no module type, keeps the plain Order
                // sequence.
                if (configStr == null)
                {
                    _filteredModuleConfigurations = OrderedModuleConfigurations;
                }
                else
                {
                    // False sorts before true, so sorting descending puts the matching module
                    // first and keeps the rest by Order. For example, choice Messages with
                    // overview(1), calendar(2) and messages(3) gives messages, overview, calendar.
                    _filteredModuleConfigurations = OrderedModuleConfigurations
                        .OrderByDescending(x => x.Module.Type == configStr)
                        .ThenBy(x => x.Order)
                        .ToList();
                }

                return _filteredModuleConfigurations;
            }
        }

        /// <summary>
        /// Maps the front-page setting to a module type. Null, ActivityFeed and any unlisted value
        /// give null, meaning no module is promoted, and both calendar settings give the calendar
        /// type.
        /// </summary>
        private string GetConfigurationString(FrontPageSettingConfigurationEnum? config)
        {
            if (config == null)
            {
                return null;
            }
            switch (config.Value)
            {
                case FrontPageSettingConfigurationEnum.ActivityFeed:
                    break;
                case FrontPageSettingConfigurationEnum.CalendarOverview:
                case FrontPageSettingConfigurationEnum.ImportantDates:
                    return ModuleType.TYPE_CALENDAR;
                case FrontPageSettingConfigurationEnum.Messages:
                    return ModuleType.TYPE_MESSAGE;
                case FrontPageSettingConfigurationEnum.ComeGo:
                    return ModuleType.TYPE_COME_GO;
                case FrontPageSettingConfigurationEnum.Document:
                    return ModuleType.TYPE_FILE_DOCUMENT;
                case FrontPageSettingConfigurationEnum.Gallery:
                    return ModuleType.TYPE_GALLERY;
                case FrontPageSettingConfigurationEnum.ContactList:
                    return ModuleType.TYPE_CONTACT_LIST;
                case FrontPageSettingConfigurationEnum.PersonalReferenceData:
                    return ModuleType.TYPE_PERSONAL_REFERENCE_DATA;
                
            }
            
            return null;
        }
        
        public List<WidgetConfigurationDto> FilteredFullPageWidgetConfigurations =>
            GetWidgetByPlacement(WidgetPlacementEnum.OwnPage);

        public List<WidgetConfigurationDto> FilteredOverviewWidgetConfigurations =>
            GetWidgetByPlacement(WidgetPlacementEnum.RightOfOverview);
        
        public List<WidgetConfigurationDto> FilteredCalendarWidgetConfigurations =>
            GetWidgetByPlacement(WidgetPlacementEnum.OnCalendar);

        /// <summary>
        /// Keeps shown widgets whose placement WidgetPlacementEnumUtils.CheckWidgetOn accepts for
        /// the requested placement, sorted by Order; a new list is built on each read.
        /// </summary>
        private List<WidgetConfigurationDto> GetWidgetByPlacement(WidgetPlacementEnum placement)
        {
            return WidgetConfigurations
                .Where(x => x.Shown && WidgetPlacementEnumUtils.CheckWidgetOn(x.Placement, placement))
                .OrderBy(x => x.Order)
                .ToList();
        }

        /// <summary>
        /// Ignores placement and returns every shown widget that can be accessed on mobile, sorted
        /// by Order.
        /// </summary>
        public List<WidgetConfigurationDto> AllWidgets => WidgetConfigurations
            .Where(x => x.Widget.CanAccessOnMobile && x.Shown)
            .OrderBy(x => x.Order)
            .ToList();
    }
}
