using System;
using System.Collections.Generic;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Utils;
using TellaRa.ViewModels.MoreOptionsDropdown;

namespace TellaRa.Droid.CustomViews.MoreOptions
{
    /// <summary>
    /// Rows of a more-options dropdown: an optional icon and the title. A tap reports the row's
    /// position, which callers map back onto the option list they built the rows from.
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
            var row = new LinearLayout(parent.Context) { Orientation = Orientation.Horizontal, Clickable = true };
            var image = new ImageView(parent.Context);
            var text = new TextView(parent.Context);
            row.AddView(image);
            row.AddView(text);
            var holder = new MoreOptionsCellHolder(row, image, text);
            // The position is read at tap time, so a recycled row reports the option it shows now.
            row.Click += (_, _) =>
            {
                if (holder.AdapterPosition >= 0)
                {
                    _onItemSelected?.Invoke(holder.AdapterPosition);
                }
            };
            return holder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = _items[position];
            var cell = (MoreOptionsCellHolder)holder;
            var title = item.ToString();
            cell.Text.Text = _isTitleCapitalized ? title.ToUpperFirstCharacter() : title;
            cell.ItemView.ContentDescription = cell.Text.Text;
            var drawable = item.ImageResource as Drawable;
            cell.Image.SetImageDrawable(drawable);
            cell.Image.Visibility = drawable == null ? ViewStates.Gone : ViewStates.Visible;
        }

        private class MoreOptionsCellHolder : RecyclerView.ViewHolder
        {
            public MoreOptionsCellHolder(View itemView, ImageView image, TextView text) : base(itemView)
            {
                Image = image;
                Text = text;
            }

            public ImageView Image { get; }
            public TextView Text { get; }
        }
    }
}
