/*
 * Section row in a profile list that shows a role text with its icon hidden. An empty or null role
 * collapses the row to zero size, and a later non-empty role restores the saved layout params.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace TellaRa.Droid.Activities.Common.GenericProfileList
{
	public class GenericProfileListSectionViewHolder : RecyclerView.ViewHolder
	{
		View _itemView;

		/// <summary>
		/// Layout params in use before the row was collapsed, restored when it is shown again.
		/// </summary>
		ViewGroup.LayoutParams _shownLayoutParameters;

		protected TextView _textView { get; }
		protected ImageView _imageView { get; }

		public GenericProfileListSectionViewHolder(View itemView)
	    : base(itemView)
		{
			_itemView = itemView;

			_textView = itemView.FindViewById<TextView>(Resource.Id.listitem_detail_textView);
			_imageView = itemView.FindViewById<ImageView>(Resource.Id.list_icon);
			// The icon is hidden once here, and this holder never shows it again.
			_imageView.Visibility = ViewStates.Gone;
		}

        public void SetData(string role)
        {
			if (string.IsNullOrEmpty(role) &&
				_itemView != null)
			{
				_itemView.Visibility = ViewStates.Gone;
				// Saved only on the first collapse, so a second collapse cannot store the 0×0
				// params as the shown ones.
				if (_shownLayoutParameters == null)
					_shownLayoutParameters = _itemView.LayoutParameters;
				_itemView.LayoutParameters = new ViewGroup.LayoutParams(0, 0);

				return;
			}
			if (_itemView != null)
			{
				_itemView.Visibility = ViewStates.Visible;
				if (_shownLayoutParameters != null)
					_itemView.LayoutParameters = _shownLayoutParameters;
			}
			_textView.Text = role;
		}
	}
}
