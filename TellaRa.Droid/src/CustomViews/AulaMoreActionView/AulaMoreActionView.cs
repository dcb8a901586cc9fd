/*
 * An overlay of action buttons that starts hidden and is shown by whoever sets its Visibility to
 * Visible. SetData replaces any earlier buttons with one styled Button per action item, added to
 * the inner layout in list order. Tapping a button runs that item's action and then hides the
 * overlay; tapping the background hides it without running anything.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace TellaRa.Droid.CustomViews.AulaMoreActionView
{
    public class AulaMoreActionView : LinearLayout
    {
        private LinearLayout _bottomLinearLayout;
        private View _backgroundView;

        private List<TellaRa.CustomViews.AulaMoreActionView.AulaMoreActionItem> _actionItems = new List<TellaRa.CustomViews.AulaMoreActionView.AulaMoreActionItem>();

        public AulaMoreActionView(Context context) : base(context)
        {
            Initialize();
        }

        public AulaMoreActionView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public AulaMoreActionView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Inflates into this view as root, so the ids below resolve against the inflated
            // children.
            LayoutInflater.From(Context).Inflate(Resource.Layout.AulaMoreActionView, this);
            _bottomLinearLayout = FindViewById<LinearLayout>(Resource.Id.aulaMoreActionInnerLayoutView);
            _backgroundView = FindViewById<View>(Resource.Id.aulaMoreActionBackgroundView);
            _backgroundView.Click += (s, e) => Cancel();
            Visibility = ViewStates.Gone;
        }

        private void Cancel()
        {
            Visibility = ViewStates.Gone;
        }

        public void SetData(List<TellaRa.CustomViews.AulaMoreActionView.AulaMoreActionItem> actionItems)
        {
            // Existing buttons are removed first so repeated calls don't pile up; an empty list
            // leaves the overlay with no buttons.
            ClearViews();
            _actionItems = actionItems;
            foreach (var actionItem in _actionItems)
            {
                var view = CreateView(actionItem);
                _bottomLinearLayout.AddView(view);
            }
        }

        private void ClearViews()
        {
            _bottomLinearLayout.RemoveAllViews();
        }

        private Button CreateView(TellaRa.CustomViews.AulaMoreActionView.AulaMoreActionItem item)
        {
            Button bottomItem = new Button(Context, null, Resource.Style.AulaMoreActionItemStyle)
            {
                Text = item.Text,
            };

            bottomItem.Click += (s, e) =>
            {
                // The action runs before the overlay is hidden, so an exception from it leaves the
                // overlay showing.
                item.ExecuteAction();
                Cancel();
            };

            return bottomItem;
        }
    }
}
