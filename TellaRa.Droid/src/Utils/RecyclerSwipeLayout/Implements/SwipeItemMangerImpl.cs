/*
 * Keeps the open or closed state of swipeable rows by adapter position, so the state outlives view
 * recycling. Single mode stores one position in mOpenPosition; Multiple mode stores a set in
 * mOpenPositions. Each bound SwipeLayout gets a SwipeMemory, which updates that state from the
 * layout's open and close callbacks. It also gets an OnLayoutListener, which puts the layout back
 * into the stored state on each layout pass. OpenItem and CloseItem change only the stored state
 * and then refresh the whole adapter, so those listeners apply it.
 */
using System;
using System.Collections.Generic;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Utils.RecyclerSwipeLayout.Interfaces;
using TellaRa.Droid.Utils.RecyclerSwipeLayout.Util;
using Java.Lang;
using Com.Norderel.Swipe;
using static Com.Norderel.Swipe.SwipeLayout;
using Com.Norderel.Swipe.Interfaces;
using Com.Norderel.Swipe.Util;
using Java.Util;
using Object = Java.Lang.Object;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;
using View = Android.Views.View;
using Attributes = TellaRa.Droid.Utils.RecyclerSwipeLayout.Util.Attributes;

namespace TellaRa.Droid.Utils.RecyclerSwipeLayout.Implements
{
    public abstract class SwipeItemMangerImpl : Object, SwipeItemMangerInterface
    {
        /// <summary>
        /// Marks that no row is open in Single mode.
        /// </summary>
        public static Integer INVALID_POSITION = new Integer(-1);
        protected BaseAdapter mBaseAdapter;
        protected RecyclerView.Adapter mRecyclerAdapter;
        Attributes.Mode mode = Attributes.Mode.Single;
        protected Integer mOpenPosition = INVALID_POSITION;
        /// <summary>
        /// Read and written only in Multiple mode.
        /// </summary>
        protected HashSet<Integer> mOpenPositions = new();
        /// <summary>
        /// Every SwipeLayout bound so far, open or closed, until RemoveShownLayouts drops it.
        /// CloseAllExcept and CloseAllItems act on this set.
        /// </summary>
        protected HashSet<SwipeLayout> mShownLayouts = new();

        /// <summary>
        /// Stored as the SwipeLayout's tag so a later bind finds the existing listeners and moves
        /// them to the new position instead of adding more.
        /// </summary>
        public class ValueBox : Object
        {
            private SwipeItemMangerImpl _parent;

            public SwipeMemory SwipeMemory;
            public OnLayoutListener OnLayoutListener;

            public ValueBox(SwipeItemMangerImpl parent)
            {
                _parent = parent;
            }

            public int Position { get; set; }

            public ValueBox(int position, SwipeMemory swipeMemory, OnLayoutListener onLayoutListener)
            {
                SwipeMemory = swipeMemory;
                OnLayoutListener = onLayoutListener;
                this.Position = position;
            }
        }

        public class OnLayoutListener : Object, SwipeLayout.IOnLayout
        {
            private SwipeItemMangerImpl _parent;

            public int Position { get; set; }

            public OnLayoutListener(SwipeItemMangerImpl parent, int position)
            {
                Position = position;
                _parent = parent;
            }

            /// <summary>
            /// Runs on each layout of the SwipeLayout, so a recycled view shows the state stored
            /// for its current Position rather than what it showed for an earlier row.
            /// </summary>
            public void OnLayout(SwipeLayout layout)
            {
                if (_parent.IsOpen(Position))
                {
                    layout.Open(false, false);
                }
                else
                {
                    layout.Close(false, false);
                }
            }
        }

        public class SwipeMemory : Object, SwipeLayout.ISwipeListener
        {
            private SwipeItemMangerImpl _parent;
            public SwipeMemory(SwipeItemMangerImpl parent, int position)
            {
                Position = position;
                _parent = parent;
            }

            public int Position { get; set; }

            public void OnClose(SwipeLayout p0)
            {
                // In Single mode any close clears the stored position, whichever row closed.
                if (_parent.mode == Attributes.Mode.Multiple)
                {
                    _parent.mOpenPositions.Remove(Integer.ValueOf(Position));
                }
                else
                {
                    _parent.mOpenPosition = INVALID_POSITION;
                }
            }

            public void OnHandRelease(SwipeLayout layout, float xvel, float yvel)
            {
            }

            public void OnOpen(SwipeLayout layout)
            {
                if (_parent.mode == Attributes.Mode.Multiple)
                {
                    _parent.mOpenPositions.Add(Integer.ValueOf(Position));
                }
                else
                {
                    // The other rows are closed first. If their OnClose runs during that call, it
                    // clears mOpenPosition before this row's position is written, so the new value
                    // survives.
                    _parent.CloseAllExcept(layout);
                    _parent.mOpenPosition = Integer.ValueOf(Position);
                }
            }

            public void OnStartClose(SwipeLayout p0)
            {
            }

            public void OnStartOpen(SwipeLayout layout)
            {
                // Starts closing the other rows as soon as this one begins opening, not only once
                // it is fully open.
                if (_parent.mode == Attributes.Mode.Single)
                {
                    _parent.CloseAllExcept(layout);
                }
            }

            public void OnUpdate(SwipeLayout layout, int leftOffset, int topOffset)
            {
            }
        }

        private SwipeItemMangerImpl(BaseAdapter adapter)
        {
            if (adapter == null)
            {
                throw new IllegalArgumentException("Adapter can not be null");
            }

            if (!(adapter is ISwipeAdapterInterface))
            {
                throw new IllegalArgumentException("adapter should implement the SwipeAdapterInterface");
            }

            this.mBaseAdapter = adapter;
        }

        /// <summary>
        /// Accepts only a non-null adapter that implements ISwipeAdapterInterface; GetSwipeLayoutId
        /// depends on that cast.
        /// </summary>
        public SwipeItemMangerImpl(RecyclerView.Adapter adapter)
        {
            if (adapter == null)
            {
                throw new IllegalArgumentException("Adapter can not be null");
            }

            if (!(adapter is ISwipeAdapterInterface))
            {
                throw new IllegalArgumentException("adapter should implement the SwipeAdapterInterface");
            }

            this.mRecyclerAdapter = adapter;
        }

        public Attributes.Mode Mode
        {
            get { return mode; }
            set
            {
                // Changing the mode discards all state, including the tracked layouts, because
                // each mode reads only its own store.
                mode = value;
                mOpenPositions.Clear();
                mShownLayouts.Clear();
                mOpenPosition = INVALID_POSITION;
            }
        }

        public int GetSwipeLayoutId(int position)
        {
            // Asks whichever adapter was supplied for the SwipeLayout's view id; returns -1 if
            // neither is set.
            if (mBaseAdapter != null)
            {
                return ((ISwipeAdapterInterface)mBaseAdapter).GetSwipeLayoutResourceId(position);
            }
            else if (mRecyclerAdapter != null)
            {
                return ((ISwipeAdapterInterface)mRecyclerAdapter).GetSwipeLayoutResourceId(position);
            }
            else
            {
                return -1;
            }
        }

        public void CloseAllExcept(SwipeLayout layout)
        {
            // Only closes the layouts. The stored state changes when their SwipeMemory receives
            // OnClose.
            foreach (SwipeLayout s in mShownLayouts)
            {
                if (s != layout)
                {
                    s.Close();
                }
            }
        }

        public void CloseAllItems()
        {
            if (mode == Attributes.Mode.Multiple)
            {
                mOpenPositions.Clear();
            }
            else
            {
                mOpenPosition = INVALID_POSITION;
            }

            // Resets the state for the current mode, then closes every tracked layout. In Single
            // mode mOpenPositions is left as it is.
            foreach (SwipeLayout layout in mShownLayouts)
            {
                layout.Close();
            }
        }

        public void CloseItem(int position)
        {
            if (mode == Attributes.Mode.Multiple)
            {
                mOpenPositions.Remove(Integer.ValueOf(position));
            }
            else if (mOpenPosition.Equals(Integer.ValueOf(position)))
            {
                mOpenPosition = INVALID_POSITION;
            }

            // No layout is closed directly. The full refresh rebinds the rows, and their
            // OnLayoutListener applies the new state.
            if (mBaseAdapter != null)
            {
                mBaseAdapter.NotifyDataSetChanged();
            }
            else if (mRecyclerAdapter != null)
            {
                mRecyclerAdapter.NotifyDataSetChanged();
            }
        }

        public bool IsOpen(int position)
        {
            if (mode == Attributes.Mode.Multiple)
            {
                return mOpenPositions.Contains(Integer.ValueOf(position));
            }
            else
            {
                return mOpenPosition.Equals(Integer.ValueOf(position));
            }
        }

        public void OpenItem(int position)
        {
            if (mode == Attributes.Mode.Multiple)
            {
                if (!mOpenPositions.Contains(Integer.ValueOf(position)))
                {
                    mOpenPositions.Add(Integer.ValueOf(position));
                }
            }
            else
            {
                // Single mode replaces the open row: opening 5 while 3 is open stores only 5, and
                // the refresh closes row 3 on its next layout.
                mOpenPosition = Integer.ValueOf(position);
            }

            if (mBaseAdapter != null)
            {
                mBaseAdapter.NotifyDataSetChanged();
            }
            else if (mRecyclerAdapter != null)
            {
                mRecyclerAdapter.NotifyDataSetChanged();
            }
        }

        public void RemoveShownLayouts(SwipeLayout layout)
        {
            // Once removed, the layout is no longer closed by CloseAllExcept or CloseAllItems and
            // is not returned by OpenLayouts.
            mShownLayouts.Remove(layout);
        }

        /// <summary>
        /// Returns a copy. In Single mode it always holds one element, INVALID_POSITION when no row
        /// is open.
        /// </summary>
        public IList<Integer> OpenItems
        {
            get
            {
                if (mode == Attributes.Mode.Multiple)
                    return new List<Integer>(mOpenPositions);
                else
                    return new List<Integer> { mOpenPosition };
            }
        }

        public IList<SwipeLayout> OpenLayouts
        {
            // A copy of every tracked layout, not only the ones currently open.
            get { return new List<SwipeLayout>(mShownLayouts); }
        }

        /// <summary>
        /// Binding hooks that each adapter kind implements; the recycler version does all its work
        /// in BindView.
        /// </summary>
        public abstract void Initialize(View target, int position);
        public abstract void UpdateConvertView(View target, int position);
        public abstract void BindView(View target, int position);
    }
}
