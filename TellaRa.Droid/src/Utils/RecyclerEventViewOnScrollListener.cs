/*
 * Raises LoadMoreEvent when the list stops scrolling at its end, but only if the last scroll delta
 * was negative. OnScrolled stores each vertical delta in y, and OnScrollStateChanged reads it when
 * the state changes, so it sees the delta of the final scroll step.
 */
using System;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews;

namespace TellaRa.Droid.Utils
{
    public class RecyclerEventViewOnScrollListener : RecyclerView.OnScrollListener
    {
        public delegate void LoadMoreEventHandler(object sender, EventArgs e);
        public event LoadMoreEventHandler LoadMoreEvent;
        private OutOfBoundCatchingLinearLayoutManager LayoutManager;

        public RecyclerEventViewOnScrollListener(OutOfBoundCatchingLinearLayoutManager layoutManager)
        {
            this.LayoutManager = layoutManager;
        }

        /// <summary>
        /// Last vertical delta, kept for the idle check in OnScrollStateChanged.
        /// </summary>
        private int y;

        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            base.OnScrolled(recyclerView, dx, dy);
            Console.WriteLine(dy);
            y = dy;
        }


        public override void OnScrollStateChanged(RecyclerView recyclerView, int newState)
        {
            base.OnScrollStateChanged(recyclerView, newState);
            Console.WriteLine(y);
            int visibleItemCount = ((ViewGroup)recyclerView).ChildCount;
            int totalItemCount = recyclerView.GetAdapter().ItemCount;
            int pastVisiblesItems = LayoutManager.FindFirstVisibleItemPosition();

            if (newState == RecyclerView.ScrollStateIdle && y < 0)
            {
                // The end is reached when the first visible index plus the attached child count
                // reaches the item count, e.g. 40 + 10 >= 50.
                if ((visibleItemCount + pastVisiblesItems) >= totalItemCount)
                {
                    //End of list
                    LoadMoreEvent(this, null);
                }
            }

        }
    }
}
