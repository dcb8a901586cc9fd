/*
 * Shows a list of option rows and reports a tapped row by its position through the callback given
 * at construction. Each row is built in code as a horizontal LinearLayout holding an icon and a
 * title. UpdateCellItems can replace the list later and redraws every row. A null list, either
 * here or in UpdateCellItems, counts as empty.
 */
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.ViewModels.MoreOptionsDropdown;

namespace TellaRa.Droid.CustomViews.MoreOptions
{
    /// <summary>
    /// The rows of a "more options" drop-down: each an optional icon and a title; a tapped row
    /// hands its index to the callback.
    /// </summary>
    public class MoreOptionsDropdownAdapter : RecyclerView.Adapter
    {
        private readonly Action<int> _onItemSelected;
        private readonly bool _isTitleCapitalized;
        private List<MoreOptionsDropDownItemViewModel> _items;

        public MoreOptionsDropdownAdapter(Action<int> onItemSelected, List<MoreOptionsDropDownItemViewModel> items, bool isTitleCapitalized)
        {
            _onItemSelected = onItemSelected;
            _items = items ?? new List<MoreOptionsDropDownItemViewModel>();
            _isTitleCapitalized = isTitleCapitalized;
        }

        public override int ItemCount => _items.Count;

        public void UpdateCellItems(List<MoreOptionsDropDownItemViewModel> items)
        {
            _items = items ?? new List<MoreOptionsDropDownItemViewModel>();
            NotifyDataSetChanged();
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var holder = new MoreOptionViewHolder(new LinearLayout(parent.Context) { Orientation = Orientation.Horizontal });
            holder.ItemView.Click += (sender, e) =>
            {
                // The position is read when the tap happens, not when the holder is created,
                // because holders are reused for other rows. It can be -1 or out of range while
                // the list is changing, so only an index inside the current list reaches the
                // callback.
                var position = holder.BindingAdapterPosition;
                if (position >= 0 && position < _items.Count)
                    _onItemSelected?.Invoke(position);
            };
            return holder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = _items[position];
            var optionHolder = (MoreOptionViewHolder)holder;
            // The title text comes from the item's ToString. With capitalization on, only the
            // first letter is raised, so "delete file" becomes "Delete file". An empty title is
            // left as it is.
            var title = item.ToString();
            optionHolder.Title.Text = _isTitleCapitalized && title.Length > 0
                ? char.ToUpper(title[0]) + title.Substring(1)
                : title;
            // ImageResource may hold a drawable or a resource id, and anything else hides the
            // icon. Visibility is set in every case because a reused holder may still show the
            // icon of the row it last held.
            switch (item.ImageResource)
            {
                case Drawable drawable:
                    optionHolder.Icon.SetImageDrawable(drawable);
                    optionHolder.Icon.Visibility = ViewStates.Visible;
                    break;
                case int resourceId:
                    optionHolder.Icon.SetImageResource(resourceId);
                    optionHolder.Icon.Visibility = ViewStates.Visible;
                    break;
                default:
                    optionHolder.Icon.Visibility = ViewStates.Gone;
                    break;
            }
        }

        private class MoreOptionViewHolder : RecyclerView.ViewHolder
        {
            public MoreOptionViewHolder(LinearLayout itemView) : base(itemView)
            {
                Icon = new ImageView(itemView.Context);
                Title = new TextView(itemView.Context);
                itemView.AddView(Icon);
                itemView.AddView(Title);
            }

            public ImageView Icon { get; }

            public TextView Title { get; }
        }
    }
}
