/*
 * Raises LoadMoreEvent from every scroll callback in which the visible window comes within
 * preloadItemCount items of the adapter's end, so it can fire many times during one scroll.
 */
using System;
using AndroidX.RecyclerView.Widget;

namespace TellaRa.Droid.Utils
{
    public class RecyclerViewOnScrollListener : RecyclerView.OnScrollListener
    {
        public delegate void LoadMoreEventHandler(object sender, EventArgs e);
        public event LoadMoreEventHandler LoadMoreEvent;
        private LinearLayoutManager LayoutManager;
        private int preloadItemCount;

        public RecyclerViewOnScrollListener(LinearLayoutManager layoutManager, int _preloadItemCount = 0)
        {
            this.LayoutManager = layoutManager;
            this.preloadItemCount = _preloadItemCount;
        }

        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            base.OnScrolled(recyclerView, dx, dy);

            int visibleItemCount = ((Android.Views.ViewGroup)recyclerView).ChildCount;
            int totalItemCount = recyclerView.GetAdapter().ItemCount;
            int pastVisiblesItems = LayoutManager.FindFirstVisibleItemPosition();
            // With 50 items and a preload of 5, first visible 37 plus 8 children gives 45 >= 45,
            // so the event fires before the last item is shown.
            if ((visibleItemCount + pastVisiblesItems) >= totalItemCount - this.preloadItemCount)
            {
                //End of list
                LoadMoreEvent(this, null);
            }
        }
    }
}
