/*
 * RecyclerView version of the swipe manager. All per-row work happens in BindView, which has to
 * run on every bind so the attached listeners follow the row's current position.
 */
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Utils.RecyclerSwipeLayout.Implements;
using TellaRa.Droid.Utils.RecyclerSwipeLayout.Util;
using Com.Norderel.Swipe;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;
using View = Android.Views.View;
using Attributes = TellaRa.Droid.Utils.RecyclerSwipeLayout.Util.Attributes;

namespace TellaRa.Droid.Utils.RecyclerSwipeLayout.Implements
{
    public class SwipeItemRecyclerMangerImpl : SwipeItemMangerImpl
    {
        public SwipeItemRecyclerMangerImpl(RecyclerView.Adapter adapter) : base(adapter)
        {
        }

        /// <summary>
        /// Left empty; the RecyclerView path needs only BindView.
        /// </summary>
        public override void Initialize(View target, int position)
        {
        }

        public override void UpdateConvertView(View target, int position)
        {
        }

        public override void BindView(View target, int position)
        {
            int resId = GetSwipeLayoutId(position);
            OnLayoutListener onLayoutListener = new OnLayoutListener(this, position);

            // The id comes from the adapter's GetSwipeLayoutResourceId. A row view without that
            // SwipeLayout throws IllegalStateException.
            SwipeLayout swipeLayout = (SwipeLayout)target.FindViewById(resId);
            if (swipeLayout == null)
            {
                throw new Java.Lang.IllegalStateException("can not find SwipeLayout in target view");
            }

            // A tag under the same id marks a layout that is already wired. On the first bind,
            // both listeners are added and the layout starts being tracked. Later binds of a
            // recycled view only update positions, so listeners are not attached twice.
            if (swipeLayout.GetTag(resId) == null)
            {
                SwipeMemory swipeMemory = new SwipeMemory(this, position);
                swipeLayout.AddSwipeListener(swipeMemory);
                swipeLayout.AddOnLayoutListener(onLayoutListener);
                swipeLayout.SetTag(resId, new ValueBox(position, swipeMemory, onLayoutListener));
                mShownLayouts.Add(swipeLayout);
            }
            else
            {
                ValueBox valueBox = (ValueBox)swipeLayout.GetTag(resId);
                valueBox.SwipeMemory.Position = position;
                valueBox.OnLayoutListener.Position = position;
                valueBox.Position = position;
            }
        }
    }
}
