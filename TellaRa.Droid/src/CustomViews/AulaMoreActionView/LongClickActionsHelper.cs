/*
 * Connects long presses on target views to a shared AulaMoreActionView. Items are collected with
 * the chainable AddItem. Setup makes every target long-clickable, and a long press loads the
 * current items into the overlay and shows it.
 */
using System.Collections.Generic;
using Android.Views;

namespace TellaRa.Droid.CustomViews.AulaMoreActionView
{
    public class LongClickActionsHelper
    {
        private AulaMoreActionView _aulaMoreActionView;
        private View[] _targetViews;

        private List<TellaRa.CustomViews.AulaMoreActionView.AulaMoreActionItem> _moreActionItems = new List<TellaRa.CustomViews.AulaMoreActionView.AulaMoreActionItem>();

        public LongClickActionsHelper(AulaMoreActionView aulaMoreActionView, params View[] targetViews)
        {
            _aulaMoreActionView = aulaMoreActionView;
            _targetViews = targetViews;
        }

        public void Setup()
        {
            foreach (var targetView in _targetViews)
            {   
                targetView.LongClickable = true;
                targetView.LongClick += (s, e) =>
                {
                    // The list is read at press time, so items added or cleared after Setup still
                    // apply. Calling Setup twice attaches a second handler to each view.
                    _aulaMoreActionView.SetData(_moreActionItems);
                    _aulaMoreActionView.Visibility = ViewStates.Visible;
                };
            }
        }

        public LongClickActionsHelper AddItem(TellaRa.CustomViews.AulaMoreActionView.AulaMoreActionItem moreAction)
        {
            _moreActionItems.Add(moreAction);
            return this;
        }

        internal void ClearItems()
        {
            _moreActionItems.Clear();
        }
    }
}
