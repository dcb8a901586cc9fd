/*
 * Creates a one-shot global layout listener. The caller registers the returned object on a
 * ViewTreeObserver; on the first layout pass it runs the handler and then unregisters itself from
 * the view's current observer.
 */
using System;
using Android.Views;

namespace TellaRa.Droid.Utils
{
    public static class ViewTreeObserverUtils
    {
        private class TemporaryGlobalLayoutListener : Java.Lang.Object, ViewTreeObserver.IOnGlobalLayoutListener
        {
            private readonly View _view;
            private readonly Action _globalLayoutHandler;

            public TemporaryGlobalLayoutListener(View view, Action globalLayoutHandler)
            {
                _view = view;
                _globalLayoutHandler = globalLayoutHandler;
            }

            public void OnGlobalLayout()
            {
                try
                {
                    _globalLayoutHandler?.Invoke();
                }
                finally
                {
                    // Removal sits in finally so the listener detaches even when the handler
                    // throws.
                    _view.ViewTreeObserver?.RemoveOnGlobalLayoutListener(this);
                }
            }
        }
        
        public static ViewTreeObserver.IOnGlobalLayoutListener AddTemporaryGlobalLayoutListener(View view, Action handler)
        {
            return new TemporaryGlobalLayoutListener(view, handler);
        }
    }
}
