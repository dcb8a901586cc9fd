/*
 * Adapts a list of notification view models to rows for an Android list view. Each row shows the
 * notification's title and, when a response is needed, a translated reply link. A view holder kept
 * in each row's Tag lets recycled rows skip the view lookups. UpdateData and RemoveItem change the
 * backing list and tell the list view to redraw.
 */
using TellaRa.ViewModels.Notification.NotificationAreaViewModels;
using I18NPortable;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.Droid.Activities.Partials
{
    public class TopNotificationListAdapter : Android.Widget.BaseAdapter<NotificationPostViewModel>
    {
        Android.Content.Context _context;
        private List<NotificationPostViewModel> _notifications = new List<NotificationPostViewModel>();

        public TopNotificationListAdapter(List<NotificationPostViewModel> notifications, Android.Content.Context context)
        {
            // The caller's list is stored by reference, not copied, so changes the caller makes to
            // it later show through here.
            _notifications = notifications;
            _context = context;
        }

        public TopNotificationListAdapter(Android.Content.Context context)
        {
            _context = context;
            _notifications = new List<NotificationPostViewModel>();
        }

        /// <summary>
        /// An out-of-range position throws from the list instead of returning null.
        /// </summary>
        public override NotificationPostViewModel this[int position] => _notifications[position];

        public override int Count
        {
            get
            {
                // _notifications can be null after UpdateData(null), and Count then reports an
                // empty list.
                if (_notifications == null)
                {
                    return 0;
                }
                return _notifications.Count;
            }
        }

        public override long GetItemId(int position)
        {
            // The row position is used as the id, so ids are not stable when items are inserted or
            // removed.
            return position;
        }

        public void UpdateData(List<NotificationPostViewModel> notifications)
        {
            _notifications = notifications;
            NotifyDataSetChanged();
        }

        public void RemoveItem(NotificationPostViewModel notificationViewModel)
        {
            // The match is by NotificationId, not by reference, and only the first match is
            // removed. Nothing happens, not even a redraw, if no item matches or the list is null.
            var notification = _notifications?.FirstOrDefault(x => x.NotificationId == notificationViewModel.NotificationId);
            if (notification != null)
            {
                _notifications.Remove(notification);
                NotifyDataSetChanged();
            }
        }

        public override Android.Views.View GetView(int position, Android.Views.View convertView, Android.Views.ViewGroup parent)
        {
            var view = convertView;

            // A row is inflated only when Android has no recycled view to reuse. Its child views
            // are then looked up once and cached in the holder.
            if (view == null)
            {
                // Inflate a custom layout
                view = Android.Views.LayoutInflater.From(parent.Context).Inflate(Resource.Layout.custom_notification_accordion, parent, false); 

                var titleTv = view.FindViewById<Android.Widget.TextView>(Resource.Id.NotificationTitle);
                var viewDetailTv = view.FindViewById<Android.Widget.TextView>(Resource.Id.NotificationViewDetailLink);


                var viewHolder = new TopNotificationViewHolder()
                {
                    TitleTv = titleTv,
                    ViewDetailTv = viewDetailTv
                };

                view.Tag = viewHolder;
            }

            // Recycled views already carry a holder set here, so the cast relies on every row
            // coming from this adapter.
            var holder = (TopNotificationViewHolder)view.Tag;



            var item = _notifications.ElementAt(position);

            holder.TitleTv.Text = item.Title;


            // Notifications that need no response get an empty link text and a muted bell. All
            // other notifications get the reply label and the linked bell. The null-conditional
            // calls skip the icon when the holder has no BellIv.
            if (item.IsNoNeedToResponse)
            {
                holder.ViewDetailTv.Text = string.Empty;
                holder.BellIv?.SetImageResource(Resource.Drawable.Icon_notification_muted2x);
            }
            else
            {
                holder.ViewDetailTv.Text = "ALERT_REPLY".Translate();
                holder.BellIv?.SetImageResource(Resource.Drawable.Icon_notification_one_link2x);

            }


            return view;
        }
    }

    /// <summary>
    /// This extends Java.Lang.Object because View.Tag only accepts Java objects.
    /// </summary>
    public class TopNotificationViewHolder : Java.Lang.Object
    {
        public Android.Widget.ImageView BellIv { get; set; }
        public Android.Widget.ImageView OpenOrDeleteIv { get; set; }
        public Android.Widget.TextView TitleTv { get; set; }
        public Android.Widget.TextView ViewDetailTv { get; set; }
    }
}
