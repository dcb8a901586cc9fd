/*
 * Keeps a list of sort options and shows each one as a text row in a RecyclerView, whose adapter
 * reads the list straight from this view. A tap on a row goes through ChooseItem. ChooseItem
 * changes the options' IsSelected and SortOrder in place, redraws all rows, and then raises
 * OnFilterItemChosenDelegate with the tapped option.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Enums;
using TellaRa.Interfaces;

namespace TellaRa.Droid.CustomViews.OrderingView
{
    /// <summary>
    /// The list of sort options of an overview. A tap on another option selects it alone, in the
    /// order that OnSortSelectionChanged gives for it (ascending where nobody answers); a tap on
    /// the selected option turns its order round, unless the ordering type is ignored.
    /// </summary>
    public class OrderingView : LinearLayout
    {
        private readonly SortAdapter _adapter;
        private List<ISort> _items = new List<ISort>();

        public event Action<ISort> OnFilterItemChosenDelegate;

        /// <summary>
        /// Asked for the order of an option that has just become selected. When several handlers
        /// are attached, the value returned by the last one is used.
        /// </summary>
        public event Func<ISort, SortOrderEnum> OnSortSelectionChanged;

        public OrderingView(Context context) : this(context, null)
        {
        }

        public OrderingView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Orientation = Orientation.Vertical;
            TitleLabel = new TextView(context);
            ContentRecycleView = new RecyclerView(context);
            ContentRecycleView.SetLayoutManager(new LinearLayoutManager(context));
            _adapter = new SortAdapter(this);
            ContentRecycleView.SetAdapter(_adapter);
            AddView(TitleLabel);
            AddView(ContentRecycleView);
        }

        public TextView TitleLabel { get; }

        public RecyclerView ContentRecycleView { get; }

        /// <summary>
        /// Only the chosen option matters, not its direction.
        /// </summary>
        public bool IgnoreOrderingType { get; set; }

        public IReadOnlyList<ISort> Items => _items;

        public void SetData(List<ISort> items)
        {
            _items = items ?? new List<ISort>();
            _adapter.NotifyDataSetChanged();
        }

        public void ChooseItem(ISort item)
        {
            if (item == null)
            {
                return;
            }

            if (item.IsSelected)
            {
                if (!IgnoreOrderingType)
                {
                    // A tap on the option that is already selected flips its order. Ascending
                    // becomes Descending, and both Descending and None become Ascending.
                    item.SortOrder = item.SortOrder == SortOrderEnum.Ascending ? SortOrderEnum.Descending : SortOrderEnum.Ascending;
                }
            }
            else
            {
                // Selection is exclusive: every option in the list is cleared before the tapped
                // one is marked. An option passed in that is not in the list therefore ends up as
                // the only selected one.
                foreach (var other in _items)
                {
                    other.IsSelected = false;
                }

                item.IsSelected = true;
                if (!IgnoreOrderingType)
                {
                    item.SortOrder = OnSortSelectionChanged?.Invoke(item) ?? SortOrderEnum.Ascending;
                }
            }

            // The whole list is redrawn because the row of the previous selection also changed.
            // Listeners are told only after the redraw.
            _adapter.NotifyDataSetChanged();
            OnFilterItemChosenDelegate?.Invoke(item);
        }

        private void BindItem(TextView textView, ISort item)
        {
            textView.Text = item.Text;
            textView.Selected = item.IsSelected;
            // There is no arrow (0) for an unselected row, when the order is ignored, or when the
            // order is None. Otherwise the arrow points down for Descending and up for Ascending.
            var arrow = !item.IsSelected || IgnoreOrderingType || item.SortOrder == SortOrderEnum.None
                ? 0
                : item.SortOrder == SortOrderEnum.Descending ? Resource.Drawable.arrow_down : Resource.Drawable.arrow_up;
            textView.SetCompoundDrawablesWithIntrinsicBounds(0, 0, arrow, 0);
            textView.ContentDescription = item.AccessibilityText ?? item.Text;
        }

        private class SortAdapter : RecyclerView.Adapter
        {
            private readonly OrderingView _owner;

            public SortAdapter(OrderingView owner)
            {
                _owner = owner;
            }

            /// <summary>
            /// Counts the owner's current list, so SetData only needs to notify the adapter of the
            /// change.
            /// </summary>
            public override int ItemCount => _owner._items.Count;

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                var holder = new SortViewHolder(new TextView(parent.Context));
                holder.ItemView.Click += (sender, e) =>
                {
                    // The position is checked when the tap happens, since the holder may have been
                    // rebound or detached, which gives -1.
                    if (holder.AdapterPosition >= 0 && holder.AdapterPosition < _owner._items.Count)
                    {
                        _owner.ChooseItem(_owner._items[holder.AdapterPosition]);
                    }
                };
                return holder;
            }

            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                _owner.BindItem((TextView)holder.ItemView, _owner._items[position]);
            }
        }

        private class SortViewHolder : RecyclerView.ViewHolder
        {
            public SortViewHolder(View itemView) : base(itemView)
            {
            }
        }
    }
}
