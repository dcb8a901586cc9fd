// Stand-in for the Android platform: the Java side of the swipe library (com.norderel.swipe) that
// Com.Norderel.Swipe binds. SwipeLayout keeps its open state and tells its listeners;
// BaseSwipeAdapter remembers which rows are open; the Java bodies of the item managers that its
// bindings invoke through JNI run here, on the fields those bindings read.
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Com.Norderel.Swipe.Interfaces;
using Com.Norderel.Swipe.Util;
using Java.Interop;
using Java.Lang;

namespace Com.Norderel.Swipe
{
    [Register("com/norderel/swipe/SwipeLayout", DoNotGenerateAcw = true)]
    public class SwipeLayout : FrameLayout
    {
        private readonly List<ISwipeListener> _swipeListeners = new();
        private readonly List<IOnLayout> _layoutListeners = new();
        private Status _status = Status.Close;

        public SwipeLayout(Context context) : base(context) { }
        public SwipeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// defStyle is dropped and the two-argument base constructor runs, unlike the library's
        /// SwipeLayout, which passes defStyle on to FrameLayout.
        /// </summary>
        public SwipeLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs) { }
        protected SwipeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Status OpenStatus => _status;
        public bool SwipeEnabled { get; set; } = true;
        public bool ClickToClose { get; set; }
        public ShowMode CurrentShowMode { get; private set; } = ShowMode.PullOut;
        public DragEdge CurrentDragEdge { get; set; } = DragEdge.Right;
        public event EventHandler<StartOpenEventArgs> StartOpen;
        public event EventHandler<OpenEventArgs> Opened;
        public event EventHandler<StartCloseEventArgs> StartClose;
        public event EventHandler<CloseEventArgs> Closed;

        public void SetShowMode(ShowMode mode) => CurrentShowMode = mode;
        public void AddSwipeListener(ISwipeListener listener) => _swipeListeners.Add(listener);
        public void RemoveSwipeListener(ISwipeListener listener) => _swipeListeners.Remove(listener);
        public void RemoveAllSwipeListener() => _swipeListeners.Clear();
        public void AddOnLayoutListener(IOnLayout listener) => _layoutListeners.Add(listener);
        public void RemoveOnLayoutListener(IOnLayout listener) => _layoutListeners.Remove(listener);

        public void Open() => Open(true, true);
        public void Open(bool smooth) => Open(smooth, true);
        /// <summary>
        /// smooth is ignored in this stub: the status changes at once with no drag animation, while
        /// the library slides the surface view when smooth is true; OnUpdate is never raised here,
        /// though the library raises it as the surface moves.
        /// </summary>
        public void Open(bool smooth, bool notify)
        {
            if (_status == Status.Open) return;
            if (notify) { foreach (var l in _swipeListeners.ToList()) l.OnStartOpen(this); StartOpen?.Invoke(this, new StartOpenEventArgs(this)); }
            _status = Status.Open;
            if (notify) { foreach (var l in _swipeListeners.ToList()) l.OnOpen(this); Opened?.Invoke(this, new OpenEventArgs(this)); }
        }

        public void Close() => Close(true, true);
        public void Close(bool smooth) => Close(smooth, true);
        /// <summary>
        /// As in Open, smooth is ignored here, with no animation and no OnUpdate.
        /// </summary>
        public void Close(bool smooth, bool notify)
        {
            if (_status == Status.Close) return;
            if (notify) { foreach (var l in _swipeListeners.ToList()) l.OnStartClose(this); StartClose?.Invoke(this, new StartCloseEventArgs(this)); }
            _status = Status.Close;
            if (notify) { foreach (var l in _swipeListeners.ToList()) l.OnClose(this); Closed?.Invoke(this, new CloseEventArgs(this)); }
        }

        public void Toggle() { if (_status == Status.Open) Close(); else Open(); }

        /// <summary>The user swipes the row open (or, with open false, closed) and lets go.</summary>
        public void PerformSwipe(bool open)
        {
            if (!SwipeEnabled) return;
            foreach (var l in _swipeListeners.ToList()) l.OnHandRelease(this, open ? -1f : 1f, 0f);
            if (open) Open(); else Close();
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            base.OnLayout(changed, left, top, right, bottom);
            foreach (var l in _layoutListeners.ToList()) l.OnLayout(this);
        }

        /// <summary>The layout pass: the layout listeners restore the row's remembered state.</summary>
        public void PerformLayout() { foreach (var l in _layoutListeners.ToList()) l.OnLayout(this); }

        public interface ISwipeListener : IJavaObject
        {
            void OnClose(SwipeLayout layout);
            void OnHandRelease(SwipeLayout layout, float xvel, float yvel);
            void OnOpen(SwipeLayout layout);
            void OnStartClose(SwipeLayout layout);
            void OnStartOpen(SwipeLayout layout);
            void OnUpdate(SwipeLayout layout, int leftOffset, int topOffset);
        }

        public interface IOnLayout : IJavaObject { void OnLayout(SwipeLayout layout); }

        public sealed class Status : Java.Lang.Object
        {
            private readonly string _name;
            private Status(string name) { _name = name; }
            public static Status Middle { get; } = new Status("Middle");
            public static Status Open { get; } = new Status("Open");
            public static Status Close { get; } = new Status("Close");
            public override string ToString() => _name;
        }

        public sealed class ShowMode : Java.Lang.Object
        {
            private ShowMode() { }
            public static ShowMode LayDown { get; } = new ShowMode();
            public static ShowMode PullOut { get; } = new ShowMode();
        }

        public sealed class DragEdge : Java.Lang.Object
        {
            private DragEdge() { }
            public static DragEdge Left { get; } = new DragEdge();
            public static DragEdge Right { get; } = new DragEdge();
            public static DragEdge Top { get; } = new DragEdge();
            public static DragEdge Bottom { get; } = new DragEdge();
        }

        public class StartOpenEventArgs : EventArgs { public StartOpenEventArgs(SwipeLayout layout) { Layout = layout; } public SwipeLayout Layout { get; } }
        public class OpenEventArgs : EventArgs { public OpenEventArgs(SwipeLayout layout) { Layout = layout; } public SwipeLayout Layout { get; } }
        public class StartCloseEventArgs : EventArgs { public StartCloseEventArgs(SwipeLayout layout) { Layout = layout; } public SwipeLayout Layout { get; } }
        public class CloseEventArgs : EventArgs { public CloseEventArgs(SwipeLayout layout) { Layout = layout; } public SwipeLayout Layout { get; } }
    }
}

namespace Com.Norderel.Swipe.Util
{
    [Register("com/norderel/swipe/util/Attributes", DoNotGenerateAcw = true)]
    public class Attributes : Java.Lang.Object
    {
        [Register("com/norderel/swipe/util/Attributes$Mode", DoNotGenerateAcw = true)]
        public sealed class Mode : Java.Lang.Object
        {
            private readonly string _name;
            private Mode(string name) { _name = name; }
            public static Mode Single { get; } = new Mode("Single");
            public static Mode Multiple { get; } = new Mode("Multiple");
            /// <summary>
            /// An unknown name gives null in this stub, unlike Java's enum valueOf, which throws
            /// IllegalArgumentException.
            /// </summary>
            public static Mode ValueOf(string name) => name == "Multiple" ? Multiple : name == "Single" ? Single : null;
            public override string ToString() => _name;
        }
    }
}

namespace Com.Norderel.Swipe.Interfaces
{
    [Register("com/norderel/swipe/interfaces/SwipeItemMangerInterface", DoNotGenerateAcw = true)]
    public interface ISwipeItemMangerInterface : IJavaObject
    {
        Attributes.Mode Mode { get; set; }
        IList<Integer> OpenItems { get; }
        IList<SwipeLayout> OpenLayouts { get; }
        void CloseAllExcept(SwipeLayout layout);
        void CloseAllItems();
        void CloseItem(int position);
        bool IsOpen(int position);
        void OpenItem(int position);
        void RemoveShownLayouts(SwipeLayout layout);
    }

    [Register("com/norderel/swipe/interfaces/SwipeAdapterInterface", DoNotGenerateAcw = true)]
    public interface ISwipeAdapterInterface : IJavaObject
    {
        int GetSwipeLayoutResourceId(int position);
        void NotifyDatasetChanged();
    }
}

namespace Com.Norderel.Swipe.Adapters
{
    /// <summary>A list adapter whose rows hold a SwipeLayout; it remembers which rows are open.</summary>
    [Register("com/norderel/swipe/adapters/BaseSwipeAdapter", DoNotGenerateAcw = true)]
    public abstract class BaseSwipeAdapter : BaseAdapter, ISwipeItemMangerInterface, ISwipeAdapterInterface
    {
        private readonly SwipeMemory _memory;
        protected BaseSwipeAdapter() { _memory = new SwipeMemory(() => NotifyDataSetChanged()); }
        protected BaseSwipeAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { _memory = new SwipeMemory(() => NotifyDataSetChanged()); }

        public abstract View GenerateView(int position, ViewGroup parent);
        public abstract void FillValues(int position, View convertView);
        public abstract int GetSwipeLayoutResourceId(int position);
        public void NotifyDatasetChanged() => NotifyDataSetChanged();

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? GenerateView(position, parent);
            _memory.Bind(view.FindViewById<SwipeLayout>(GetSwipeLayoutResourceId(position)), position);
            FillValues(position, view);
            return view;
        }

        public Attributes.Mode Mode { get => _memory.Mode; set => _memory.Mode = value; }
        public IList<Integer> OpenItems => _memory.OpenItems;
        public IList<SwipeLayout> OpenLayouts => _memory.OpenLayouts;
        public void CloseAllExcept(SwipeLayout layout) => _memory.CloseAllExcept(layout);
        public void CloseAllItems() => _memory.CloseAllItems();
        public void CloseItem(int position) => _memory.CloseItem(position);
        public bool IsOpen(int position) => _memory.IsOpen(position);
        public void OpenItem(int position) => _memory.OpenItem(position);
        public void RemoveShownLayouts(SwipeLayout layout) => _memory.RemoveShownLayouts(layout);
    }

    /// <summary>The library's bookkeeping of open rows: one open position in Single mode, a set in Multiple mode.</summary>
    internal class SwipeMemory
    {
        private readonly Action _changed;
        private readonly HashSet<int> _open = new();
        private readonly HashSet<SwipeLayout> _shown = new();
        private readonly Dictionary<SwipeLayout, int> _positions = new();
        private Attributes.Mode _mode = Attributes.Mode.Single;

        public SwipeMemory(Action changed) { _changed = changed; }

        public Attributes.Mode Mode
        {
            get => _mode;
            set { _mode = value; _open.Clear(); _shown.Clear(); }
        }

        public void Bind(SwipeLayout layout, int position)
        {
            if (layout == null) throw new IllegalStateException("can not find SwipeLayout in target view");
            if (!_positions.ContainsKey(layout))
            {
                layout.AddSwipeListener(new Listener(this, layout));
                layout.AddOnLayoutListener(new Listener(this, layout));
            }
            _positions[layout] = position;
            _shown.Add(layout);
            if (IsOpen(position)) layout.Open(false, false); else layout.Close(false, false);
        }

        public IList<Integer> OpenItems => _open.Select(p => new Integer(p)).ToList();
        public IList<SwipeLayout> OpenLayouts => _shown.Where(l => l.OpenStatus == SwipeLayout.Status.Open).ToList();
        public bool IsOpen(int position) => _open.Contains(position);
        public void OpenItem(int position) { if (_mode == Attributes.Mode.Single) _open.Clear(); _open.Add(position); _changed(); }
        public void CloseItem(int position) { _open.Remove(position); _changed(); }
        public void CloseAllExcept(SwipeLayout layout) { foreach (var s in _shown.ToList()) if (s != layout) s.Close(); }
        public void CloseAllItems() { _open.Clear(); foreach (var s in _shown.ToList()) s.Close(); }
        public void RemoveShownLayouts(SwipeLayout layout) => _shown.Remove(layout);

        private class Listener : Java.Lang.Object, SwipeLayout.ISwipeListener, SwipeLayout.IOnLayout
        {
            private readonly SwipeMemory _memory;
            private readonly SwipeLayout _layout;
            public Listener(SwipeMemory memory, SwipeLayout layout) { _memory = memory; _layout = layout; }
            private int Position => _memory._positions.TryGetValue(_layout, out var p) ? p : -1;
            public void OnClose(SwipeLayout layout) => _memory._open.Remove(Position);
            public void OnHandRelease(SwipeLayout layout, float xvel, float yvel) { }
            public void OnOpen(SwipeLayout layout)
            {
                if (_memory._mode == Attributes.Mode.Single) { _memory.CloseAllExcept(layout); _memory._open.Clear(); }
                _memory._open.Add(Position);
            }
            public void OnStartClose(SwipeLayout layout) { }
            public void OnStartOpen(SwipeLayout layout) { if (_memory._mode == Attributes.Mode.Single) _memory.CloseAllExcept(layout); }
            public void OnUpdate(SwipeLayout layout, int leftOffset, int topOffset) { }
            public void OnLayout(SwipeLayout layout) { if (_memory.IsOpen(Position)) layout.Open(false, false); else layout.Close(false, false); }
        }
    }

    /// <summary>
    /// The Java bodies of com.norderel.swipe.implments.SwipeItem*MangerImpl, which 001 binds: each
    /// manager object keeps a SwipeMemory of its own, and the int field mOpenPosition that the
    /// binding reads mirrors its open row.
    /// </summary>
    internal static unsafe class ItemManagerJavaSide
    {
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Java.Lang.Object, SwipeMemory> Memories = new();
        private static readonly string[] Classes =
        {
            "com/norderel/swipe/implments/SwipeItemMangerImpl",
            "com/norderel/swipe/implments/SwipeItemAdapterMangerImpl",
            "com/norderel/swipe/implments/SwipeItemRecyclerMangerImpl",
        };

        private static SwipeMemory Memory(Java.Lang.Object self) => Memories.GetValue(self, s => new SwipeMemory(() => Notify(s)));

        private static void Notify(Java.Lang.Object self)
        {
            var fields = JniInstanceFields.Of(self);
            foreach (var value in fields.Values)
            {
                if (value is BaseAdapter list) list.NotifyDataSetChanged();
                if (value is AndroidX.RecyclerView.Widget.RecyclerView.Adapter recycler) recycler.NotifyDataSetChanged();
            }
            SyncFields(self);
        }

        private static void SyncFields(Java.Lang.Object self)
        {
            var memory = Memory(self);
            var fields = JniInstanceFields.Of(self);
            fields["INVALID_POSITION.I"] = -1;
            fields["mOpenPosition.I"] = memory.Mode == Attributes.Mode.Single && memory.OpenItems.Count > 0 ? memory.OpenItems[0].IntValue() : -1;
        }

        private static int SwipeLayoutId(Java.Lang.Object self, int position) =>
            JniInstanceFields.Of(self).Values.OfType<ISwipeAdapterInterface>().FirstOrDefault()?.GetSwipeLayoutResourceId(position) ?? -1;

        private static void Register(string id, JavaMethod method) { foreach (var c in Classes) JniPeerMembers.RegisterJavaMethod(c, id, method); }

        private static View ViewArg(JniArgumentValue* args, int index) => Java.Lang.Object.GetObject<View>(args[index].Value, JniHandleOwnership.DoNotTransfer);
        private static SwipeLayout LayoutArg(JniArgumentValue* args, int index) => Java.Lang.Object.GetObject<SwipeLayout>(args[index].Value, JniHandleOwnership.DoNotTransfer);

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Install()
        {
            JavaMethod init = (self, args) =>
            {
                var adapter = Java.Lang.Object.GetObject<Java.Lang.Object>(args[0].Value, JniHandleOwnership.DoNotTransfer);
                if (adapter == null) throw new IllegalArgumentException("Adapter can not be null");
                if (adapter is not ISwipeItemMangerInterface) throw new IllegalArgumentException("adapter should implement the SwipeAdapterInterface");
                var fields = JniInstanceFields.Of(self);
                if (adapter is BaseAdapter list) { fields["mBaseAdapter.Landroid/widget/BaseAdapter;"] = list; fields["mAdapter.Landroid/widget/BaseAdapter;"] = list; }
                else { fields["mRecyclerAdapter.Landroidx/recyclerview/widget/RecyclerView$Adapter;"] = adapter; fields["mAdapter.Landroidx/recyclerview/widget/RecyclerView$Adapter;"] = adapter; }
                SyncFields(self);
                return null;
            };
            foreach (var c in Classes)
            {
                JniPeerMembers.RegisterJavaMethod(c, "<init>.(Landroid/widget/BaseAdapter;)V", init);
                JniPeerMembers.RegisterJavaMethod(c, "<init>.(Landroidx/recyclerview/widget/RecyclerView$Adapter;)V", init);
            }
            Register("getMode.()Lcom/norderel/swipe/util/Attributes$Mode;", (self, args) => Memory(self).Mode);
            Register("setMode.(Lcom/norderel/swipe/util/Attributes$Mode;)V", (self, args) =>
            {
                Memory(self).Mode = Java.Lang.Object.GetObject<Attributes.Mode>(args[0].Value, JniHandleOwnership.DoNotTransfer);
                SyncFields(self);
                return null;
            });
            Register("getOpenItems.()Ljava/util/List;", (self, args) => new Android.Runtime.JavaList<Integer>(Memory(self).OpenItems));
            Register("getOpenLayouts.()Ljava/util/List;", (self, args) => new Android.Runtime.JavaList<SwipeLayout>(Memory(self).OpenLayouts));
            Register("getSwipeLayoutId.(I)I", (self, args) => SwipeLayoutId(self, args[0].Int32));
            Register("isOpen.(I)Z", (self, args) => Memory(self).IsOpen(args[0].Int32));
            Register("openItem.(I)V", (self, args) => { Memory(self).OpenItem(args[0].Int32); return null; });
            Register("closeItem.(I)V", (self, args) => { Memory(self).CloseItem(args[0].Int32); return null; });
            Register("closeAllItems.()V", (self, args) => { Memory(self).CloseAllItems(); SyncFields(self); return null; });
            Register("closeAllExcept.(Lcom/norderel/swipe/SwipeLayout;)V", (self, args) => { Memory(self).CloseAllExcept(LayoutArg(args, 0)); SyncFields(self); return null; });
            Register("removeShownLayouts.(Lcom/norderel/swipe/SwipeLayout;)V", (self, args) => { Memory(self).RemoveShownLayouts(LayoutArg(args, 0)); return null; });
            JavaMethod bind = (self, args) =>
            {
                var position = args[1].Int32;
                var view = ViewArg(args, 0);
                Memory(self).Bind(view?.FindViewById<SwipeLayout>(SwipeLayoutId(self, position)), position);
                SyncFields(self);
                return null;
            };
            Register("bindView.(Landroid/view/View;I)V", bind);
            Register("initialize.(Landroid/view/View;I)V", bind);
            Register("updateConvertView.(Landroid/view/View;I)V", bind);
        }
    }
}
