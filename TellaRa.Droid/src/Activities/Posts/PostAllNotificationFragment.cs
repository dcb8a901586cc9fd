/*
 * A fragment that shows notifications in a list under a custom toolbar. On view creation it
 * installs that toolbar as the activity's action bar, titles it and hides its edit button. A tap
 * on a list entry sends a badge-type delete request for that post notification through the
 * notification service manager. On success, the entry is removed from the backing list and the
 * adapter is given the updated list.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using AndroidX.Fragment.App;
using TellaRa.Droid.Activities.Partials;
using TellaRa.ViewModels.Notification.NotificationAreaViewModels;
using TellaRa.ServiceManagers;
using Android.Runtime;
using TellaRa.Enums.Notifications;
using TellaRa.Models.Notification.Api;
using TellaRa.Droid.Utils;
using AndroidX.AppCompat.App;
using TellaRa.ViewModels.Calendar;
using System.Linq;
using System;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace TellaRa.Droid.Activities.Posts
{
    public class PostAllNotificationFragment : Fragment
    {
        private ListView _lvNotifications;
        private TopNotificationListAdapter _notificationListAdapter;
        /// <summary>
        /// The adapter's list, and the list the click handler reads by position, so a tap's
        /// position must index this list in the same order the adapter shows it.
        /// </summary>
        private List<NotificationPostViewModel> _notificationViewModels;

        private Toolbar _toolbar;
        private TextView _tvTitleToolbar;
        private Button _btEditToolbar;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Passing false leaves attaching to the fragment manager; attaching here as well would
            // add the view to the container twice.
            return inflater.Inflate(Resource.Layout.FragmentOverviewNotification, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Base elements
            _lvNotifications = view.FindViewById<ListView>(Resource.Id.lw_notifications);

            // Toolbar
            _toolbar = view.FindViewById<Toolbar>(Resource.Id.toolbar);
            // The hosting activity must be an AppCompatActivity, or the casts below throw
            // InvalidCastException.
            _toolbar.SetBackgroundResource(Resource.Drawable.background_toolbar);
            ((AppCompatActivity)Activity).SetSupportActionBar(_toolbar);
            ((AppCompatActivity)Activity).SupportActionBar.SetDisplayShowTitleEnabled(false);
            _tvTitleToolbar = (TextView)_toolbar.FindViewById(Resource.Id.tv_title_toolbar);
            _btEditToolbar = (Button)_toolbar.FindViewById(Resource.Id.btn_edit_toolbar);
            // Invisible, unlike Gone, keeps the button's space in the layout, so the title keeps
            // its position.
            _btEditToolbar.Visibility = ViewStates.Invisible;
            _tvTitleToolbar.Text = NotificationCalendarListViewModel.NOTIFICATION_OVERVIEW_TITLE;
            // This async lambda returns void, so an exception from an awaited call is not caught
            // by any caller.
            _lvNotifications.ItemClick += async (object sender, AdapterView.ItemClickEventArgs e) =>
            {
                NotificationServiceManager serviceM = new NotificationServiceManager();
                // The entry is read before the awaits, so the later removal targets this object
                // even if positions shift in the meantime.
                NotificationPostViewModel item = _notificationViewModels.ElementAt(e.Position);

                var result = await serviceM.DeleteNotifications(new DeleteNotificationParameter[]
                {
                        new DeleteNotificationParameter(item.NotificationId, item.InstitutionProfileId)
                },
                NotificationArea.Posts,
                NotificationType.Badge);
                 if(result.Success)
                    {
                       await serviceM.DeleteNotifications(new DeleteNotificationParameter[]
                        {
                            new DeleteNotificationParameter(item.NotificationId, item.InstitutionProfileId)
                        },
                        NotificationArea.Posts,
                        NotificationType.Badge);
                        if (result.Success && ServiceOperationUtils.CheckIfShouldContinue(this))
                        {
                           // The entry captured at tap time is removed, and only
                           // after both requests and the check on this fragment pass.
                           _notificationViewModels.Remove(item);
                           _notificationListAdapter.UpdateData(_notificationViewModels);
                        }
                    }

                };

            // The click handler reads the fields only when a tap happens, so creating the adapter
            // after wiring the handler is fine.
            _notificationListAdapter = new TopNotificationListAdapter(_notificationViewModels, this.Context);
            _lvNotifications.Adapter = _notificationListAdapter;
        }
    }
}
