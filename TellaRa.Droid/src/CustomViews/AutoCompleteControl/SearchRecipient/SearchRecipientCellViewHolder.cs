/*
 * View holder for one search-recipient row shown as a tree. The row can be indented by level, has
 * an expand button that raises OnRelationClicked, hides its check mark when the item can't be
 * selected, and shows a spinner in place of the relation icon while loading. SetConfig must come
 * before UpdateRawData, because the expand button's visibility is decided with the stored config.
 * SetIsAbleToSelect reads the bound Data, so it belongs after a bind. StartLoading and StopLoading
 * are meant to be used as a pair.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews.AutoCompleteControl.SelectionPage;
using TellaRa.Locales;
using TellaRa.Utils;
using TellaRa.ViewModels;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Droid.Utils;
using Object = Java.Lang.Object;
using TellaRa.ViewModels;
namespace TellaRa.Droid.CustomViews.AutoCompleteControl.SearchRecipient
{
	public class SearchRecipientCellViewHolder : AutocompleteControlSelectionPageCellViewHolder<ISearchRecipientCellData>
	{
		public event Action<SearchRecipientCellViewHolder> OnRelationClicked;
		private SearchRecipientCellDataConfig _config;

		/// <summary>
		/// Runtime wrapping constructor; it looks up no views, so the view properties stay unset.
		/// </summary>
		public SearchRecipientCellViewHolder(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public SearchRecipientCellViewHolder(View itemView) : base(itemView)
		{
			RelationImageView = itemView.FindViewById<ImageView>(Resource.Id.imgIcon);
			CheckImage = itemView.FindViewById<ImageView>(Resource.Id.imgIsSelected);
			TextView = itemView.FindViewById<TextView>(Resource.Id.txtLabel);
			LoadingIndicator = itemView.FindViewById<ProgressBar>(Resource.Id.prgLoading);
			LoadMoreInviteGroup = itemView.FindViewById<ViewGroup>(Resource.Id.btnExpanding);
			// Subscribed once per holder, so rebinding the holder to other data adds no extra
			// handlers.
			LoadMoreInviteGroup.Click += LoadMoreInviteGroup_Click;
			LoadMoreInviteGroup.ContentDescription = SearchForRecipientAndResourceViewModel.AccessFoldOut;
			IndenView = itemView.FindViewById<ViewGroup>(Resource.Id.imgIndent);
		}

		private void LoadMoreInviteGroup_Click(object sender, EventArgs e)
		{
			OnRelationClicked?.Invoke(this);
			// After the event is raised, focus is announced again on the button so accessibility
			// services stay on it once the list changes.
			LoadMoreInviteGroup.SendAccessibilityEvent(global::Android.Views.Accessibility.EventTypes.ViewFocused);
		}

		public void SetConfig(SearchRecipientCellDataConfig config)
		{
			_config = config;
		}

		public override void UpdateRawData(string text, ISearchRecipientCellData data, IndexPath indexPath, bool isSelected)
		{
			base.UpdateRawData(text, data, indexPath, isSelected);
			// Uses _config from SetConfig; if no config was stored yet, the data's check gets
			// null.
			LoadMoreInviteGroup.Visibility = data.IsAllowedToShowExpandableButton(_config) ? ViewStates.Visible : ViewStates.Gone;
			// The icon follows data.Expanding: Ic_Expand_Dark when it is true, Ic_Collapse_Dark
			// otherwise.
			RelationImageView.SetImageResource(data.Expanding ? Resource.Drawable.Ic_Expand_Dark : Resource.Drawable.Ic_Collapse_Dark);
			OnAccessbilityChanged(text, isSelected);
		}

		/// <summary>
		/// Reflects the visibility set by the last UpdateRawData, so it means nothing before the
		/// first bind.
		/// </summary>
		public bool IsExpendable
		{
			get { return LoadMoreInviteGroup.Visibility == ViewStates.Visible; }
		}

		public void OnAccessbilityChanged(string text, bool isSelected)
		{
			// Example: text "Room 1" while selected gives "Room 1 " followed by the selected text.
			ItemView.ContentDescription = string.Format("{0} {1}", text, isSelected ? AccessibilityGenericTexts.AccessSelectedText : AccessibilityGenericTexts.AccessDeSelectedText);
		}

		public void SetIsAbleToSelect(ISearchRecipientCellData data, SearchRecipientCellDataConfig config)
		{
			// Invisible rather than Gone keeps the image's space, so labels stay aligned across
			// selectable and non-selectable rows.
			CheckImage.Visibility = data.IsAbleToSelect(config) ? ViewStates.Visible : ViewStates.Invisible;
			// Reads the currently bound Data rather than the data argument, so a bind must come
			// first.
			LoadMoreInviteGroup.ContentDescription = Data.Expanding ? SearchForRecipientAndResourceViewModel.AccessClose : SearchForRecipientAndResourceViewModel.AccessFoldOut;
		}

		public void SetIndent(int level)
		{
			// Each level adds 30 dp; for example, level 2 gives 60 dp converted to pixels, and
			// level 0 gives zero width.
			IndenView.LayoutParameters.Width = MeasureUnitUtils.ConvertDpToPixels(30 * level);
		}

		protected ImageView RelationImageView { get; }
		protected override ImageView CheckImage { get; }
		protected override TextView TextView { get; }
		protected ProgressBar LoadingIndicator { get; }
		protected ViewGroup LoadMoreInviteGroup { get; }
		protected View IndenView { get; set; }

		internal void StartLoading()
		{
			// Button clicks are disabled while loading so a second expand request can't start;
			// StopLoading restores them and swaps the spinner back for the icon.
			LoadMoreInviteGroup.Clickable = false;
			LoadingIndicator.Visibility = ViewStates.Visible;
			RelationImageView.Visibility = ViewStates.Gone;
		}

		internal void StopLoading()
		{
			LoadMoreInviteGroup.Clickable = true;
			LoadingIndicator.Visibility = ViewStates.Gone;
			RelationImageView.Visibility = ViewStates.Visible;
		}
	}
}
