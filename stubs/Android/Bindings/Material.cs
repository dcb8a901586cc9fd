// Stand-in for the Android platform: the Google Material Components binding (buttons, cards,
// tabs). Views keep what is set; tab selection fires its listeners.
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Google.Android.Material.Button
{
    public class MaterialButton : global::Android.Widget.Button
    {
        public MaterialButton(Context context) : base(context) { }
        public MaterialButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// defStyleAttr is dropped here and in the other three-argument constructors, unlike the
        /// Material views, which use it to choose their default style.
        /// </summary>
        public MaterialButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected MaterialButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public Drawable Icon { get; set; }
        public ColorStateList IconTint { get; set; }
        public int IconSize { get; set; }
        public int IconPadding { get; set; }
        public int IconGravity { get; set; }
        public int CornerRadius { get; set; }
        public int StrokeWidth { get; set; }
        public ColorStateList StrokeColor { get; set; }
        public ColorStateList RippleColor { get; set; }
        public void SetIconResource(int iconResourceId) => Icon = iconResourceId == 0 ? null : new Drawable { ResourceId = iconResourceId };
        public void SetIconTintResource(int iconTintResourceId) => IconTint = Context.GetColorStateList(iconTintResourceId);
        public void SetStrokeColorResource(int strokeColorResourceId) => StrokeColor = Context.GetColorStateList(strokeColorResourceId);
        public void SetBackgroundTintList(ColorStateList tint) => BackgroundTintList = tint;
    }
}

namespace Google.Android.Material.FloatingActionButton
{
    public class FloatingActionButton : ImageButton
    {
        public FloatingActionButton(Context context) : base(context) { }
        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public FloatingActionButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected FloatingActionButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>
        /// Show and Hide set the visibility at once; the Material FloatingActionButton animates a
        /// scale and fade first.
        /// </summary>
        public void Show() => Visibility = ViewStates.Visible;
        public void Hide() => Visibility = ViewStates.Gone;
        public ColorStateList BackgroundTintListValue { get => BackgroundTintList; set => BackgroundTintList = value; }
    }
}

namespace Google.Android.Material.Card
{
    /// <summary>
    /// The card derives from FrameLayout here, not from CardView. Radius, CardElevation and the
    /// stroke are only stored, and nothing rounds the corners or draws a shadow.
    /// </summary>
    public class MaterialCardView : FrameLayout
    {
        public MaterialCardView(Context context) : base(context) { }
        public MaterialCardView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public MaterialCardView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected MaterialCardView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public float Radius { get; set; }
        public float CardElevation { get; set; }
        public int StrokeWidth { get; set; }
        public int StrokeColor { get; set; }
        public bool Checkable { get; set; }
        /// <summary>
        /// Checked is stored even when Checkable is false; the Material card ignores a change to
        /// its checked state unless it is checkable.
        /// </summary>
        public bool Checked { get; set; }
        /// <summary>
        /// The color is set as the view's whole background here, rather than as the card's own
        /// background color.
        /// </summary>
        public void SetCardBackgroundColor(int color) => Background = new ColorDrawable(new global::Android.Graphics.Color(color));
        public void SetCardBackgroundColor(ColorStateList color) => SetCardBackgroundColor(color?.DefaultColor ?? 0);
    }
}

namespace Google.Android.Material.Tabs
{
    public class TabLayout : HorizontalScrollView
    {
        public const int ModeScrollable = 0;
        public const int ModeFixed = 1;
        public const int ModeAuto = 2;
        public const int GravityFill = 0;
        public const int GravityCenter = 1;
        private readonly List<Tab> _tabs = new();
        private readonly List<IOnTabSelectedListener> _listeners = new();
        private Tab _selected;
        private AndroidX.ViewPager.Widget.ViewPager _pager;

        public TabLayout(Context context) : base(context) { }
        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public TabLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected TabLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int TabCount => _tabs.Count;
        public int TabMode { get; set; } = ModeFixed;
        public int TabGravity { get; set; }
        public int SelectedTabPosition => _selected?.Position ?? -1;
        public ColorStateList TabTextColors { get; set; }
        public event EventHandler<TabSelectedEventArgs> TabSelected;
        public event EventHandler<TabUnselectedEventArgs> TabUnselected;
        public event EventHandler<TabReselectedEventArgs> TabReselected;

        public Tab NewTab() => new Tab(this);
        public Tab GetTabAt(int index) => index >= 0 && index < _tabs.Count ? _tabs[index] : null;
        public void AddTab(Tab tab) => AddTab(tab, _tabs.Count == 0);
        public void AddTab(Tab tab, bool setSelected) { _tabs.Add(tab); if (setSelected) SelectTab(tab); }
        public void RemoveAllTabs() { _tabs.Clear(); _selected = null; }
        public void AddOnTabSelectedListener(IOnTabSelectedListener listener) => _listeners.Add(listener);
        public void RemoveOnTabSelectedListener(IOnTabSelectedListener listener) => _listeners.Remove(listener);
        public void ClearOnTabSelectedListeners() => _listeners.Clear();
        /// <summary>
        /// These two calls and the two-color SetTabTextColors just below have empty bodies in this
        /// stub; the Material TabLayout redraws its indicator or text colors.
        /// </summary>
        public void SetSelectedTabIndicatorColor(int color) { }
        public void SetSelectedTabIndicatorHeight(int height) { }
        public void SetTabTextColors(int normalColor, int selectedColor) { }
        public void SetTabTextColors(ColorStateList textColor) => TabTextColors = textColor;

        /// <summary>Builds one tab per page of the pager, and keeps tab and page selection in step;
        /// with autoRefresh the tabs are built again when the adapter's pages change.</summary>
        public void SetupWithViewPager(AndroidX.ViewPager.Widget.ViewPager viewPager) => SetupWithViewPager(viewPager, true);
        public void SetupWithViewPager(AndroidX.ViewPager.Widget.ViewPager viewPager, bool autoRefresh)
        {
            _pager = viewPager;
            var adapter = viewPager?.Adapter;
            PopulateFromPager();
            if (adapter == null) return;
            if (autoRefresh) adapter.RegisterDataSetObserver(new PagerObserver(this));
            viewPager.PageSelected += (s, e) => { if (GetTabAt(e.Position) is Tab t && t != _selected) SelectTab(t); };
        }

        private void PopulateFromPager()
        {
            RemoveAllTabs();
            var adapter = _pager?.Adapter;
            if (adapter == null) return;
            for (var i = 0; i < adapter.Count; i++) AddTab(NewTab().SetText(adapter.GetPageTitleFormatted(i)?.ToString()), i == _pager.CurrentItem);
        }

        private class PagerObserver : global::Android.Database.DataSetObserver
        {
            private readonly TabLayout _tabs;
            public PagerObserver(TabLayout tabs) { _tabs = tabs; }
            public override void OnChanged() => _tabs.PopulateFromPager();
        }

        public void SelectTab(Tab tab)
        {
            if (tab == _selected)
            {
                foreach (var l in _listeners.ToList()) l.OnTabReselected(tab);
                TabReselected?.Invoke(this, new TabReselectedEventArgs(tab));
                return;
            }
            var old = _selected;
            _selected = tab;
            if (old != null)
            {
                foreach (var l in _listeners.ToList()) l.OnTabUnselected(old);
                TabUnselected?.Invoke(this, new TabUnselectedEventArgs(old));
            }
            if (tab == null) return;
            foreach (var l in _listeners.ToList()) l.OnTabSelected(tab);
            TabSelected?.Invoke(this, new TabSelectedEventArgs(tab));
            if (_pager != null && _pager.CurrentItem != tab.Position) _pager.CurrentItem = tab.Position;
        }

        public class Tab : Java.Lang.Object
        {
            private readonly TabLayout _parent;
            internal Tab(TabLayout parent) { _parent = parent; View = new TabView(parent.Context) { Tab = this }; }
            public string Text { get; private set; }
            public Java.Lang.ICharSequence TextFormatted => Text == null ? null : new Java.Lang.String(Text);
            public string ContentDescription { get; private set; }
            public global::Android.Views.View CustomView { get; private set; }
            public Drawable Icon { get; private set; }
            public Java.Lang.Object Tag { get; set; }
            public TabView View { get; }
            public int Position => _parent._tabs.IndexOf(this);
            public bool IsSelected => _parent._selected == this;
            /// <summary>As on Android, a tab without a content description is described by its text.</summary>
            public Tab SetText(string text) { if (string.IsNullOrEmpty(ContentDescription)) ContentDescription = text; Text = text; return this; }
            public Tab SetText(int resId) => SetText(_parent.Context.GetString(resId));
            public Tab SetContentDescription(string description) { ContentDescription = description; return this; }
            public Tab SetCustomView(global::Android.Views.View view) { CustomView = view; return this; }
            public Tab SetCustomView(int layoutResId) => SetCustomView(LayoutInflater.From(_parent.Context).Inflate(layoutResId, null, false));
            public Tab SetIcon(int resId) { Icon = new Drawable { ResourceId = resId }; return this; }
            public Tab SetTag(Java.Lang.Object tag) { Tag = tag; return this; }
            public void Select() => _parent.SelectTab(this);
        }

        public class TabView : LinearLayout
        {
            public TabView(Context context) : base(context) { }
            public Tab Tab { get; internal set; }
            public override bool PerformClick() { Tab?.Select(); return base.PerformClick(); }
        }

        public interface IOnTabSelectedListener : IJavaObject
        {
            void OnTabReselected(Tab tab);
            void OnTabSelected(Tab tab);
            void OnTabUnselected(Tab tab);
        }

        public class TabSelectedEventArgs : EventArgs { public TabSelectedEventArgs(Tab tab) { Tab = tab; } public Tab Tab { get; } }
        public class TabUnselectedEventArgs : EventArgs { public TabUnselectedEventArgs(Tab tab) { Tab = tab; } public Tab Tab { get; } }
        public class TabReselectedEventArgs : EventArgs { public TabReselectedEventArgs(Tab tab) { Tab = tab; } public Tab Tab { get; } }
    }
}
