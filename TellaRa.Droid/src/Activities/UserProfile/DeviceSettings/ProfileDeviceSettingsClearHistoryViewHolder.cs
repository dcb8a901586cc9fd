/*
 * Holds the wipe button row; its label is set once here, and the adapter wires its click.
 */
using Android.Widget;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Android.OS;
using TellaRa.ViewModels;

namespace TellaRa.Droid.Activities.UserProfile.DeviceSettings
{
	public class ProfileDeviceSettingsClearHistoryViewHolder : RecyclerView.ViewHolder
	{
		public Button WipeAllBtn;

		public ProfileDeviceSettingsClearHistoryViewHolder(View itemView) : base(itemView)
		{
			WipeAllBtn = itemView.FindViewById<Button>(Resource.Id.wipebtn);
			WipeAllBtn.Text = ProfileDeviceSettingsViewModel.APP_SETTINGS_WIPE_BTN_TEXT;
		}
	}
}
