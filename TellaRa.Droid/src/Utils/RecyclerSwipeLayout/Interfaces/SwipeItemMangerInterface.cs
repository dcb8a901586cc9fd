using System.Collections.Generic;
using Com.Norderel.Swipe;
using Java.Lang;

namespace TellaRa.Droid.Utils.RecyclerSwipeLayout.Interfaces
{
    /// <summary>
    /// Opens and closes the swipe rows of a list by adapter position, one at a time or several
    /// together as the mode says.
    /// </summary>
    public interface SwipeItemMangerInterface
    {
        void OpenItem(int position);

        void CloseItem(int position);

        void CloseAllExcept(SwipeLayout layout);

        void CloseAllItems();

        IList<Integer> OpenItems { get; }

        IList<SwipeLayout> OpenLayouts { get; }

        void RemoveShownLayouts(SwipeLayout layout);

        bool IsOpen(int position);

        Com.Norderel.Swipe.Util.Attributes.Mode Mode { get; set; }
    }
}
