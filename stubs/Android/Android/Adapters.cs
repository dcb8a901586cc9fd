// Stand-in for the Android platform: android.widget's adapters and adapter views. A list view asks
// its adapter for a view per row and keeps them as its children; item clicks fire from PerformItemClick.
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Java.Lang;

namespace Android.Widget
{
    public interface IAdapter : IJavaObject
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        int GetItemViewType(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        int ViewTypeCount { get; }
        bool HasStableIds { get; }
        bool IsEmpty { get; }
        void RegisterDataSetObserver(DataSetObserver observer);
        void UnregisterDataSetObserver(DataSetObserver observer);
    }

    public interface IListAdapter : IAdapter
    {
        bool AreAllItemsEnabled();
        bool IsEnabled(int position);
    }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public interface IFilterable : IJavaObject
    {
        Filter Filter { get; }
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        private readonly List<DataSetObserver> _observers = new();
        protected BaseAdapter() { }
        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual int GetItemViewType(int position) => 0;
        public virtual int ViewTypeCount => 1;
        public virtual bool HasStableIds => false;
        public virtual bool IsEmpty => Count == 0;
        public virtual bool AreAllItemsEnabled() => true;
        public virtual bool IsEnabled(int position) => true;
        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
        public virtual void RegisterDataSetObserver(DataSetObserver observer) => _observers.Add(observer);
        public virtual void UnregisterDataSetObserver(DataSetObserver observer) => _observers.Remove(observer);
        public virtual void NotifyDataSetChanged() { foreach (var o in _observers.ToList()) o.OnChanged(); }
        public virtual void NotifyDataSetInvalidated() { foreach (var o in _observers.ToList()) o.OnInvalidated(); }
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => this[position] as Java.Lang.Object;
    }

    public class ArrayAdapter : BaseAdapter, IFilterable
    {
        protected readonly List<object> Items;
        private readonly int _resource;
        private readonly int _textViewResourceId;
        protected readonly Context Context;
        public ArrayAdapter(Context context, int resource) : this(context, resource, 0, new List<object>()) { }
        protected ArrayAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Items = new List<object>(); }
        public ArrayAdapter(Context context, int resource, System.Collections.IList objects) : this(context, resource, 0, objects) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, System.Collections.IList objects)
        {
            Context = context; _resource = resource; _textViewResourceId = textViewResourceId;
            Items = objects?.Cast<object>().ToList() ?? new List<object>();
        }
        public override int Count => Items.Count;
        public override Java.Lang.Object GetItem(int position) => Items[position] as Java.Lang.Object ?? new Java.Lang.String(Items[position]?.ToString());
        public override long GetItemId(int position) => position;
        /// <summary>
        /// This is always null here, while Android's ArrayAdapter returns a working filter of its
        /// own.
        /// </summary>
        public virtual Filter Filter => null;
        public void Add(Java.Lang.Object item) { Items.Add(item); NotifyDataSetChanged(); }
        public void Clear() { Items.Clear(); NotifyDataSetChanged(); }
        /// <summary>
        /// This is ignored here, so drop-down rows use the same layout as GetView. In Android it
        /// sets the layout for the drop-down rows.
        /// </summary>
        public void SetDropDownViewResource(int resource) { }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? LayoutInflater.From(Context).Inflate(_resource, parent, false);
            // If the view is not a TextView, or the text view id is not found, the text is simply
            // left unset here. Android's ArrayAdapter throws in both cases.
            var text = _textViewResourceId == 0 ? view as TextView : view.FindViewById<TextView>(_textViewResourceId);
            if (text != null) text.Text = Items[position]?.ToString();
            return view;
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int resource) : base(context, resource) { }
        protected ArrayAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public ArrayAdapter(Context context, int resource, IList<T> objects) : base(context, resource, objects.ToList()) { }
        public ArrayAdapter(Context context, int resource, T[] objects) : base(context, resource, objects) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects) : base(context, resource, textViewResourceId, objects.ToList()) { }
        public new T GetItem(int position) => (T)Items[position];
        public void Add(T item) { Items.Add(item); NotifyDataSetChanged(); }
        public void AddAll(ICollection<T> items) { Items.AddRange(items.Cast<object>()); NotifyDataSetChanged(); }
        public void Remove(T item) { Items.Remove(item); NotifyDataSetChanged(); }
        public int GetPosition(T item) => Items.IndexOf(item);
    }

    public abstract class Filter : Java.Lang.Object
    {
        protected abstract FilterResults PerformFiltering(ICharSequence constraint);
        protected abstract void PublishResults(ICharSequence constraint, FilterResults results);
        public void InvokeFilter(string constraint) => InvokeFilter(new Java.Lang.String(constraint ?? ""));
        /// <summary>
        /// Filters and publishes synchronously on the calling thread. Android runs PerformFiltering
        /// on a worker thread and PublishResults later on the UI thread.
        /// </summary>
        public void InvokeFilter(ICharSequence constraint) => PublishResults(constraint, PerformFiltering(constraint));
        public class FilterResults : Java.Lang.Object
        {
            public Java.Lang.Object Values { get; set; }
            public int Count { get; set; }
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        public event EventHandler<NothingSelectedEventArgs> NothingSelected;
        public IOnItemClickListener OnItemClickListener { get; set; }
        public int SelectedItemPosition { get; protected set; } = -1;
        public abstract IAdapter RawAdapter { get; }
        public Java.Lang.Object SelectedItem => SelectedItemPosition >= 0 ? RawAdapter?.GetItem(SelectedItemPosition) : null;
        /// <summary>
        /// These are fixed to the whole list here (first 0, last Count - 1), because every row is a
        /// child. In Android they follow the rows currently on screen.
        /// </summary>
        public int FirstVisiblePosition => 0;
        public int LastVisiblePosition => System.Math.Max(0, (RawAdapter?.Count ?? 0) - 1);
        public int Count => RawAdapter?.Count ?? 0;
        public Java.Lang.Object GetItemAtPosition(int position) => RawAdapter?.GetItem(position);
        public View EmptyView { get; set; }

        /// <summary>The user taps the row at a position.</summary>
        public bool PerformItemClick(View view, int position, long id)
        {
            OnItemClickListener?.OnItemClick(this, view, position, id);
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id));
            return OnItemClickListener != null || ItemClick != null;
        }

        public bool PerformItemLongClick(View view, int position, long id)
        {
            var args = new ItemLongClickEventArgs(true, this, view, position, id);
            ItemLongClick?.Invoke(this, args);
            return args.Handled;
        }

        public virtual void SetSelection(int position)
        {
            SelectedItemPosition = position;
            if (position >= 0) ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, GetChildAt(position), position, position));
            else NothingSelected?.Invoke(this, new NothingSelectedEventArgs(this));
        }

        public interface IOnItemClickListener : IJavaObject { void OnItemClick(AdapterView parent, View view, int position, long id); }
        public interface IOnItemSelectedListener : IJavaObject { void OnItemSelected(AdapterView parent, View view, int position, long id); void OnNothingSelected(AdapterView parent); }
        public class ItemClickEventArgs : EventArgs { public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; } public AdapterView Parent { get; } public View View { get; } public int Position { get; } public long Id { get; } }
        public class ItemLongClickEventArgs : EventArgs { public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id) { Handled = handled; Parent = parent; View = view; Position = position; Id = id; } public bool Handled { get; set; } public AdapterView Parent { get; } public View View { get; } public int Position { get; } public long Id { get; } }
        public class ItemSelectedEventArgs : EventArgs { public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; } public AdapterView Parent { get; } public View View { get; } public int Position { get; } public long Id { get; } }
        public class NothingSelectedEventArgs : EventArgs { public NothingSelectedEventArgs(AdapterView parent) { Parent = parent; } public AdapterView Parent { get; } }
    }

    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        private T _adapter;
        private Observer _observer;
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public override IAdapter RawAdapter => _adapter;
        public virtual T Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter != null && _observer != null) _adapter.UnregisterDataSetObserver(_observer);
                _adapter = value;
                if (_adapter != null) _adapter.RegisterDataSetObserver(_observer ??= new Observer(this));
                Populate();
            }
        }

        /// <summary>Builds one child per row through the adapter.</summary>
        protected void Populate()
        {
            // Rebuilds a child for every row on each data change, reusing old children by index.
            // Android's list views create only the visible rows and recycle them while scrolling.
            var old = Enumerable.Range(0, ChildCount).Select(GetChildAt).ToList();
            RemoveAllViews();
            if (_adapter == null) return;
            for (var i = 0; i < _adapter.Count; i++)
            {
                var view = _adapter.GetView(i, i < old.Count ? old[i] : null, this);
                if (view.Parent is ViewGroup p) p.RemoveView(view);
                AddView(view);
            }
            if (EmptyView != null) EmptyView.Visibility = _adapter.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
        }

        private class Observer : DataSetObserver
        {
            private readonly AdapterView<T> _view;
            public Observer(AdapterView<T> view) { _view = view; }
            public override void OnChanged() => _view.Populate();
            public override void OnInvalidated() => _view.Populate();
        }
    }

    public class AbsListView : AdapterView<IListAdapter>
    {
        public AbsListView(Context context) : base(context) { }
        public AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ChoiceMode ChoiceMode { get; set; }
        public bool SmoothScrollbarEnabled { get; set; }
        public bool FastScrollEnabled { get; set; }
        /// <summary>
        /// Here this selects the row and fires ItemSelected. Android only scrolls and leaves the
        /// selection unchanged.
        /// </summary>
        public void SmoothScrollToPosition(int position) => SetSelection(position);
        /// <summary>
        /// This event is never raised here, unlike Android, which reports scrolling.
        /// </summary>
        public event EventHandler<ScrollEventArgs> Scroll;
        public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;
        public class ScrollEventArgs : EventArgs { public ScrollEventArgs(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount) { View = view; FirstVisibleItem = firstVisibleItem; VisibleItemCount = visibleItemCount; TotalItemCount = totalItemCount; } public AbsListView View { get; } public int FirstVisibleItem { get; } public int VisibleItemCount { get; } public int TotalItemCount { get; } }
        public class ScrollStateChangedEventArgs : EventArgs { public ScrollStateChangedEventArgs(AbsListView view, ScrollState scrollState) { View = view; ScrollState = scrollState; } public AbsListView View { get; } public ScrollState ScrollState { get; } }
    }

    public enum ScrollState { Idle = 0, TouchScroll = 1, Fling = 2 }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context) { }
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// defStyleAttr is dropped here, whereas Android applies it as the default style.
        /// </summary>
        public ListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        public Graphics.Drawables.Drawable Divider { get; set; }
        public int DividerHeight { get; set; }
        /// <summary>
        /// Header and footer views are not added here, and HeaderViewsCount stays 0. In Android
        /// they become extra rows around the adapter's items.
        /// </summary>
        public void AddHeaderView(View v) { }
        public void AddFooterView(View v) { }
        public bool RemoveFooterView(View v) => true;
        public int HeaderViewsCount => 0;
    }

    public class Spinner : AdapterView<ISpinnerAdapter>
    {
        public Spinner(Context context) : base(context) { }
        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Spinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        public string Prompt { get; set; }
        public int DropDownWidth { get; set; }
        public void SetSelection(int position, bool animate) => SetSelection(position);
    }
}

namespace Android.Database
{
    public abstract class DataSetObserver : Java.Lang.Object
    {
        public virtual void OnChanged() { }
        public virtual void OnInvalidated() { }
    }

    public interface ICursor : IJavaObject, IDisposable
    {
        int Count { get; }
        bool MoveToFirst();
        bool MoveToNext();
        int GetColumnIndex(string columnName);
        int GetColumnIndexOrThrow(string columnName);
        string GetString(int columnIndex);
        long GetLong(int columnIndex);
        int GetInt(int columnIndex);
        void Close();
    }

    /// <summary>The one-row cursor a content resolver gives for a file: its display name and size.</summary>
    public class FileCursor : Java.Lang.Object, ICursor
    {
        private readonly string[] _columns;
        private readonly object[] _row;
        private int _position = -1;
        public FileCursor(Android.Net.Uri uri, string[] projection)
        {
            _columns = projection ?? new[] { Android.Provider.IOpenableColumns.DisplayName, Android.Provider.IOpenableColumns.Size };
            var path = uri?.Path ?? "";
            // Size and name come from the local file at the uri's path, with size 0 if there is no
            // such file. A real content resolver asks the uri's provider instead.
            _row = _columns.Select(c => c == Android.Provider.IOpenableColumns.Size ? (object)(File.Exists(path) ? new FileInfo(path).Length : 0L)
                : c == Android.Provider.IOpenableColumns.DisplayName ? System.IO.Path.GetFileName(path) : path).ToArray();
        }
        public int Count => 1;
        public bool MoveToFirst() { _position = 0; return true; }
        public bool MoveToNext() => ++_position == 0;
        public int GetColumnIndex(string columnName) => Array.IndexOf(_columns, columnName);
        public int GetColumnIndexOrThrow(string columnName) => GetColumnIndex(columnName) is var i && i >= 0 ? i : throw new ArgumentException(columnName);
        public string GetString(int columnIndex) => _row[columnIndex]?.ToString();
        public long GetLong(int columnIndex) => Convert.ToInt64(_row[columnIndex] is string s && !long.TryParse(s, out _) ? 0 : _row[columnIndex]);
        public int GetInt(int columnIndex) => (int)GetLong(columnIndex);
        public void Close() { }
    }
}

namespace Android.Provider
{
    public interface IOpenableColumns
    {
        public const string DisplayName = "_display_name";
        public const string Size = "_size";
    }

    public static class OpenableColumns
    {
        public const string DisplayName = IOpenableColumns.DisplayName;
        public const string Size = IOpenableColumns.Size;
    }

    public static class DocumentsContract
    {
        /// <summary>A document uri names its document after a "document" path segment (content://authority/document/id).</summary>
        public static bool IsDocumentUri(Android.Content.Context context, Android.Net.Uri uri)
        {
            // Only the uri's shape is checked here and the context is unused. Android also
            // requires the authority to belong to a documents provider.
            var segments = uri?.Scheme == "content" ? uri.PathSegments : null;
            return segments != null && (segments.Count == 2 && segments[0] == "document" || segments.Count == 4 && segments[0] == "tree" && segments[2] == "document");
        }

        public static string GetDocumentId(Android.Net.Uri documentUri)
        {
            var segments = documentUri.PathSegments;
            var at = segments.IndexOf("document");
            if (at < 0 || at + 1 >= segments.Count) throw new Java.Lang.IllegalArgumentException("Invalid URI: " + documentUri);
            return segments[at + 1];
        }
    }

    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ActionVideoCapture = "android.media.action.VIDEO_CAPTURE";
        public const string ExtraOutput = "output";
        public static class Images { public static class Media { public static Android.Net.Uri ExternalContentUri => Android.Net.Uri.Parse("content://media/external/images/media"); } }
        public static class Audio { public static class Media { public static Android.Net.Uri ExternalContentUri => Android.Net.Uri.Parse("content://media/external/audio/media"); } }
        public static class Video { public static class Media { public static Android.Net.Uri ExternalContentUri => Android.Net.Uri.Parse("content://media/external/video/media"); } }
    }

    public static class Settings
    {
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
        public const string ActionAppNotificationSettings = "android.settings.APP_NOTIFICATION_SETTINGS";
        public const string ExtraAppPackage = "android.provider.extra.APP_PACKAGE";
        public static class Secure
        {
            public const string AndroidId = "android_id";
            /// <summary>
            /// Returns a fixed string for AndroidId and null for every other name, whereas Android
            /// returns the device's stored setting.
            /// </summary>
            public static string GetString(Android.Content.ContentResolver resolver, string name) => name == AndroidId ? "0000000000000000" : null;
        }
    }
}
