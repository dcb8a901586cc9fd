namespace TellaRa.Droid.Utils.RecyclerSwipeLayout.Interfaces
{
    /// <summary>
    /// An adapter whose rows hold a swipe layout: it names the layout's view id for a position and
    /// redraws its rows. It is the binding's adapter interface, which the item manager checks for.
    /// </summary>
    public interface SwipeAdapterInterface : Com.Norderel.Swipe.Interfaces.ISwipeAdapterInterface
    {
        int GetSwipeLayoutResourceId(int position);

        void NotifyDatasetChanged();
    }
}
