/*
 * Scroll listener for a list. It forwards every scroll delta, reports when a drag begins, and
 * reports reaching the top or bottom edge on each scroll state change that happens there.
 */
using System;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Utils;

namespace TellaRa.Droid.CustomListeners
{
    public class ScrollDownDetector : RecyclerView.OnScrollListener
    {
        private readonly HandlingStressClickHelper _handlingStressScrollStateChangedHandler = new HandlingStressClickHelper();

        private const int ScrollUp = -1;
        private const int ScrollDown = 1;

        public Action<int, int> OnScrolledDelegate;
        public Action OnDraggedDelegate;
        public Action OnTopReached;
        public Action OnBottomReached;

        public override void OnScrollStateChanged(RecyclerView recyclerView, int newState)
        {
            base.OnScrollStateChanged(recyclerView, newState);
            // A list whose content fits without scrolling counts as being at no edge, so it raises
            // none of these callbacks.
            if (recyclerView.CanScrollVertically(ScrollUp) == false && recyclerView.CanScrollVertically(ScrollDown) == false)
                return;
            if (newState == RecyclerView.ScrollStateDragging)
                OnDraggedDelegate?.Invoke();
            // CanScrollVertically(-1) returning false means the list is at its top. Both edge
            // callbacks go through one helper instance and share its state, and one gesture that
            // ends at an edge can reach it several times: once each for dragging, settling and
            // idle.
            if (recyclerView.CanScrollVertically(ScrollUp) == false)
                _handlingStressScrollStateChangedHandler.Run(() =>
                {
                    OnTopReached?.Invoke();
                });

            if (recyclerView.CanScrollVertically(ScrollDown) == false)
                _handlingStressScrollStateChangedHandler.Run(() =>
                {
                    OnBottomReached?.Invoke();
                });
        }

        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            base.OnScrolled(recyclerView, dx, dy);
            OnScrolledDelegate?.Invoke(dx, dy);
        }
    }
}
