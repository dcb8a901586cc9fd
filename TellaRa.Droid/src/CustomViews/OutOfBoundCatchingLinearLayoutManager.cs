/*
 * Applies the grid variant's guard to LinearLayoutManager: adding views, laying out children and
 * scrolling each run the base implementation inside a try block that swallows Java
 * IndexOutOfBoundsException. On that exception, AddView and OnLayoutChildren return without their
 * work, and both scroll methods return 0, meaning no pixels consumed. Any other exception type
 * propagates to the caller.
 */
using System;
using Android.Content;
using Android.Util;
using AndroidX.RecyclerView.Widget;
using Java.Lang;

namespace TellaRa.Droid.CustomViews
{
    public class OutOfBoundCatchingLinearLayoutManager : LinearLayoutManager
    {
        public OutOfBoundCatchingLinearLayoutManager(Context context) : base(context)
        {
        }

        public OutOfBoundCatchingLinearLayoutManager(Context context, int orientation, bool reverseLayout) : base(context, orientation, reverseLayout)
        {
        }

        public OutOfBoundCatchingLinearLayoutManager(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected OutOfBoundCatchingLinearLayoutManager(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }


        public override void AddView(Android.Views.View child)
        {
            try
            {
                base.AddView(child);
            }
            catch (IndexOutOfBoundsException)
            {
            }
        }

        /// <summary>
        /// The index passes through unchanged; if the base throws IndexOutOfBoundsException for it,
        /// the view is not added and no error reaches the caller.
        /// </summary>
        public override void AddView(Android.Views.View child, int index)
        {
            try
            {
                base.AddView(child, index);
            }
            catch (IndexOutOfBoundsException)
            {
            }
        }

        public override void OnLayoutChildren(RecyclerView.Recycler recycler, RecyclerView.State state)
        {
            try
            {
                base.OnLayoutChildren(recycler, state);
            }
            catch (IndexOutOfBoundsException)
            {
            }
        }

        public override int ScrollVerticallyBy(int dy, RecyclerView.Recycler recycler, RecyclerView.State state)
        {
            try
            {
                return base.ScrollVerticallyBy(dy, recycler, state);
            }
            catch (IndexOutOfBoundsException)
            {
            }

            // Fallback after a caught exception; a successful scroll has already returned the base
            // result.
            return 0;
        }

        public override int ScrollHorizontallyBy(int dx, RecyclerView.Recycler recycler, RecyclerView.State state)
        {
            try
            {
                return base.ScrollHorizontallyBy(dx, recycler, state);
            }
            catch (IndexOutOfBoundsException)
            {
            }

            return 0;
        }
    }
}
