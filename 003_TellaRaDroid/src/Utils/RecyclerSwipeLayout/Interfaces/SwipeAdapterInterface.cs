namespace TellaRa.Droid.Utils.RecyclerSwipeLayout.Interfaces
{
    /// <summary>
    /// An adapter whose rows hold a swipe layout: it names the layout's view id for a position and
    /// redraws its rows.
    /// </summary>
    public interface SwipeAdapterInterface
    {
        int GetSwipeLayoutResourceId(int position);

        void NotifyDatasetChanged();
    }
}
