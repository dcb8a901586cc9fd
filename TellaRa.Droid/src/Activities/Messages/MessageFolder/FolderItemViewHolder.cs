/*
 * Binds message-folder rows in a RecyclerView list. FolderItemViewHolder looks up its child views
 * once in the constructor. SetData then runs on every bind to fill the name, arrow, participant
 * count and badges from an IMessageFolderListItem, with a reduced style for edit mode or a dialog.
 * The bound item is kept in a field so the row's click handler can pass it to the owner-assigned
 * OpenFolder callback. FolderSectionItemViewHolder binds a section header row that shows only a
 * name and an accessibility label.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews.AulaBadge;
using TellaRa.Droid.Utils;
using TellaRa.Utils;
using TellaRa.ViewModels.Message;
using TellaRa.ViewModels.Message.MessageFolders;
using TellaRa.ViewModels.Message.MessageFolders.ListItems;
using System;

namespace TellaRa.Droid.Activities.Messages.MessageFolder
{
    public class FolderItemViewHolder : RecyclerView.ViewHolder
	{
		public TextView FolderNameTextView;
		public ImageView ArrowImageView;
		public AulaBadge NotificationBadge;
		public ImageView NotificationBadgeNewItem;
		
		ImageView _ivFolderIcon;
		private readonly LinearLayout _participantCountContainer;
		private readonly TextView _bulletPointCharTv;
		private readonly TextView _participantCountTv;
		
		/// <summary>
		/// Assigned by the owner and invoked on row click with the item from the latest SetData. If
		/// it is unassigned, clicks do nothing.
		/// </summary>
		public Action<IMessageFolderListItem> OpenFolder;
		
		
		/// <summary>
		/// Replaced on every SetData, so a recycled holder opens the folder it currently shows
		/// rather than one it showed earlier.
		/// </summary>
		IMessageFolderListItem item;

		bool _isCurrentFolder = false;

		public FolderItemViewHolder(View view, HandlingStressClickHelper clickHelper) : base(view)
		{
			FolderNameTextView = view.FindViewById<TextView>(Resource.Id.tvFolder);
			ArrowImageView = view.FindViewById<ImageView>(Resource.Id.ivArrowRightIcon);
			NotificationBadge = view.FindViewById<AulaBadge>(Resource.Id.notification_badge_text);
			NotificationBadgeNewItem = view.FindViewById<ImageView>(Resource.Id.tvBadgeNewFolderNotification);
			_ivFolderIcon = view.FindViewById<ImageView>(Resource.Id.ivFolderIcon);
			_participantCountContainer = view.FindViewById<LinearLayout>(Resource.Id.participantCountContainer);
			_bulletPointCharTv = view.FindViewById<TextView>(Resource.Id.bulletPointChar);
			_participantCountTv = view.FindViewById<TextView>(Resource.Id.participantCountTv);

			// Subscribed once per holder instead of once per bind, so recycling does not stack
			// handlers; the handler reads the current item field.
			ItemView.Click += OnOpenBtnClicked;
			
			_bulletPointCharTv.Text = StringUtils.BulletPointChar;
			_ivFolderIcon.SetImageResource(Resource.Drawable.navigation_inbox_unstarred_guardian_24);
		}

		public void SetData(IMessageFolderListItem folder, bool isEdit, bool isDialog)
		{
			item = folder;
			// Reset on every bind because the same holder can be reused for selectable and
			// non-selectable items.
			ItemView.Clickable = folder.Selectable;

			FolderNameTextView.Text = folder.Name;

            // Hides the arrow if multiple selecting is enabled
			ArrowImageView.SetVisibility(!isEdit);
			BindParticipantCountSectionIfNeeded(folder, isEdit);
			BindBadgeNotification(folder, isEdit);

			if (isDialog)
			{
				// Runs after the normal binding, so its hiding of the arrow and both badges
				// overrides what the bind methods set.
				StyleCellForDialog();
			}
		}

		private void StyleCellForDialog()
		{
			ItemView.LayoutParameters.Height = LinearLayout.LayoutParams.WrapContent;
			
			ArrowImageView.SetVisibility(false);
			NotificationBadgeNewItem.SetVisibility(false);
			NotificationBadge.SetVisibility(false);
		}
		
		private void BindParticipantCountSectionIfNeeded(IMessageFolderListItem folder, bool isEdit)
		{
			if (folder is FolderCommonInboxHeaderItem headerInboxItem)
			{
				// Alpha is used instead of visibility so the section keeps its space. Outside edit
				// mode the count is fully visible (1); in edit mode it is fully transparent (0).
				_participantCountContainer.Alpha = !isEdit ? 1 : 0;
				// The visible text uses the false variant of GetParticipantsCountText, and the
				// content description uses the default variant.
				_participantCountTv.Text = headerInboxItem.GetParticipantsCountText(false);
				_participantCountTv.ContentDescription = headerInboxItem.GetParticipantsCountText();
			}
			else
			{
				_participantCountContainer.Alpha = 0; // hidden, but retain layout size
			}
		}
		
		/// <summary>
        /// Can show 2 types of notifications badge: 
		/// 1) NotificationBadges
		/// 2) ShouldShowNewItemNotification
		/// 
		/// NotificationBadges and ShouldShowNewItemNotification can be shown at the same time.
		/// </summary>
		private void BindBadgeNotification(IMessageFolderListItem folder, bool isEdit)
		{
			// Cleared first because a recycled holder may still show the indicator from a previous
			// item. It is turned back on below only when ShouldShowNewItemNotification is set.
			NotificationBadgeNewItem.SetVisibility(false);

			var badgeText = folder.NotificationBadges;
			NotificationBadge.BadgeText = badgeText;
			// For example, badge text "3" outside edit mode shows the badge, while null, "" or "0"
			// hides it.
			NotificationBadge.SetVisibility(!string.IsNullOrEmpty(badgeText) && badgeText != "0" && !isEdit);

			NotificationBadge.ContentDescription = badgeText + MessageOverviewPageViewModel.AccessNotification;

			// This second check can only hide the badge: with ShouldShowBadgeNotification false,
			// even "3" is hidden.
			if (!folder.ShouldShowBadgeNotification || isEdit)
			{
				NotificationBadge.SetVisibility(false);
			}

			if (folder.ShouldShowNewItemNotification)
			{
                NotificationBadgeNewItem.SetVisibility(!isEdit);
			}
		}

		void OnOpenBtnClicked(object sender, EventArgs e)
		{
			OpenFolder?.Invoke(item);
		}
	}

	public class FolderSectionItemViewHolder : RecyclerView.ViewHolder
	{
        public TextView FolderNameTextView;
		public TextView NotificationBadgeTextView;

		bool _isCurrentFolder = false;

		public FolderSectionItemViewHolder(View view) : base(view)
		{
			FolderNameTextView = view.FindViewById<TextView>(Resource.Id.tvFolder);
			NotificationBadgeTextView = view.FindViewById<TextView>(Resource.Id.notification_badge_text);

		}

		/// <summary>
		/// Only the name and accessibility label come from the item; the badge is hidden for every
		/// section row.
		/// </summary>
		public void SetData(FolderSectionItem folder)
        {
			ItemView.ContentDescription = folder.CommonInboxSectionAccessibilityLabel;

			FolderNameTextView.Text = folder.Name;
			NotificationBadgeTextView.SetVisibility(false);
        }
	}
}
