using System;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace TellaRa.Droid.Activities.Search
{
    /// <summary>
    /// Base of the global search result rows: a tap on the row reports its current position, and
    /// each row type binds its own kind of result in InnerSetData.
    /// </summary>
    public abstract class GlobalSearchViewHolder<T> : RecyclerView.ViewHolder
    {
        protected GlobalSearchViewHolder(View view, Action<int> listener) : base(view)
        {
            // The position is read at tap time, since the holder is recycled for other rows.
            view.Click += (sender, e) => listener?.Invoke(LayoutPosition);
        }

        public void SetData(T data, string searchText) => InnerSetData(data, searchText);

        protected abstract void InnerSetData(T data, string searchText);
    }
}
