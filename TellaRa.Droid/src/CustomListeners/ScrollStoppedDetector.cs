/*
 * Calls Action each time a list comes to rest. State 0 is the RecyclerView idle state, reached
 * after a drag or fling ends.
 */
using System;
using AndroidX.RecyclerView.Widget;

namespace TellaRa.Droid.CustomListeners
{
    public class ScrollStoppedDetector : RecyclerView.OnScrollListener
    {
        public Action Action;
        public override void OnScrollStateChanged(RecyclerView recyclerView, int newState)
        {
            base.OnScrollStateChanged(recyclerView, newState);
            if (newState == 0)
                Action.Invoke();
        }
    }
}
