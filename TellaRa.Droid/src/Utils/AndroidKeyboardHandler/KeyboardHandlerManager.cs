/*
 * Opens the soft keyboard for a view by trying a fixed chain of handlers until one reports
 * success.
 */
using Android.Content;
using Android.Views;
using Java.Lang;
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.Droid.Utils.AndroidKeyboardHandler
{
    public class KeyboardHandlerManager
    {
        private readonly List<IKeyboardHandler> _handlers;

        public KeyboardHandlerManager(IEnumerable<IKeyboardHandler> handlers)
        {
            // The sequence is copied once, so the handler order is fixed at construction.
            _handlers = handlers.ToList();
        }

        public void ShowKeyboard(Context context, View view)
        {
            // The work is posted to the view's message queue, so focus is requested after pending
            // UI-thread work has run.
            view.Post(() =>
            {
                view.Focusable = true;
                view.FocusableInTouchMode = true;
                view.RequestFocus();

                // Handlers run in the order given and the first true stops the loop. If all fail,
                // nothing further happens.
                foreach (var handler in _handlers)
                {
                    if (handler.ShowKeyboard(context, view))
                        return;
                }
            });
        }
    }
}
