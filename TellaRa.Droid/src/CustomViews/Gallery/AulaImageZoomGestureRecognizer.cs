using System;
using Android.Views;

namespace TellaRa.Droid.CustomViews.Gallery
{
    /// <summary>
    /// Watches the touches of a zoomable photo for a single tap and runs the given action on it;
    /// zoom and pan stay with the photo view itself.
    /// </summary>
    public class AulaImageZoomGestureRecognizer : GestureDetector.SimpleOnGestureListener
    {
        private readonly Action _singleTapAction;

        public AulaImageZoomGestureRecognizer(Action singleTapAction)
        {
            _singleTapAction = singleTapAction;
        }

        public override bool OnDown(MotionEvent e) => true;

        public override bool OnSingleTapUp(MotionEvent e)
        {
            _singleTapAction?.Invoke();
            return _singleTapAction != null;
        }
    }
}
