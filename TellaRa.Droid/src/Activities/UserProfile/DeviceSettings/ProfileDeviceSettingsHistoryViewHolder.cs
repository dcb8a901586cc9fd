/*
 * Holds one device history row and copies a DeviceModel's title and activity text into its two
 * text views on each bind.
 */
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using TellaRa.Models.RemoteNotifications;

namespace TellaRa.Droid.Activities.UserProfile.DeviceSettings
{
	public class ProfileDeviceSettingsHistoryViewHolder : RecyclerView.ViewHolder
	{
		private TextView _titleTv;
		private TextView _loginLogTv;
	    
		public ProfileDeviceSettingsHistoryViewHolder(View childView) : base(childView)
		{
			_titleTv = childView.FindViewById<TextView>(Resource.Id.app_settings_new_logs);
			_loginLogTv = childView.FindViewById<TextView>(Resource.Id.app_settings_login_logs);
		}

		internal void SetData(DeviceModel model)
		{
			_titleTv.Text = model.GetDeviceTitle;
			_loginLogTv.Text = model.GetActivityText;    
		}
	}
}
