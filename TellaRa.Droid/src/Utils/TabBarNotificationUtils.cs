/*
 * Builds and updates custom top tab views that carry a badge. SetCustomViewWithBadgeForTopTabItem
 * inflates a LinearLayout whose first child is the title TextView and whose second child is the
 * badge container, hides the badge and installs the view on the tab. SetBadge relies on that same
 * layout: it finds the AulaBadge inside the second child and shows or hides the container. It must
 * therefore run after the custom view is set; before that it does nothing.
 */
using Android.Content;
using Google.Android.Material.Tabs;
using TellaRa.Droid.CustomViews.AulaBadge;
using TellaRa.ViewModels.RemotePushNotifications;

namespace TellaRa.Droid.Utils
{
    public static class TabBarNotificationUtils
    {

        public static void SetBadge(this TabLayout.Tab tab, string badge = null)
        {
            if (tab == null)
            {
                return;
            }

            // Tabs without a LinearLayout custom view are left unchanged.
            if (tab.CustomView is Android.Widget.LinearLayout customTabView)
            {
                // Retrieve the AulaBadge from the custom view
                var tabBadgeLayout = customTabView.GetChildAt(1) as Android.Views.ViewGroup;
                var badgeView = tabBadgeLayout.FindViewById<AulaBadge>(Resource.Id.aulaBadgeView);

                // If badge is null or empty, hide the badge
                if (string.IsNullOrEmpty(badge))
                {
                    badgeView.BadgeText = string.Empty;
                    tabBadgeLayout.Visibility = Android.Views.ViewStates.Gone;
                    return;
                }

                tabBadgeLayout.Visibility = Android.Views.ViewStates.Visible;
                // Set the badge text
                badgeView.BadgeText = badge;

                // The spoken label joins the lower-cased tab text, the badge and the lower-cased
                // notification settings title, e.g. tab "Inbox" with badge "3" starts with "inbox
                // 3".
                tab.SetContentDescription($"{tab.Text.ToLower()} {badge} {NotificationSettingsViewModel.Title.ToLower()}");
            }
        }

        public static void SetCustomViewWithBadgeForTopTabItem(Context context, TabLayout.Tab tab)
        {
            // A null context leaves the tab with its default view.
            if (context != null)
            {
                var resource = Android.Views.LayoutInflater.From(context)
            .Inflate(
                        Resource.Layout.TopTabItemCustomViewWithBadeId, null
                    );

                var customView = (Android.Widget.LinearLayout)resource;

                var customText = customView.GetChildAt(0) as Android.Widget.TextView;
                var badgeLayout = customView.GetChildAt(1) as Android.Views.ViewGroup;
                badgeLayout.Visibility = Android.Views.ViewStates.Gone;

                customText.Text = tab.Text;
                customText.SetTextColor(
                    ColorUtils.GetColorListForStateSelected(
                        customText.Context,
                        Resource.Color.tabbar_selected_text_top_tab,
                        Resource.Color.tabbar_text)
                );
                tab.SetCustomView(customView);
            }
        }
    }
}
