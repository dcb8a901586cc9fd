// Stand-in for the Android platform: the AndroidX AppCompat, Core, ViewPager, SwipeRefreshLayout,
// ConstraintLayout and Browser bindings. Views keep what is set; listeners fire from Perform... calls.
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
        private ActionBar _actionBar;
        public AppCompatActivity() { }
        protected AppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public ActionBar SupportActionBar => _actionBar;
        public AppCompatDelegate Delegate { get; } = new AppCompatDelegate();
        public void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar) => _actionBar = toolbar == null ? null : new ActionBar(toolbar);
        public virtual bool OnSupportNavigateUp() { OnBackPressed(); return true; }
        /// <summary>
        /// Does nothing in this stub, whereas AppCompat invalidates the options menu so that it is
        /// prepared again.
        /// </summary>
        public void SupportInvalidateOptionsMenu() { }
    }

    public class ActionBar : Java.Lang.Object
    {
        internal ActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar) { Toolbar = toolbar; }
        internal AndroidX.AppCompat.Widget.Toolbar Toolbar { get; }
        public string Title { get => Toolbar.Title; set => Toolbar.Title = value; }
        /// <summary>
        /// Kept apart from the toolbar here, so Toolbar.Subtitle never changes; AppCompat's
        /// toolbar-backed action bar passes the subtitle on to the toolbar.
        /// </summary>
        public string Subtitle { get; set; }
        public bool IsShowing { get; private set; } = true;
        public bool DisplayShowTitleEnabled { get; private set; } = true;
        public bool DisplayHomeAsUpEnabled { get; private set; }
        public float Elevation { get; set; }
        public void SetDisplayShowTitleEnabled(bool showTitle) => DisplayShowTitleEnabled = showTitle;
        /// <summary>
        /// Only the flag is stored: unlike AppCompat, the stub never gives the toolbar a navigation
        /// button.
        /// </summary>
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => DisplayHomeAsUpEnabled = showHomeAsUp;
        /// <summary>
        /// These setters ignore their arguments in this stub, while AppCompat changes the home area
        /// of the bar.
        /// </summary>
        public void SetDisplayShowHomeEnabled(bool showHome) { }
        public void SetDisplayShowCustomEnabled(bool showCustom) { }
        public void SetHomeButtonEnabled(bool enabled) { }
        public void SetHomeAsUpIndicator(int resId) { }
        public void SetHomeAsUpIndicator(Drawable indicator) { }
        public void SetHomeActionContentDescription(int resId) { }
        public void SetBackgroundDrawable(Drawable d) => Toolbar.Background = d;
        /// <summary>
        /// Each call adds one more child to the toolbar and does not depend on the show-custom
        /// flag, whereas AppCompat replaces the previous custom view.
        /// </summary>
        public void SetCustomView(View view) => Toolbar.AddView(view);
        public void Show() { IsShowing = true; Toolbar.Visibility = ViewStates.Visible; }
        public void Hide() { IsShowing = false; Toolbar.Visibility = ViewStates.Gone; }
    }

    public class AppCompatDelegate : Java.Lang.Object
    {
        public const int ModeNightNo = 1;
        public const int ModeNightYes = 2;
        public const int ModeNightFollowSystem = -1;
        /// <summary>
        /// Setting this only stores the value here; AppCompat also applies the new mode to running
        /// activities.
        /// </summary>
        public static int DefaultNightMode { get; set; } = ModeNightFollowSystem;
        public static bool CompatVectorFromResourcesEnabled { get; set; }
        /// <summary>
        /// Starts at 0 here, whereas AppCompat starts it at MODE_NIGHT_UNSPECIFIED (-100) and
        /// applies the mode when it is set.
        /// </summary>
        public int LocalNightMode { get; set; }
    }

    public class AlertDialog : AppCompatDialog
    {
        protected AlertDialog(Context context) : base(context) { }
        public string Title { get; private set; }
        public string Message { get; private set; }
        public void SetMessage(string message) => Message = message;
        private readonly Dictionary<int, (string Text, EventHandler<DialogClickEventArgs> Handler)> _buttons = new();
        private readonly Dictionary<int, Button> _buttonViews = new();

        /// <summary>
        /// Makes a Button on first call even before Show and for a button that was never set, and
        /// caches it; in AppCompat the result is null until the dialog is created.
        /// </summary>
        public Button GetButton(int whichButton) => _buttonViews.TryGetValue(whichButton, out var b) ? b : _buttonViews[whichButton] = new Button(Context) { Text = _buttons.TryGetValue(whichButton, out var d) ? d.Text : null };

        /// <summary>The user taps one of the dialog's buttons (-1 positive, -2 negative, -3 neutral).</summary>
        public override void PerformButtonClick(int which)
        {
            if (_buttons.TryGetValue(which, out var button)) button.Handler?.Invoke(this, new DialogClickEventArgs(which));
            Dismiss();
        }

        private string[] _items;
        private EventHandler<DialogClickEventArgs> _itemsHandler;
        public override string ShownTitle => Title;
        public override string ShownMessage => Message;
        public override IReadOnlyDictionary<int, string> ShownButtons => _buttons.ToDictionary(b => b.Key, b => b.Value.Text);
        public override IReadOnlyList<string> ShownItems => _items ?? Array.Empty<string>();
        public override void PerformItemClick(int index)
        {
            _itemsHandler?.Invoke(this, new DialogClickEventArgs(index));
            Dismiss();
        }

        public class Builder : Java.Lang.Object
        {
            private readonly AlertDialog _dialog;
            public Builder(Context context) { _dialog = new AlertDialog(context); }
            /// <summary>
            /// The theme is ignored here.
            /// </summary>
            public Builder(Context context, int themeResId) : this(context) { }
            public Context Context => _dialog.Context;
            public Builder SetTitle(string title) { _dialog.Title = title; return this; }
            public Builder SetTitle(int titleId) => SetTitle(_dialog.Context.GetString(titleId));
            public Builder SetMessage(string message) { _dialog.Message = message; return this; }
            public Builder SetMessage(int messageId) => SetMessage(_dialog.Context.GetString(messageId));
            public Builder SetCancelable(bool cancelable) { _dialog.SetCancelable(cancelable); return this; }
            public Builder SetView(View view) { _dialog.SetContentView(view); return this; }
            public Builder SetView(int layoutResId) { _dialog.SetContentView(layoutResId); return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { _dialog._buttons[(int)DialogButtonType.Positive] = (text, handler); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { _dialog._buttons[(int)DialogButtonType.Negative] = (text, handler); return this; }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { _dialog._buttons[(int)DialogButtonType.Neutral] = (text, handler); return this; }
            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetPositiveButton(_dialog.Context.GetString(textId), handler);
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNegativeButton(_dialog.Context.GetString(textId), handler);
            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { _dialog._items = items; _dialog._itemsHandler = handler; return this; }
            /// <summary>
            /// Each call adds another listener to DismissEvent, while AppCompat keeps only the last
            /// listener set.
            /// </summary>
            public Builder SetOnDismissListener(IDialogInterfaceOnDismissListener listener) { _dialog.DismissEvent += (s, e) => listener.OnDismiss(_dialog); return this; }
            /// <summary>
            /// Returns the same dialog on every call, whereas AppCompat builds a new AlertDialog
            /// each time.
            /// </summary>
            public AlertDialog Create() => _dialog;
            public AlertDialog Show() { _dialog.Show(); return _dialog; }
        }
    }

    public class AppCompatDialog : Android.App.Dialog
    {
        public AppCompatDialog(Context context) : base(context) { }
        public AppCompatDialog(Context context, int theme) : base(context) { }
        public bool SupportRequestWindowFeature(int featureId) => true;
    }

    public class AppCompatDialogFragment : AndroidX.Fragment.App.DialogFragment { }
}

namespace Android.Content
{
    public interface IDialogInterfaceOnDismissListener : IJavaObject { void OnDismiss(Android.App.IDialogInterface dialog); }
    public interface IDialogInterfaceOnClickListener : IJavaObject { void OnClick(Android.App.IDialogInterface dialog, int which); }
}

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Toolbar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected Toolbar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public IMenu Menu { get; } = new Android.Views.Menu();
        public Drawable NavigationIcon { get; set; }
        public string NavigationContentDescription { get; set; }
        public event EventHandler<NavigationClickEventArgs> NavigationClick;
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
        public void SetTitleTextColor(Color color) { }
        public void SetNavigationIcon(int resId) => NavigationIcon = new Drawable { ResourceId = resId };
        public void SetNavigationOnClickListener(View.IOnClickListener listener) => _navigationListener = listener;
        private View.IOnClickListener _navigationListener;
        public void SetContentInsetsAbsolute(int contentInsetLeft, int contentInsetRight) { }
        public void InflateMenu(int resId) => new MenuInflater().Inflate(resId, Menu);
        /// <summary>The user taps the navigation (up) button.</summary>
        public void PerformNavigationClick() { _navigationListener?.OnClick(this); NavigationClick?.Invoke(this, new NavigationClickEventArgs()); }
        public void PerformMenuItemClick(IMenuItem item) => MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(item));
        public class NavigationClickEventArgs : EventArgs { }
        public class MenuItemClickEventArgs : EventArgs { public MenuItemClickEventArgs(IMenuItem item) { Item = item; } public IMenuItem Item { get; } public bool Handled { get; set; } = true; }
    }

    public class AppCompatTextView : TextView
    {
        public AppCompatTextView(Context context) : base(context) { }
        public AppCompatTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected AppCompatTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class AppCompatEditText : EditText
    {
        public AppCompatEditText(Context context) : base(context) { }
        public AppCompatEditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected AppCompatEditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class AppCompatAutoCompleteTextView : AutoCompleteTextView
    {
        public AppCompatAutoCompleteTextView(Context context) : base(context) { }
        public AppCompatAutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatAutoCompleteTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
    }

    public class AppCompatButton : Button
    {
        public AppCompatButton(Context context) : base(context) { }
        public AppCompatButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected AppCompatButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class AppCompatImageView : ImageView
    {
        public AppCompatImageView(Context context) : base(context) { }
        public AppCompatImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected AppCompatImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class AppCompatImageButton : ImageButton
    {
        public AppCompatImageButton(Context context) : base(context) { }
        public AppCompatImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatImageButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
    }

    public class AppCompatCheckBox : CheckBox
    {
        public AppCompatCheckBox(Context context) : base(context) { }
        public AppCompatCheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatCheckBox(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected AppCompatCheckBox(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class AppCompatRadioButton : RadioButton
    {
        public AppCompatRadioButton(Context context) : base(context) { }
        public AppCompatRadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatRadioButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
    }

    public class SwitchCompat : CompoundButton
    {
        public SwitchCompat(Context context) : base(context) { }
        public SwitchCompat(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public SwitchCompat(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected SwitchCompat(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public ColorStateList ThumbTintList { get; set; }
        public ColorStateList TrackTintList { get; set; }
        public Drawable ThumbDrawable { get; set; }
        public Drawable TrackDrawable { get; set; }
    }

    public class AppCompatSpinner : Spinner
    {
        public AppCompatSpinner(Context context) : base(context) { }
        public AppCompatSpinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class LinearLayoutCompat : LinearLayout
    {
        public LinearLayoutCompat(Context context) : base(context) { }
        public LinearLayoutCompat(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class SearchView : LinearLayoutCompat
    {
        public SearchView(Context context) : base(context) { }
        public SearchView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public string Query { get; private set; } = "";
        public string QueryHint { get; set; }
        public bool Iconified { get; set; } = true;
        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;
        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;
        public void SetQuery(string query, bool submit)
        {
            Query = query ?? "";
            // Raised on every call, even when the text has not changed; AppCompat's SearchView
            // reports only a changed query text.
            QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(true, Query));
            // Raised even for an empty or blank query, which AppCompat does not submit.
            if (submit) QueryTextSubmit?.Invoke(this, new QueryTextSubmitEventArgs(true, Query));
        }
        public class QueryTextChangeEventArgs : EventArgs { public QueryTextChangeEventArgs(bool handled, string newText) { Handled = handled; NewText = newText; } public bool Handled { get; set; } public string NewText { get; } }
        public class QueryTextSubmitEventArgs : EventArgs { public QueryTextSubmitEventArgs(bool handled, string query) { Handled = handled; Query = query; } public bool Handled { get; set; } public string Query { get; } }
    }

    public class ListPopupWindow : Android.Widget.ListPopupWindow
    {
        public ListPopupWindow(Context context) : base(context) { }
        public ListPopupWindow(Context context, IAttributeSet attrs) : base(context) { }
    }

    public class PopupMenu : Android.Widget.PopupMenu
    {
        public PopupMenu(Context context, View anchor) : base(context, anchor) { }
    }

    public class TooltipCompat
    {
        public static void SetTooltipText(View view, string tooltipText) => view.TooltipText = tooltipText;
    }
}

namespace AndroidX.AppCompat.Content.Res
{
    public static class AppCompatResources
    {
        public static Drawable GetDrawable(Context context, int resId) => context.GetDrawable(resId);
        public static ColorStateList GetColorStateList(Context context, int resId) => context.GetColorStateList(resId);
    }
}

namespace AndroidX.ViewPager.Widget
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1;
        public const int PositionNone = -2;
        private readonly List<Android.Database.DataSetObserver> _observers = new();
        public abstract int Count { get; }
        public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);
        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => throw new Java.Lang.RuntimeException("Required method instantiateItem was not overridden");
        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) { }
        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;
        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;
        public virtual float GetPageWidth(int position) => 1f;
        public virtual void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object) { }
        public virtual IParcelable SaveState() => null;
        public virtual void RestoreState(IParcelable state, Java.Lang.ClassLoader loader) { }
        public virtual void StartUpdate(ViewGroup container) { }
        public virtual void FinishUpdate(ViewGroup container) { }
        public void RegisterDataSetObserver(Android.Database.DataSetObserver observer) => _observers.Add(observer);
        public void UnregisterDataSetObserver(Android.Database.DataSetObserver observer) => _observers.Remove(observer);
        public virtual void NotifyDataSetChanged() { foreach (var o in _observers.ToList()) o.OnChanged(); }
    }

    /// <summary>Shows one page at a time: the current page and its neighbours are instantiated through the adapter.</summary>
    public class ViewPager : ViewGroup
    {
        private PagerAdapter _adapter;
        private int _currentItem;
        private readonly Dictionary<int, Java.Lang.Object> _items = new();
        private readonly List<IOnPageChangeListener> _listeners = new();
        private Observer _observer;

        public ViewPager(Context context) : base(context) { }
        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// Values below 1 are kept as given here, so 0 keeps only the current page; ViewPager
        /// raises any value below 1 to 1.
        /// </summary>
        public int OffscreenPageLimit { get; set; } = 1;
        public int PageMargin { get; set; }
        public event EventHandler<PageSelectedEventArgs> PageSelected;
        public event EventHandler<PageScrolledEventArgs> PageScrolled;
        public event EventHandler<PageScrollStateChangedEventArgs> PageScrollStateChanged;

        public PagerAdapter Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter != null)
                {
                    foreach (var kv in _items) _adapter.DestroyItem(this, kv.Key, kv.Value);
                    _items.Clear();
                    if (_observer != null) _adapter.UnregisterDataSetObserver(_observer);
                }
                _adapter = value;
                _currentItem = 0;
                if (_adapter != null) _adapter.RegisterDataSetObserver(_observer ??= new Observer(this));
                if (!_firstLayout) Populate();
            }
        }

        /// <summary>As on Android, a new pager makes its pages at its first layout, not before.</summary>
        private bool _firstLayout = true;

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            base.OnLayout(changed, left, top, right, bottom);
            if (!_firstLayout) return;
            _firstLayout = false;
            Populate();
        }

        public int CurrentItem { get => _currentItem; set => SetCurrentItem(value, true); }

        /// <summary>
        /// smoothScroll is ignored and no scroll events are raised; PageScrolled and
        /// PageScrollStateChanged never fire in this stub.
        /// </summary>
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (_adapter == null || _adapter.Count == 0) return;
            item = Math.Clamp(item, 0, _adapter.Count - 1);
            var changed = item != _currentItem;
            _currentItem = item;
            if (!_firstLayout) Populate();
            if (!changed) return;
            foreach (var l in _listeners.ToList()) l.OnPageSelected(item);
            PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
        }

        private void Populate()
        {
            if (_adapter == null) return;
            _adapter.StartUpdate(this);
            for (var i = 0; i < _adapter.Count; i++)
            {
                var keep = Math.Abs(i - _currentItem) <= OffscreenPageLimit;
                if (keep && !_items.ContainsKey(i)) _items[i] = _adapter.InstantiateItem(this, i);
                else if (!keep && _items.TryGetValue(i, out var gone)) { _adapter.DestroyItem(this, i, gone); _items.Remove(i); }
            }
            foreach (var stale in _items.Keys.Where(k => k >= _adapter.Count).ToList()) { _adapter.DestroyItem(this, stale, _items[stale]); _items.Remove(stale); }
            if (_items.TryGetValue(_currentItem, out var current)) _adapter.SetPrimaryItem(this, _currentItem, current);
            _adapter.FinishUpdate(this);
        }

        /// <summary>True for the view of the page on screen; its neighbours are kept but not seen.</summary>
        public bool IsCurrentPage(View child) => _adapter != null && _items.TryGetValue(_currentItem, out var page) && _adapter.IsViewFromObject(child, page);

        public void AddOnPageChangeListener(IOnPageChangeListener listener) => _listeners.Add(listener);
        public void RemoveOnPageChangeListener(IOnPageChangeListener listener) => _listeners.Remove(listener);
        public void ClearOnPageChangeListeners() => _listeners.Clear();
        /// <summary>
        /// The transformer is dropped here, whereas ViewPager calls it for each page as the pages
        /// scroll.
        /// </summary>
        public void SetPageTransformer(bool reverseDrawingOrder, IPageTransformer transformer) { }

        private class Observer : Android.Database.DataSetObserver
        {
            private readonly ViewPager _pager;
            public Observer(ViewPager pager) { _pager = pager; }
            public override void OnChanged()
            {
                if (_pager._firstLayout) return;
                foreach (var kv in _pager._items.ToList())
                    if (_pager._adapter.GetItemPosition(kv.Value) == PagerAdapter.PositionNone) { _pager._adapter.DestroyItem(_pager, kv.Key, kv.Value); _pager._items.Remove(kv.Key); }
                _pager.Populate();
            }
        }

        public interface IOnPageChangeListener : IJavaObject
        {
            void OnPageScrollStateChanged(int state);
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageSelected(int position);
        }

        public interface IPageTransformer : IJavaObject { void TransformPage(View page, float position); }

        public class SimpleOnPageChangeListener : Java.Lang.Object, IOnPageChangeListener
        {
            public virtual void OnPageScrollStateChanged(int state) { }
            public virtual void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels) { }
            public virtual void OnPageSelected(int position) { }
        }

        public class PageSelectedEventArgs : EventArgs { public PageSelectedEventArgs(int position) { Position = position; } public int Position { get; } }
        public class PageScrolledEventArgs : EventArgs { public int Position { get; set; } public float PositionOffset { get; set; } public int PositionOffsetPixels { get; set; } }
        public class PageScrollStateChangedEventArgs : EventArgs { public int State { get; set; } }
    }
}

namespace Java.Lang
{
    public class ClassLoader : Object { }
}

namespace AndroidX.SwipeRefreshLayout.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        private bool _refreshing;
        private IOnRefreshListener _listener;
        public SwipeRefreshLayout(Context context) : base(context) { }
        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected SwipeRefreshLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public bool Refreshing { get => _refreshing; set => _refreshing = value; }
        public event EventHandler Refresh;
        public void SetOnRefreshListener(IOnRefreshListener listener) => _listener = listener;
        public void SetColorSchemeResources(params int[] colorResIds) { }
        public void SetColorSchemeColors(params int[] colors) { }
        public void SetProgressBackgroundColorSchemeResource(int colorRes) { }
        public void SetProgressViewOffset(bool scale, int start, int end) { }
        /// <summary>The user pulls the list down to refresh it.</summary>
        public void PerformRefresh()
        {
            if (!Enabled) return;
            _refreshing = true;
            _listener?.OnRefresh();
            Refresh?.Invoke(this, EventArgs.Empty);
        }
        public interface IOnRefreshListener : IJavaObject { void OnRefresh(); }
    }
}

namespace AndroidX.ConstraintLayout.Widget
{
    public class ConstraintLayout : ViewGroup
    {
        public ConstraintLayout(Context context) : base(context) { }
        public ConstraintLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ConstraintLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        public ConstraintLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs) { }
        public int MinWidth { get; set; }
        public int MinHeight { get; set; }
        public int MaxWidth { get; set; } = int.MaxValue;
        public int MaxHeight { get; set; } = int.MaxValue;
        protected ConstraintLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public int TopToTop { get; set; } = -1;
            public int TopToBottom { get; set; } = -1;
            public int BottomToBottom { get; set; } = -1;
            public int BottomToTop { get; set; } = -1;
            public int StartToStart { get; set; } = -1;
            public int StartToEnd { get; set; } = -1;
            public int EndToEnd { get; set; } = -1;
            public int EndToStart { get; set; } = -1;
            public float HorizontalBias { get; set; } = 0.5f;
            public float VerticalBias { get; set; } = 0.5f;
            public string DimensionRatio { get; set; }
        }
    }

    /// <summary>Constraints kept per view id, applied to a layout's children's LayoutParams.</summary>
    public class ConstraintSet : Java.Lang.Object
    {
        public const int ParentId = 0;
        public const int Left = 1, Right = 2, Top = 3, Bottom = 4, Baseline = 5, Start = 6, End = 7;
        private readonly Dictionary<int, List<(int Side, int EndId, int EndSide)>> _connections = new();
        private readonly Dictionary<int, ViewStates> _visibility = new();
        /// <summary>
        /// Copies nothing in this stub, unlike ConstraintSet, which copies every child's
        /// constraints. ApplyTo therefore sets only what was connected or given a visibility
        /// afterwards.
        /// </summary>
        public void Clone(ConstraintLayout constraintLayout) { }
        public void Connect(int startId, int startSide, int endId, int endSide) => Connect(startId, startSide, endId, endSide, 0);
        /// <summary>
        /// The margin is dropped here, whereas ConstraintSet applies it to the view's layout
        /// params.
        /// </summary>
        public void Connect(int startId, int startSide, int endId, int endSide, int margin)
        {
            if (!_connections.TryGetValue(startId, out var list)) _connections[startId] = list = new();
            list.RemoveAll(c => c.Side == startSide);
            list.Add((startSide, endId, endSide));
        }
        /// <summary>
        /// Only forgets the connection, so ApplyTo leaves that side of the LayoutParams as it was;
        /// ConstraintSet resets a cleared side to unset (-1).
        /// </summary>
        public void Clear(int viewId, int anchor) { if (_connections.TryGetValue(viewId, out var list)) list.RemoveAll(c => c.Side == anchor); }
        public void SetVisibility(int viewId, ViewStates visibility) => _visibility[viewId] = visibility;
        public void ApplyTo(ConstraintLayout constraintLayout)
        {
            foreach (var (id, visibility) in _visibility) if (constraintLayout.FindViewById(id) is View v) v.Visibility = visibility;
            foreach (var (id, list) in _connections)
            {
                if (constraintLayout.FindViewById(id)?.LayoutParameters is not ConstraintLayout.LayoutParams p) continue;
                // Pairs not listed, such as Left, Right or Baseline ones, are skipped without
                // effect here; ConstraintSet maps those as well.
                foreach (var (side, endId, endSide) in list)
                    switch ((side, endSide))
                    {
                        case (Top, Top): p.TopToTop = endId; break;
                        case (Top, Bottom): p.TopToBottom = endId; break;
                        case (Bottom, Bottom): p.BottomToBottom = endId; break;
                        case (Bottom, Top): p.BottomToTop = endId; break;
                        case (Start, Start): p.StartToStart = endId; break;
                        case (Start, End): p.StartToEnd = endId; break;
                        case (End, End): p.EndToEnd = endId; break;
                        case (End, Start): p.EndToStart = endId; break;
                    }
            }
        }
    }

    public class Guideline : View
    {
        public Guideline(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// The ratio is ignored in this stub.
        /// </summary>
        public void SetGuidelinePercent(float ratio) { }
    }

    public class Group : View
    {
        public Group(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace AndroidX.Browser.CustomTabs
{
    public class CustomTabsIntent : Java.Lang.Object
    {
        private CustomTabsIntent(Intent intent) { Intent = intent; }
        public Intent Intent { get; }
        /// <summary>Opens the page in the browser: an intent that leaves the app.</summary>
        public void LaunchUrl(Context context, Android.Net.Uri url) { Intent.SetData(url); context.StartActivity(Intent); }

        public class Builder : Java.Lang.Object
        {
            private readonly Intent _intent = new Intent(Intent.ActionView);
            public Builder() { }
            /// <summary>
            /// These builder setters ignore their arguments here, whereas CustomTabsIntent.Builder
            /// puts them into the intent's extras, so the built intent carries only ActionView.
            /// </summary>
            public Builder SetShowTitle(bool showTitle) => this;
            public Builder SetToolbarColor(int color) => this;
            public Builder SetUrlBarHidingEnabled(bool enabled) => this;
            public Builder SetShareState(int shareState) => this;
            public Builder SetDefaultColorSchemeParams(CustomTabColorSchemeParams @params) => this;
            public CustomTabsIntent Build() => new CustomTabsIntent(_intent);
        }
    }

    public class CustomTabColorSchemeParams : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            public Builder SetToolbarColor(int color) => this;
            public CustomTabColorSchemeParams Build() => new CustomTabColorSchemeParams();
        }
    }
}
