/*
 * Displays one menu row: a label, an optional badge, a selection highlight and an icon. UpdateData
 * fills the text, badge and highlight on the calling thread and records the row index in Position,
 * which the adapter's click handler reads. It then loads the icon on a background task. That task
 * holds the adapter's shared semaphore for the whole fetch, so icon loads across rows run one
 * after another, and the drawable is applied on the main thread.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.Content.Resources;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.DTOs;
using TellaRa.Droid.Utils;
using TellaRa.Utils.Styles;
using TellaRa.ViewModels.AulaMainPage;
using System.Threading;
using System.Threading.Tasks;

namespace TellaRa.Droid.Activities.Menu
{
    public class MoreMenuViewHolder : RecyclerView.ViewHolder
    {
        public TextView MoreMenuItemTextView;
        public TextView BadgeTextView;
        public ImageView MoreMenuItemImageView;
        public View HightlightView;
        private Context _context;
        private BottomNavigationItemDTO _data;
        public int Position;

        public MoreMenuViewHolder(View view) : base(view)
        {
            _context = view.Context;
            MoreMenuItemTextView = view.FindViewById<TextView>(Resource.Id.moreMenuItemTextView);
            BadgeTextView = view.FindViewById<TextView>(Resource.Id.badgeTextView);
            MoreMenuItemImageView = view.FindViewById<ImageView>(Resource.Id.moreMenuItemImageView);
            HightlightView = view.FindViewById<View>(Resource.Id.moreMenuHightlightView);

            // Early-student styling sets bold Lato once, when the holder is created. UpdateData
            // then sets its own typeface on every bind.
            if (AulaProfileTypeHelpers.ShouldApplyStylingForEarlyStudent)
            {
                MoreMenuItemTextView?.SetTypeface(ResourcesCompat.GetFont(view.Context, Resource.Font.lato_bold), TypefaceStyle.Bold);
            }
        }

        public void UpdateData(BottomNavigationItemDTO data, bool isMarkedAsSelected,
            int position, SemaphoreSlim loadingImageSemaphoreSlim)
        {
            _data = data;
            MoreMenuItemTextView.Text = _data.Name;
            // The lower-cased item name serves as the label's accessibility description.
            MoreMenuItemTextView.ContentDescription = _data.Name.ToLower();
            Utils.Utils.SetVisibility(BadgeTextView, !string.IsNullOrEmpty(_data.BadgeText));
            BadgeTextView.Text = _data.BadgeText;
            // A badge count of exactly 1 uses the singular notification label, and any other count
            // uses the plural. For example, badge 3 with badge text "3" reads as "3" followed by
            // the plural label.
            BadgeTextView.ContentDescription = _data.BadgeText + " " + (_data.Badge == 1 ?
                AulaMainPageViewModel.AccessNotificationCountLabel : AulaMainPageViewModel.AccessNotificationsCountLabel);
            Position = position;
            Utils.Utils.SetVisibility(HightlightView, isMarkedAsSelected);
            // Selected rows use the heavier black weight and all other rows use bold, so the
            // highlight is also shown in the label.
            var font = Typeface.CreateFromAsset(_context.Assets, isMarkedAsSelected ? "font/lato_black.ttf" : "font/lato_bold.ttf");
            MoreMenuItemTextView.SetTypeface(font,
                TypefaceStyle.Normal);
            Task.Run(async () =>
            {
                // Release sits in finally, so an image fetch that throws still frees the semaphore
                // and the next row's load can proceed.
                try
                {
                    await loadingImageSemaphoreSlim.WaitAsync();
                    var drawableImage = await _data?.GetImage(_context, isMarkedAsSelected);
                    if (drawableImage != null)
                    {
                        ThreadingUtils.ExecuteOnMainThread(() =>
                        {
                            MoreMenuItemImageView.SetImageDrawable(drawableImage);
                            if (_data.WidgetConfigurationDto != null)
                            {
                                // Items with a widget configuration get 3 dp of padding on every
                                // side, converted to pixels for the device's screen density.
                                int paddingPixels = (int)Utils.Utils.GetPxFromDp(_context, 3);
                                MoreMenuItemImageView.SetPaddingRelative(paddingPixels, paddingPixels, paddingPixels, paddingPixels);
                            }
                        });
                    }
                }
                finally
                {
                    loadingImageSemaphoreSlim.Release();
                }
            });

        }

    }
}
