/*
 * Bottom-bar item data that implements IBottomSheetData. Subclasses inherit the position, id,
 * name, URL and widget configuration, and ItemTitle simply mirrors Name.
 */
using TellaRa.Droid.Activities.Menu;
using TellaRa.Models.ProfileModels;
using TellaRa.ViewModels.Notification;

namespace TellaRa.ViewModels.AulaMainPage
{
    public abstract class AbstractMainPageBottomBarData : IBottomSheetData
    {
        public int? Position { get; set; }
        
        public string Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Recomputed from Badge on every read, so setting Badge is enough to change the shown
        /// text.
        /// </summary>
        public string BadgeText
        {
            get
            {
                return BaseNotificationListViewModel.FormatBadgeString(Badge);
            }
        }

        public int Badge { get; set; }

        public bool IsSelected { get; set; }

        public string ItemTitle => Name;

        public string Url { get; set; }
        public WidgetConfigurationDto WidgetConfigurationDto { get; set; }
    }
}
