/*
 * Wraps GridLayoutManager so that a Java IndexOutOfBoundsException thrown while adding child
 * views, laying them out or scrolling is caught and discarded instead of leaving the call. Each
 * override forwards to the base implementation inside a try block. When that exception is caught,
 * the work of that call is dropped and the scroll methods report zero pixels consumed. Exceptions
 * of other types still propagate.
 */
using System;
using Android.Content;
using Android.Util;
using AndroidX.RecyclerView.Widget;
using Java.Lang;

namespace TellaRa.Droid.CustomViews
{
    public class OutOfBoundCatchingGridLayoutManager : GridLayoutManager
    {
        /// <summary>
        /// Used by the Android binding layer to wrap an existing Java object; the handle and
        /// ownership flag go unchanged to the base.
        /// </summary>
        protected OutOfBoundCatchingGridLayoutManager(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public OutOfBoundCatchingGridLayoutManager(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        public OutOfBoundCatchingGridLayoutManager(Context context, int spanCount) : base(context, spanCount)
        {
        }

        public OutOfBoundCatchingGridLayoutManager(Context context, int spanCount, int orientation, bool reverseLayout) : base(context, spanCount, orientation, reverseLayout)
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

        /// <summary>
        /// A caught exception ends this pass early with no retry here; the next requested layout
        /// runs the base pass again.
        /// </summary>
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

            // Reached only when the base scroll threw; zero tells the RecyclerView that no
            // distance was scrolled.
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
