using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Utils.Styles.StyleSet;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.ViewModels.AulaMainPage;

namespace TellaRa.Droid.DTOs
{
    /// <summary>
    /// An entry of the main page's bottom bar and of its "more" menu: a module, the groups entry,
    /// a widget, or the "more" entry that holds the entries that do not fit on the bar.
    /// </summary>
    public class BottomNavigationItemDTO : AbstractMainPageBottomBarData
    {
        private static readonly HttpClient _iconClient = new HttpClient();

        public BottomNavigationItemDTO()
        {
        }

        public BottomNavigationItemDTO(AbstractMainPageBottomBarData item)
        {
            Position = item.Position;
            Id = item.Id;
            Name = item.Name;
            Badge = item.Badge;
            IsSelected = item.IsSelected;
            Url = item.Url;
            WidgetConfigurationDto = item.WidgetConfigurationDto;
            MoreBottomItems = (item as BottomNavigationItemDTO)?.MoreBottomItems;
        }

        /// <summary>
        /// The entries of the "more" menu, for the "more" entry only.
        /// </summary>
        public List<BottomNavigationItemDTO> MoreBottomItems { get; set; }

        /// <summary>
        /// A widget's icon is loaded from its address (the employee's icon for an employee); a
        /// module's comes from the profile's style set, tinted when the entry is the selected one. Null when there
        /// is none or it cannot be loaded.
        /// </summary>
        public async Task<Drawable> GetImage(Context context, bool isSelected)
        {
            var widget = WidgetConfigurationDto?.Widget;
            if (widget != null)
            {
                var iconUrl = ProfileManager.Instance.IsEmployee() && !string.IsNullOrEmpty(widget.IconEmployee) ? widget.IconEmployee : widget.Icon;
                return await LoadIcon(context, iconUrl);
            }

            var iconResource = AulaStyleSetManager.ResponsibleSet.GetImageForTabBar(Id, isSelected);
            if (iconResource == 0)
                return null;

            var drawable = context.GetDrawable(iconResource);
            return isSelected ? drawable?.WithTintColor(Resource.Color.primaryColor, context) : drawable;
        }

        private static async Task<Drawable> LoadIcon(Context context, string iconUrl)
        {
            if (string.IsNullOrEmpty(iconUrl))
                return null;

            try
            {
                var bytes = await _iconClient.GetByteArrayAsync(iconUrl);
                var bitmap = BitmapFactory.DecodeStream(new MemoryStream(bytes));
                return bitmap == null ? null : new BitmapDrawable(context.Resources, bitmap);
            }
            catch (Exception e)
            {
                LogUtils.LogExceptionForReport(e, $"{nameof(BottomNavigationItemDTO)}: loading the widget icon failed");
                return null;
            }
        }
    }
}
