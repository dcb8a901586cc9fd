/*
 * Fills the device settings list: position 0 is a header, the last position is a wipe button, and
 * every position in between shows one entry of DevicesViewModel.DeviceList. For example, 3 devices
 * give 5 items, with positions 1–3 showing devices 0–2 and position 4 the button. The wipe button
 * click is forwarded to the OnWipeAllBtnClicked action.
 */
using System;

using Android.Graphics;
using Android.Views;
using AndroidX.RecyclerView.Widget;

using TellaRa.ViewModels;

namespace TellaRa.Droid.Activities.UserProfile.DeviceSettings
{
	public class ProfileDeviceSettingsAdapter : RecyclerView.Adapter
	{
		// Define your listener action
		public Action OnWipeAllBtnClicked;

		public ProfileDeviceSettingsViewModel DevicesViewModel { get; set; }

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			if (holder is ProfileDeviceSettingsHeaderViewHolder itemHeader)
			{
				itemHeader.SetData(0);
			}

			if (holder is ProfileDeviceSettingsHistoryViewHolder itemHistory)
			{
				// Offsets by one for the header at position 0.
				itemHistory.SetData(DevicesViewModel.DeviceList[position - 1]);
			}

			if (holder is ProfileDeviceSettingsClearHistoryViewHolder itemClearHistory)
			{
				// Removing before adding keeps exactly one subscription when the same holder is
				// bound again.
				itemClearHistory.WipeAllBtn.Click -= OnWipeAllBtnOnClick;
				itemClearHistory.WipeAllBtn.Click += OnWipeAllBtnOnClick;
			}
		}


		private void OnWipeAllBtnOnClick(object sender, EventArgs e)
		{
			OnWipeAllBtnClicked?.Invoke();
		}

		public override int GetItemViewType(int position)
		{
			// Positions that are neither first nor last keep type 1 and get a history row in
			// OnCreateViewHolder.
			var returnValue = 1;

			if (position == 0)
			{
				returnValue = (int)AppSettingsCellType.Header;
			}
			else if (position == ItemCount - 1)
			{
				returnValue = (int)AppSettingsCellType.Footer;
			}

			return returnValue;
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			RecyclerView.ViewHolder itemView;

			if (viewType == (int)AppSettingsCellType.Header)
			{
				itemView = new ProfileDeviceSettingsHeaderViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.app_settings_list_header, parent, false));
			}
			else if (viewType == (int)AppSettingsCellType.Footer)
			{
				itemView = new ProfileDeviceSettingsClearHistoryViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.app_settings_bottom_button, parent, false));
			}
			else
			{
				itemView = new ProfileDeviceSettingsHistoryViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.appdevice_allowall_list_item, parent, false));
			}

			return itemView;
		}

		public override int ItemCount
		{
			get
			{
				// A null view model or list gives no rows at all; an empty list still gives the
				// header and the button.
				if (DevicesViewModel?.DeviceList != null)
				{
					return (DevicesViewModel.DeviceList.Count + 2);
				}
				else
				{
					return 0;
				}
			}
		}
	}
}
