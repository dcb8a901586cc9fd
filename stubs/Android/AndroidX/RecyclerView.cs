// Stand-in for the Android platform: the AndroidX RecyclerView binding. The recycler creates one
// view holder per item through its adapter, binds it, and keeps the item views as its children;
// the adapter's Notify... calls rebind them.
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    public class RecyclerView : ViewGroup
    {
        public const int NoPosition = -1;
        public const int Vertical = 1;
        public const int Horizontal = 0;
        public const int ScrollStateIdle = 0;
        public const int ScrollStateDragging = 1;
        public const int ScrollStateSettling = 2;

        private Adapter _adapter;
        private LayoutManager _layoutManager;
        private readonly List<ViewHolder> _holders = new();
        private readonly Dictionary<int, Stack<ViewHolder>> _pool = new();
        private readonly List<ItemDecoration> _decorations = new();
        private readonly List<OnScrollListener> _scrollListeners = new();
        private readonly Observer _observer;
        private int _scrollState;

        public RecyclerView(Context context) : base(context) { _observer = new Observer(this); }
        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { _observer = new Observer(this); }
        public RecyclerView(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs) { }
        protected RecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { _observer = new Observer(this); }

        public bool HasFixedSize { get; set; }
        private ItemAnimator _itemAnimator = new DefaultItemAnimator();
        public ItemAnimator GetItemAnimator() => _itemAnimator;
        public int ScrollState => _scrollState;
        /// <summary>
        /// Always false in this stub, unlike AndroidX, which gives true while a layout or scroll
        /// pass is running.
        /// </summary>
        public bool IsComputingLayout => false;
        public int ItemDecorationCount => _decorations.Count;
        public event EventHandler<ScrollEventArgs> Scroll;
        public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;

        public Adapter GetAdapter() => _adapter;
        public LayoutManager GetLayoutManager() => _layoutManager;
        public void SetHasFixedSize(bool hasFixedSize) => HasFixedSize = hasFixedSize;
        /// <summary>
        /// The cache size is ignored here, unlike AndroidX, which keeps that many detached views
        /// ready for reuse.
        /// </summary>
        public void SetItemViewCacheSize(int size) { }
        public void SetItemAnimator(ItemAnimator animator) => _itemAnimator = animator;

        public void SetAdapter(Adapter adapter) => SwapAdapter(adapter, true);

        public void SwapAdapter(Adapter adapter, bool removeAndRecycleExistingViews)
        {
            if (_adapter != null)
            {
                _adapter.UnregisterAdapterDataObserver(_observer);
                _adapter.OnDetachedFromRecyclerView(this);
                Clear();
            }
            _pool.Clear();
            _adapter = adapter;
            if (_adapter != null)
            {
                _adapter.RegisterAdapterDataObserver(_observer);
                _adapter.OnAttachedToRecyclerView(this);
            }
            _scrolledSinceAdapter = false;
            if (!_firstLayout) Rebind();
        }

        /// <summary>As on Android, the first layout that shows a new adapter's rows tells the scroll
        /// listeners (with dx = dy = 0) that the visible rows changed.</summary>
        private bool _scrolledSinceAdapter;

        /// <summary>As on Android, a new list asks its adapter for rows at its first layout, not when the
        /// adapter is set: the screen may fill the adapter's data after setting it.</summary>
        private bool _firstLayout = true;

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);
            if (_firstLayout)
            {
                _firstLayout = false;
                Rebind();
            }
            if (_scrolledSinceAdapter || _adapter == null || _layoutManager == null || _holders.Count == 0) return;
            _scrolledSinceAdapter = true;
            foreach (var listener in _scrollListeners.ToList()) listener.OnScrolled(this, 0, 0);
        }

        public void SetLayoutManager(LayoutManager layout)
        {
            _layoutManager?.SetRecyclerView(null);
            _layoutManager = layout;
            _layoutManager?.SetRecyclerView(this);
            if (!_firstLayout) Rebind();
        }

        private void Clear()
        {
            foreach (var holder in _holders)
            {
                _adapter.OnViewDetachedFromWindow(holder);
                _adapter.OnViewRecycled(holder);
                holder.BoundPosition = NoPosition;
                RemoveView(holder.ItemView);
                if (!_pool.TryGetValue(holder.ItemViewType, out var stack)) _pool[holder.ItemViewType] = stack = new Stack<ViewHolder>();
                stack.Push(holder);
            }
            _holders.Clear();
        }

        /// <summary>Makes one bound view holder per item, reusing holders of the same view type.</summary>
        private void Rebind()
        {
            if (_adapter == null || _layoutManager == null) { if (_adapter != null) Clear(); return; }
            Clear();
            var count = _adapter.ItemCount;
            // The count is read again for each row: a screen's data may shrink while it is laid out.
            for (var position = 0; position < count && position < _adapter.ItemCount; position++)
            {
                var type = _adapter.GetItemViewType(position);
                var holder = _pool.TryGetValue(type, out var stack) && stack.Count > 0 ? stack.Pop() : _adapter.CreateViewHolder(this, type);
                holder.Owner = this;
                holder.BoundPosition = position;
                holder.ItemId = _adapter.HasStableIds ? _adapter.GetItemId(position) : NoPosition;
                // Data that another thread changes while the list is laid out ends this pass: the notify that follows lays it out again.
                try { _adapter.BindViewHolder(holder, position); }
                catch (Exception) when (_adapter.ItemCount != count) { break; }
                if (holder.ItemView.Parent is ViewGroup oldParent) oldParent.RemoveView(holder.ItemView);
                AddView(holder.ItemView);
                _holders.Add(holder);
                _adapter.OnViewAttachedToWindow(holder);
            }
            foreach (var decoration in _decorations)
                foreach (var holder in _holders) decoration.GetItemOffsets(new Rect(), holder.ItemView, this, new State(count));
            _layoutManager.OnLayoutChildren(new Recycler(), new State(count));
        }

        private void RebindRange(int start, int count)
        {
            for (var position = start; position < start + count && position < _holders.Count; position++)
                if (_adapter.GetItemViewType(position) == _holders[position].ItemViewType) _adapter.BindViewHolder(_holders[position], position);
                else { Rebind(); return; }
        }

        public ViewHolder FindViewHolderForAdapterPosition(int position) => _holders.FirstOrDefault(h => h.BoundPosition == position);
        public ViewHolder FindViewHolderForLayoutPosition(int position) => FindViewHolderForAdapterPosition(position);
        public ViewHolder FindViewHolderForItemId(long id) => _holders.FirstOrDefault(h => h.ItemId == id);
        public ViewHolder GetChildViewHolder(View child) => _holders.FirstOrDefault(h => h.ItemView == child);
        public ViewHolder FindContainingViewHolder(View view) { while (view != null) { var h = GetChildViewHolder(view); if (h != null) return h; view = view.Parent as View; } return null; }
        public int GetChildAdapterPosition(View child) => GetChildViewHolder(child)?.BoundPosition ?? NoPosition;
        public int GetChildLayoutPosition(View child) => GetChildAdapterPosition(child);
        /// <summary>
        /// Always null in this stub, unlike AndroidX, which gives the child view whose bounds hold
        /// the point.
        /// </summary>
        public View FindChildViewUnder(float x, float y) => null;

        public void AddItemDecoration(ItemDecoration decor) => _decorations.Add(decor);
        public void AddItemDecoration(ItemDecoration decor, int index) => _decorations.Insert(index, decor);
        public void RemoveItemDecoration(ItemDecoration decor) => _decorations.Remove(decor);
        public ItemDecoration GetItemDecorationAt(int index) => _decorations[index];
        /// <summary>
        /// Does nothing here, unlike AndroidX, which marks the decoration offsets dirty and
        /// requests a layout.
        /// </summary>
        public void InvalidateItemDecorations() { }
        public void AddOnScrollListener(OnScrollListener listener) => _scrollListeners.Add(listener);
        public void RemoveOnScrollListener(OnScrollListener listener) => _scrollListeners.Remove(listener);
        public void ClearOnScrollListeners() => _scrollListeners.Clear();
        /// <summary>
        /// The listener is dropped, so it never sees touch events, unlike AndroidX, which lets it
        /// intercept and handle them.
        /// </summary>
        public void AddOnItemTouchListener(IOnItemTouchListener listener) { }

        /// <summary>
        /// Unlike AndroidX, which hands the position to the layout manager without a drag, both of
        /// these go through PerformScroll, so listeners see a dragging then idle state change and a
        /// (0, 0) scroll.
        /// </summary>
        public void ScrollToPosition(int position) => PerformScroll(0, 0, position);
        public void SmoothScrollToPosition(int position) => PerformScroll(0, 0, position);
        /// <summary>
        /// No content moves and the state goes dragging then idle, unlike AndroidX, which animates
        /// the offset in the settling state.
        /// </summary>
        public void SmoothScrollBy(int dx, int dy) => PerformScroll(dx, dy, null);
        public void StopScroll() => SetScrollState(ScrollStateIdle);

        /// <summary>The user scrolls the list by dx, dy (or to an item): the scroll listeners hear it.</summary>
        public void PerformScroll(int dx, int dy, int? toPosition = null)
        {
            // The drag starts before the rows move, as a finger's does.
            SetScrollState(ScrollStateDragging);
            if (toPosition.HasValue && _layoutManager is LinearLayoutManager linear) linear.FirstVisible = Math.Max(0, toPosition.Value);
            foreach (var l in _scrollListeners.ToList()) l.OnScrolled(this, dx, dy);
            Scroll?.Invoke(this, new ScrollEventArgs(this, dx, dy));
            SetScrollState(ScrollStateIdle);
        }

        private void SetScrollState(int state)
        {
            if (_scrollState == state) return;
            _scrollState = state;
            foreach (var l in _scrollListeners.ToList()) l.OnScrollStateChanged(this, state);
            ScrollStateChanged?.Invoke(this, new ScrollStateChangedEventArgs(this, state));
        }

        // Up: scrolled past the first row; down: rows after the last visible one.
        public override bool CanScrollVertically(int direction)
        {
            if (_layoutManager is not LinearLayoutManager linear || !linear.CanScrollVertically() || ChildCount == 0) return false;
            return direction < 0 ? linear.FindFirstVisibleItemPosition() > 0 : linear.FindLastVisibleItemPosition() < linear.ItemCount - 1;
        }

        private class Observer : AdapterDataObserver
        {
            private readonly RecyclerView _view;
            public Observer(RecyclerView view) { _view = view; }
            public override void OnChanged() => _view.Rebind();
            public override void OnItemRangeChanged(int positionStart, int itemCount) => _view.RebindRange(positionStart, itemCount);
            /// <summary>
            /// The payload is dropped: BindViewHolder always passes an empty payload list, unlike
            /// AndroidX, which delivers it to OnBindViewHolder.
            /// </summary>
            public override void OnItemRangeChanged(int positionStart, int itemCount, Java.Lang.Object payload) => _view.RebindRange(positionStart, itemCount);
            public override void OnItemRangeInserted(int positionStart, int itemCount) => _view.Rebind();
            public override void OnItemRangeRemoved(int positionStart, int itemCount) => _view.Rebind();
            public override void OnItemRangeMoved(int fromPosition, int toPosition, int itemCount) => _view.Rebind();
        }

        public class ScrollEventArgs : EventArgs { public ScrollEventArgs(RecyclerView recyclerView, int dx, int dy) { RecyclerView = recyclerView; Dx = dx; Dy = dy; } public RecyclerView RecyclerView { get; } public int Dx { get; } public int Dy { get; } }
        public class ScrollStateChangedEventArgs : EventArgs { public ScrollStateChangedEventArgs(RecyclerView recyclerView, int newState) { RecyclerView = recyclerView; NewState = newState; } public RecyclerView RecyclerView { get; } public int NewState { get; } }

        public abstract class Adapter : Java.Lang.Object
        {
            private readonly List<AdapterDataObserver> _observers = new();
            protected Adapter() { }
            protected Adapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual void OnBindViewHolder(ViewHolder holder, int position, IList<Java.Lang.Object> payloads) => OnBindViewHolder(holder, position);
            public virtual int GetItemViewType(int position) => 0;
            public virtual long GetItemId(int position) => NoPosition;
            public bool HasStableIds { get; set; }
            public bool HasObservers => _observers.Count > 0;
            public virtual void OnAttachedToRecyclerView(RecyclerView recyclerView) { }
            public virtual void OnDetachedFromRecyclerView(RecyclerView recyclerView) { }
            public virtual void OnViewAttachedToWindow(Java.Lang.Object holder) { }
            public virtual void OnViewDetachedFromWindow(Java.Lang.Object holder) { }
            public virtual void OnViewRecycled(Java.Lang.Object holder) { }
            public virtual bool OnFailedToRecycleView(Java.Lang.Object holder) => false;
            public void SetHasStableIds(bool hasStableIds) => HasStableIds = hasStableIds;

            public ViewHolder CreateViewHolder(ViewGroup parent, int viewType)
            {
                var holder = OnCreateViewHolder(parent, viewType);
                holder.ItemViewType = viewType;
                return holder;
            }

            public void BindViewHolder(ViewHolder holder, int position)
            {
                holder.BoundPosition = position;
                holder.BindingAdapter = this;
                OnBindViewHolder(holder, position, new List<Java.Lang.Object>());
            }

            public virtual void RegisterAdapterDataObserver(AdapterDataObserver observer) => _observers.Add(observer);
            public virtual void UnregisterAdapterDataObserver(AdapterDataObserver observer) => _observers.Remove(observer);
            private void Each(Action<AdapterDataObserver> call) { foreach (var o in _observers.ToList()) call(o); }
            public void NotifyDataSetChanged() => Each(o => o.OnChanged());
            public void NotifyItemChanged(int position) => Each(o => o.OnItemRangeChanged(position, 1));
            public void NotifyItemChanged(int position, Java.Lang.Object payload) => Each(o => o.OnItemRangeChanged(position, 1, payload));
            public void NotifyItemRangeChanged(int positionStart, int itemCount) => Each(o => o.OnItemRangeChanged(positionStart, itemCount));
            public void NotifyItemRangeChanged(int positionStart, int itemCount, Java.Lang.Object payload) => Each(o => o.OnItemRangeChanged(positionStart, itemCount, payload));
            public void NotifyItemInserted(int position) => Each(o => o.OnItemRangeInserted(position, 1));
            public void NotifyItemRangeInserted(int positionStart, int itemCount) => Each(o => o.OnItemRangeInserted(positionStart, itemCount));
            public void NotifyItemRemoved(int position) => Each(o => o.OnItemRangeRemoved(position, 1));
            public void NotifyItemRangeRemoved(int positionStart, int itemCount) => Each(o => o.OnItemRangeRemoved(positionStart, itemCount));
            public void NotifyItemMoved(int fromPosition, int toPosition) => Each(o => o.OnItemRangeMoved(fromPosition, toPosition, 1));
        }

        public abstract class AdapterDataObserver : Java.Lang.Object
        {
            public virtual void OnChanged() { }
            public virtual void OnItemRangeChanged(int positionStart, int itemCount) { }
            public virtual void OnItemRangeChanged(int positionStart, int itemCount, Java.Lang.Object payload) => OnItemRangeChanged(positionStart, itemCount);
            public virtual void OnItemRangeInserted(int positionStart, int itemCount) { }
            public virtual void OnItemRangeRemoved(int positionStart, int itemCount) { }
            public virtual void OnItemRangeMoved(int fromPosition, int toPosition, int itemCount) { }
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView) { ItemView = itemView ?? throw new Java.Lang.IllegalArgumentException("itemView may not be null"); }
            protected ViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public View ItemView { get; }
            internal RecyclerView Owner { get; set; }
            internal int BoundPosition { get; set; } = NoPosition;
            public int Position => BoundPosition;
            public Adapter BindingAdapter { get; internal set; }
            public int AdapterPosition => BoundPosition;
            public int LayoutPosition => BoundPosition;
            public int BindingAdapterPosition => BoundPosition;
            public int AbsoluteAdapterPosition => BoundPosition;
            /// <summary>
            /// Always NoPosition here, unlike AndroidX, which gives the position before a pending
            /// move during an animated layout.
            /// </summary>
            public int OldPosition => NoPosition;
            public long ItemId { get; internal set; } = NoPosition;
            public int ItemViewType { get; internal set; }
            public bool IsRecyclable { get; private set; } = true;
            public void SetIsRecyclable(bool recyclable) => IsRecyclable = recyclable;
        }

        public class Recycler : Java.Lang.Object
        {
            /// <summary>
            /// Always null in this stub, unlike AndroidX, which gives a view bound to that
            /// position.
            /// </summary>
            public View GetViewForPosition(int position) => null;
        }

        public class State : Java.Lang.Object
        {
            public State() { }
            internal State(int itemCount) { ItemCount = itemCount; }
            public int ItemCount { get; }
            /// <summary>
            /// Both answers are fixed at false, unlike AndroidX, where they follow the current
            /// layout pass.
            /// </summary>
            public bool IsPreLayout => false;
            public bool DidStructureChange() => false;
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }
            /// <summary>
            /// Always NoPosition, unlike AndroidX, which gives the adapter position of the child
            /// these parameters belong to.
            /// </summary>
            public int ViewAdapterPosition => NoPosition;
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            protected LayoutManager() { }
            protected LayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            internal RecyclerView RecyclerView { get; private set; }
            internal void SetRecyclerView(RecyclerView recyclerView) => RecyclerView = recyclerView;
            public int ItemCount => RecyclerView?.GetAdapter()?.ItemCount ?? 0;
            public int ChildCount => RecyclerView?.ChildCount ?? 0;
            public View GetChildAt(int index) => RecyclerView?.GetChildAt(index);
            public virtual void AddView(View child) => AddView(child, -1);
            public virtual void AddView(View child, int index) { if (RecyclerView != null && child.Parent == null) RecyclerView.AddView(child, index); }
            public View FindViewByPosition(int position) => RecyclerView?.FindViewHolderForAdapterPosition(position)?.ItemView;
            public int GetPosition(View view) => RecyclerView?.GetChildAdapterPosition(view) ?? NoPosition;
            public int Width => RecyclerView?.Width ?? 0;
            public int Height => RecyclerView?.Height ?? 0;
            public bool AutoMeasureEnabled { get; set; } = true;
            public bool IsAttachedToWindow => RecyclerView != null;
            public abstract LayoutParams GenerateDefaultLayoutParams();
            public virtual void OnLayoutChildren(Recycler recycler, State state) { }
            public virtual bool CanScrollVertically() => false;
            public virtual bool CanScrollHorizontally() => false;
            public virtual int ScrollVerticallyBy(int dy, Recycler recycler, State state) => 0;
            public virtual int ScrollHorizontallyBy(int dx, Recycler recycler, State state) => 0;
            public virtual void ScrollToPosition(int position) { }
            public virtual bool SupportsPredictiveItemAnimations() => false;
            public virtual void OnAttachedToWindow(RecyclerView view) { }
            public virtual void SmoothScrollToPosition(RecyclerView recyclerView, State state, int position) => ScrollToPosition(position);
            public void RequestLayout() => RecyclerView?.RequestLayout();
        }

        public abstract class ItemDecoration : Java.Lang.Object
        {
            public virtual void GetItemOffsets(Rect outRect, View view, RecyclerView parent, State state) { }
            public virtual void OnDraw(Canvas c, RecyclerView parent, State state) { }
            public virtual void OnDrawOver(Canvas c, RecyclerView parent, State state) { }
        }

        public abstract class OnScrollListener : Java.Lang.Object
        {
            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy) { }
            public virtual void OnScrollStateChanged(RecyclerView recyclerView, int newState) { }
        }

        public interface IOnItemTouchListener : IJavaObject
        {
            bool OnInterceptTouchEvent(RecyclerView rv, MotionEvent e);
            void OnTouchEvent(RecyclerView rv, MotionEvent e);
            void OnRequestDisallowInterceptTouchEvent(bool disallowIntercept);
        }

        public abstract class ItemAnimator : Java.Lang.Object
        {
            public long ChangeDuration { get; set; }
            public long AddDuration { get; set; }
            public long RemoveDuration { get; set; }
            public long MoveDuration { get; set; }
        }

    }

    public class DefaultItemAnimator : RecyclerView.ItemAnimator
    {
        public bool SupportsChangeAnimations { get; set; } = true;
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;
        public LinearLayoutManager(Context context) : this(context, Vertical, false) { }
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { Orientation = orientation; ReverseLayout = reverseLayout; }
        /// <summary>
        /// The attributes are ignored and a vertical, non-reversed manager is built, unlike
        /// AndroidX, which reads orientation and layout direction from them.
        /// </summary>
        public LinearLayoutManager(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context) { }
        protected LinearLayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public int Orientation { get; set; }
        public bool ReverseLayout { get; set; }
        public bool StackFromEnd { get; set; }
        public bool SmoothScrollbarEnabled { get; set; } = true;
        public bool RecycleChildrenOnDetach { get; set; }
        public int InitialPrefetchItemCount { get; set; }
        internal int FirstVisible { get; set; }
        public override RecyclerView.LayoutParams GenerateDefaultLayoutParams() => new RecyclerView.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
        public override bool CanScrollVertically() => Orientation == Vertical;
        public override bool CanScrollHorizontally() => Orientation == Horizontal;
        // All items are laid out: the first visible is the one scrolled to, the last is the last item.
        public int FindFirstVisibleItemPosition() => ItemCount == 0 ? RecyclerView.NoPosition : Math.Min(FirstVisible, ItemCount - 1);
        public int FindFirstCompletelyVisibleItemPosition() => FindFirstVisibleItemPosition();
        public int FindLastVisibleItemPosition() => ItemCount - 1;
        public int FindLastCompletelyVisibleItemPosition() => ItemCount - 1;
        public override void ScrollToPosition(int position) => FirstVisible = Math.Max(0, position);
        public void ScrollToPositionWithOffset(int position, int offset) => ScrollToPosition(position);
    }

    public class GridLayoutManager : LinearLayoutManager
    {
        public GridLayoutManager(Context context, int spanCount) : base(context) { SpanCount = spanCount; }
        /// <summary>
        /// SpanCount is fixed at 1 and the attributes are ignored, unlike AndroidX, which reads the
        /// span count from them.
        /// </summary>
        public GridLayoutManager(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context) { SpanCount = 1; }
        protected GridLayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { SpanCount = 1; }
        public GridLayoutManager(Context context, int spanCount, int orientation, bool reverseLayout) : base(context, orientation, reverseLayout) { SpanCount = spanCount; }
        public int SpanCount { get; set; }
        public SpanSizeLookup GetSpanSizeLookup() => _lookup;
        private SpanSizeLookup _lookup = new DefaultSpanSizeLookup();
        public void SetSpanSizeLookup(SpanSizeLookup spanSizeLookup) => _lookup = spanSizeLookup ?? new DefaultSpanSizeLookup();
        public abstract class SpanSizeLookup : Java.Lang.Object
        {
            public abstract int GetSpanSize(int position);
            /// <summary>
            /// This stub gives position % spanCount whatever the span sizes are, unlike AndroidX,
            /// whose base lookup adds up the sizes of earlier items; with span sizes of 1 the two
            /// agree.
            /// </summary>
            public virtual int GetSpanIndex(int position, int spanCount) => position % spanCount;
        }
        public sealed class DefaultSpanSizeLookup : SpanSizeLookup { public override int GetSpanSize(int position) => 1; }
    }

    public class DividerItemDecoration : RecyclerView.ItemDecoration
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;
        public DividerItemDecoration(Context context, int orientation) { Orientation = orientation; }
        public int Orientation { get; set; }
        /// <summary>
        /// The drawable is stored but never drawn or measured, since OnDraw and GetItemOffsets keep
        /// their empty bodies, unlike AndroidX, which draws a divider after each item.
        /// </summary>
        public Android.Graphics.Drawables.Drawable Drawable { get; set; }
        public void SetDrawable(Android.Graphics.Drawables.Drawable drawable) => Drawable = drawable;
    }

}
