/*
 * Turns widget DTOs into tab bar items and decorates their tabs with notification badges.
 * ConvertWidgetsToTabBarItems encodes each widget id in the tab id as "Widget_" plus the id, and
 * AddBadgeToWidgetTabItem reads that id back to look up the badge count, so both must use the same
 * prefix. Badge work is posted to the main thread, once per widget item.
 */
using Android.Content;
using AndroidX.Fragment.App;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.CustomViews.AulaPortalWebViewFragment;
using TellaRa.Droid.CustomViews.CustomViewPager;
using TellaRa.Droid.CustomViews.NotificationTabBadge;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Utils.Widget;
using TellaRa.Droid.ViewModels.Common;
using TellaRa.Models.ProfileModels;
using TellaRa.Utils;
using TellaRa.ViewModels.Calendar;
using TellaRa.ViewModels.Notification;
using Google.Android.Material.Tabs;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.Droid.Utils.Widget
{
    public static class WidgetUtils
    {
        public static List<TabBarItem> ConvertWidgetsToTabBarItems(
    this IEnumerable<WidgetDto> widgets
)
        {
            var items = new List<TabBarItem>();

            foreach (var w in widgets)
            {
                // Each iteration captures its own w, so each lazy fragment is built for its own
                // widget, and only when Lazy.Value is first read.
                var item = new TabBarItem
                {
                    TabId = $"Widget_{w.Id}",
                    Text = w.Name,
                    Fragment = new Lazy<Fragment>(() =>
                    {
                        var frag = new WidgetWebViewFragment();
                        frag.SetWidget(w);
                        return frag;
                    })
                };
                items.Add(item);
            }

            return items;
        }

        public static void AddBadgeToWidgetTabItem(
            this List<TabBarItem> items,
            Context context,
            AulaTabLayout tabLayout,
            NotificationBadgeListViewModel badgeViewModel)
        {
            // Indexes are taken before filtering, so they are positions in the full item list and
            // are used as tab positions; e.g. Widget_12 at index 3 updates tab 3.
            items
                .Select((widgetTabItem, i) => (widgetTabItem, i))
                .Where(item => item.widgetTabItem?.TabId != null
                    && item.widgetTabItem.TabId.Contains("Widget_"))
                .ForEach(data =>
                {
                    ThreadingUtils.ExecuteOnMainThread(() =>
                    {
                        var tab = tabLayout.GetTabAt(data.i);
                        // An existing badge layout is reused; otherwise a new one replaces the
                        // custom view.
                        var view = tab.CustomView is NotificationTabBadgeLayout customTabView
                                    ? customTabView
                                    : new NotificationTabBadgeLayout(context);
    
                        view.TabTitleTextView.Text = tab.Text;
                        tab.SetCustomView(view);
    
                        // Parses the text after the prefix, e.g. "Widget_12" gives 12; widgets
                        // missing from WidgetBadges count as 0.
                        var widgetId = int.Parse(data.widgetTabItem.TabId.Substring("Widget_".Length));
                        var badgeCount = badgeViewModel.WidgetBadges.ContainsKey(widgetId)
                                    ? badgeViewModel.WidgetBadges[widgetId]
                                    : 0;
    
                        tab.SetContentDescription(tab.Text + " - " + Locales.AccessibilityGenericTexts.GenerateNotificationText(badgeCount.ToString()));
                        view.SetBadge(badgeCount);
                    });
                });
        }
    }

}
