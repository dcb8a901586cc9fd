/*
 * Holds the list header label; only section 0 sets a text, and its content description is the same
 * text lowercased with the current culture.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.ViewModels;

namespace TellaRa.Droid.Activities.UserProfile.DeviceSettings
{
	public class ProfileDeviceSettingsHeaderViewHolder : RecyclerView.ViewHolder
	{
		private readonly TextView _label;

		public ProfileDeviceSettingsHeaderViewHolder(View childView) : base(childView)
		{
			_label = childView.FindViewById<TextView>(Resource.Id.app_settings_list_header_title);
		}

		public void SetData(int section)
		{
			// Any other section value leaves the label's text and content description unchanged.
			if (section == 0)
			{
				_label.Text = ProfileDeviceSettingsViewModel.APP_SETTINGS_PAGE_TITLE_DEVICES_SUBTITLE;
				_label.ContentDescription = ProfileDeviceSettingsViewModel.APP_SETTINGS_PAGE_TITLE_DEVICES_SUBTITLE.ToLower();
			}
		}
	}
}
