// Stand-in for the Android platform: android.view. Views keep what is set on them; listeners and
// events are stored and fired by the Perform... calls; LayoutInflater builds the view tree from the
// app's layout XML and FindViewById finds views in it.
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    /// <summary>
    /// Imitates android.view off a device: views, view groups and windows keep what is set on them,
    /// listeners fire only through the Perform and Dispatch calls, and LayoutInflater builds view
    /// trees from layout XML by matching element names, lower-cased, against the full or registered
    /// names of the non-abstract View types in the loaded assemblies. Drawing, measuring, insets
    /// and animation give fixed or immediate results.
    /// </summary>
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    public enum ImportantForAccessibility { Auto = 0, Yes = 1, No = 2, NoHideDescendants = 4 }
    public enum ImportantForAutofill { Auto = 0, Yes = 1, No = 2, YesExcludeDescendants = 4, NoExcludeDescendants = 8 }
    public enum LayoutDirection { Ltr = 0, Rtl = 1, Inherit = 2, Locale = 3 }
    public enum TextAlignment { Inherit = 0, Gravity = 1, TextStart = 2, TextEnd = 3, Center = 4, ViewStart = 5, ViewEnd = 6 }
    public enum DescendantFocusability { BeforeDescendants = 0x20000, AfterDescendants = 0x40000, BlockDescendants = 0x60000 }
    public enum FocusSearchDirection { Backward = 1, Forward = 2, Left = 17, Up = 33, Right = 66, Down = 130 }
    public enum WindowFeatures { NoTitle = 1 }
    public enum MeasureSpecMode { Unspecified = 0, Exactly = 0x40000000, AtMost = unchecked((int)0x80000000) }
    public enum DragAction { Started = 1, Location = 2, Drop = 3, Ended = 4, Entered = 5, Exited = 6 }
    public enum KeyEventActions { Down = 0, Up = 1, Multiple = 2 }
    public enum FeedbackConstants { LongPress = 0, VirtualKey = 1, KeyboardTap = 3, ContextClick = 6 }
    public enum ScrollAxis { None = 0, Horizontal = 1, Vertical = 2 }
    public enum OverScrollMode { Always = 0, IfContentScrolls = 1, Never = 2 }
    public enum LayerType { None = 0, Software = 1, Hardware = 2 }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0, Left = 3, Right = 5, Top = 48, Bottom = 80, CenterVertical = 16, CenterHorizontal = 1,
        Center = 17, Start = 8388611, End = 8388613, FillVertical = 112, FillHorizontal = 7, Fill = 119,
    }

    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 0x80, Fullscreen = 0x400, LayoutNoLimits = 0x200, Secure = 0x2000,
        TranslucentStatus = 0x04000000, TranslucentNavigation = 0x08000000, DrawsSystemBarBackgrounds = unchecked((int)0x80000000),
    }

    [Flags]
    public enum SoftInput { StateUnspecified = 0, StateUnchanged = 1, StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4, StateAlwaysVisible = 5, AdjustResize = 0x10, AdjustPan = 0x20, AdjustNothing = 0x30 }

    [Flags]
    public enum SystemUiFlags { Visible = 0, LowProfile = 1, HideNavigation = 2, Fullscreen = 4, LayoutStable = 0x100, LayoutHideNavigation = 0x200, LayoutFullscreen = 0x400, ImmersiveSticky = 0x1000, LightStatusBar = 0x2000 }

    [Flags]
    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, Outside = 4, PointerDown = 5, PointerUp = 6, Scroll = 8, Mask = 0xFF }

    public enum Keycode { Unknown = 0, Back = 4, Del = 67, Enter = 66, Tab = 61, Space = 62, VolumeUp = 24, VolumeDown = 25, DpadUp = 19, DpadDown = 20, Menu = 82, Search = 84 }

    public class MotionEvent : Java.Lang.Object
    {
        private MotionEvent() { }
        public MotionEventActions Action { get; private set; }
        public MotionEventActions ActionMasked => Action & MotionEventActions.Mask;
        public float RawX { get; private set; }
        public float RawY { get; private set; }
        public int PointerCount { get; private set; } = 1;
        public long EventTime { get; private set; }
        public long DownTime { get; private set; }
        /// <summary>
        /// GetX and GetY give the raw screen position for every pointer index; on Android GetX and
        /// GetY are relative to the view that gets the event, and each pointer has its own
        /// coordinates.
        /// </summary>
        public float GetX() => RawX;
        public float GetY() => RawY;
        public float GetX(int pointerIndex) => RawX;
        public float GetY(int pointerIndex) => RawY;
        public float GetRawX(int pointerIndex) => RawX;
        public float GetRawY(int pointerIndex) => RawY;
        public int GetPointerId(int pointerIndex) => pointerIndex;
        public int FindPointerIndex(int pointerId) => pointerId;
        public void SetLocation(float x, float y) { RawX = x; RawY = y; }
        public void Recycle() { }
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) =>
            new MotionEvent { DownTime = downTime, EventTime = eventTime, Action = action, RawX = x, RawY = y };
        public static MotionEvent Obtain(MotionEvent other) => Obtain(other.DownTime, other.EventTime, other.Action, other.RawX, other.RawY, 0);
    }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
        /// <summary>
        /// Always 0 here; Android counts the repeats while a key is held down.
        /// </summary>
        public int RepeatCount => 0;
    }

    public class DragEvent : Java.Lang.Object
    {
        public DragEvent(DragAction action, float x, float y, Java.Lang.Object localState, ClipData clipData = null)
        {
            Action = action; X = x; Y = y; LocalState = localState; ClipData = clipData;
            ClipDescription = clipData == null ? null : new ClipDescription(clipData.Label);
        }
        public ClipData ClipData { get; }
        public ClipDescription ClipDescription { get; }
        public DragAction Action { get; }
        public float X { get; }
        public float Y { get; }
        public Java.Lang.Object LocalState { get; }
        public bool Result { get; set; }
        public float GetX() => X;
        public float GetY() => Y;
    }

    public interface IViewParent : IJavaObject
    {
        IViewParent Parent { get; }
        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
        void RequestLayout();
    }

    public interface IMenu : IJavaObject
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem Add(string title);
        IMenuItem FindItem(int id);
        IMenuItem GetItem(int index);
        int Size();
        void Clear();
        void RemoveItem(int id);
    }

    public interface IMenuItem : IJavaObject
    {
        int ItemId { get; }
        int Order { get; }
        string TitleFormatted { get; }
        bool IsVisible { get; }
        bool IsChecked { get; }
        bool IsEnabled { get; }
        IMenuItem SetTitle(string title);
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetIcon(Drawable icon);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetChecked(bool isChecked);
        IMenuItem SetEnabled(bool enabled);
        IMenuItem SetActionView(View view);
        View ActionView { get; }
        Drawable Icon { get; }
    }

    public class Menu : Java.Lang.Object, IMenu
    {
        private readonly List<MenuItem> _items = new List<MenuItem>();
        public IMenuItem Add(int groupId, int itemId, int order, string title) { var item = new MenuItem(itemId, order, title); _items.Add(item); return item; }
        public IMenuItem Add(string title) => Add(0, 0, 0, title);
        public IMenuItem FindItem(int id) => _items.FirstOrDefault(i => i.ItemId == id);
        public IMenuItem GetItem(int index) => _items[index];
        public int Size() => _items.Count;
        public void Clear() => _items.Clear();
        public void RemoveItem(int id) => _items.RemoveAll(i => i.ItemId == id);
        /// <summary>
        /// Only top-level item elements are read, with their id, title and visibility; Android also
        /// inflates items inside group elements, submenus and attributes such as icons.
        /// </summary>
        internal void Load(XElement root)
        {
            foreach (var element in root.Elements().Where(e => e.Name.LocalName == "item"))
            {
                var id = ResourceTable.IdOfReference((string)element.Attribute(ResourceTable.AndroidNs + "id"));
                var item = (MenuItem)Add(0, id, _items.Count, ResourceTable.Resolve((string)element.Attribute(ResourceTable.AndroidNs + "title")));
                item.SetVisible((string)element.Attribute(ResourceTable.AndroidNs + "visible") != "false");
            }
        }
    }

    public class MenuItem : Java.Lang.Object, IMenuItem
    {
        public MenuItem(int itemId, int order, string title) { ItemId = itemId; Order = order; TitleFormatted = title; }
        public int ItemId { get; }
        public int Order { get; }
        public string TitleFormatted { get; private set; }
        public bool IsVisible { get; private set; } = true;
        public bool IsChecked { get; private set; }
        public bool IsEnabled { get; private set; } = true;
        public View ActionView { get; private set; }
        public Drawable Icon { get; private set; }
        public IMenuItem SetTitle(string title) { TitleFormatted = title; return this; }
        public IMenuItem SetIcon(int iconRes) { Icon = new Drawable { ResourceId = iconRes }; return this; }
        public IMenuItem SetIcon(Drawable icon) { Icon = icon; return this; }
        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public IMenuItem SetChecked(bool isChecked) { IsChecked = isChecked; return this; }
        public IMenuItem SetEnabled(bool enabled) { IsEnabled = enabled; return this; }
        public IMenuItem SetActionView(View view) { ActionView = view; return this; }
    }

    public interface IMenuInflater : IJavaObject
    {
        void Inflate(int menuRes, IMenu menu);
    }

    public class MenuInflater : Java.Lang.Object, IMenuInflater
    {
        public void Inflate(int menuRes, IMenu menu)
        {
            var xml = ResourceTable.LoadXml(menuRes);
            if (xml?.Root != null && menu is Menu m) m.Load(xml.Root);
        }
    }

    /// <summary>The attributes of one element of a layout XML file.</summary>
    public class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
        private readonly XElement _element;
        public XmlAttributeSet(XElement element) { _element = element; }
        internal XElement Element => _element;
        public int AttributeCount => _element.Attributes().Count(a => !a.IsNamespaceDeclaration);
        public string GetAttributeName(int index) => _element.Attributes().Where(a => !a.IsNamespaceDeclaration).ElementAt(index).Name.LocalName;
        public string GetAttributeValue(int index) => _element.Attributes().Where(a => !a.IsNamespaceDeclaration).ElementAt(index).Value;
        public string GetAttributeValue(string namespaceUri, string name) =>
            (string)_element.Attributes().FirstOrDefault(a => a.Name.LocalName == name && (namespaceUri == null || a.Name.NamespaceName == namespaceUri));
        public int GetAttributeResourceValue(string namespaceUri, string attribute, int defaultValue)
        {
            var id = ResourceTable.IdOfReference(GetAttributeValue(namespaceUri, attribute));
            return id == 0 ? defaultValue : id;
        }
        public bool GetAttributeBooleanValue(string namespaceUri, string attribute, bool defaultValue)
        {
            var value = GetAttributeValue(namespaceUri, attribute);
            return value == null ? defaultValue : value == "true";
        }
        internal string Android(string name) => GetAttributeValue(ResourceTable.AndroidNs.NamespaceName, name);

        /// <summary>A styleable array's attributes (attr ids) as a TypedArray, by their names on the element.</summary>
        public TypedArray Obtain(int[] attrs)
        {
            var values = new Dictionary<int, string>();
            for (var i = 0; i < (attrs?.Length ?? 0); i++)
            {
                var name = ResourceTable.NameOf(attrs[i]).Name;
                if (name == null) continue;
                if (name.StartsWith("android_")) name = name.Substring("android_".Length);
                var value = GetAttributeValue(null, name);
                if (value != null) values[i] = value;
            }
            return new TypedArray(values);
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        private static readonly Lazy<Dictionary<string, Type>> ViewTypes = new Lazy<Dictionary<string, Type>>(FindViewTypes);

        public LayoutInflater(Context context) { Context = context; }
        public Context Context { get; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);
        public static LayoutInflater FromContext(Context context) => new LayoutInflater(context);

        private static Dictionary<string, Type> FindViewTypes()
        {
            var types = new Dictionary<string, Type>();
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] all;
                try { all = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(t => t != null).ToArray(); }
                foreach (var type in all.Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition))
                {
                    types.TryAdd(type.FullName.Replace('+', '.').ToLowerInvariant(), type);
                    var register = type.GetCustomAttribute<RegisterAttribute>(false);
                    if (register != null) types.TryAdd(register.Name.Replace('/', '.').Replace('$', '.').ToLowerInvariant(), type);
                }
            }
            return types;
        }

        internal static Type ViewType(string elementName)
        {
            var name = elementName.ToLowerInvariant();
            var types = ViewTypes.Value;
            foreach (var candidate in new[] { name, "android.widget." + name, "android.views." + name, "android.webkit." + name,
                         name.StartsWith("com.") ? name.Substring(4) : null, name.Replace(".view.", ".views.") })
                if (candidate != null && types.TryGetValue(candidate, out var type)) return type;
            return null;
        }

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var xml = ResourceTable.LoadXml(resource);
            if (xml?.Root == null)
                throw new Resources.NotFoundException("Layout resource ID #0x" + resource.ToString("x"));
            return Inflate(xml.Root, root, attachToRoot);
        }

        private View Inflate(XElement element, ViewGroup root, bool attachToRoot)
        {
            if (element.Name.LocalName == "merge")
            {
                foreach (var child in element.Elements()) AddChild(root, child);
                // Without a root this gives null, and with one the children are added even when
                // attachToRoot is false; Android throws an InflateException unless a root is given
                // with attachToRoot true.
                return root;
            }
            var view = CreateView(element);
            // Without a root the view still gets layout params read from its XML; Android leaves
            // them null in that case.
            var layoutParams = root?.GenerateLayoutParams(new XmlAttributeSet(element)) ?? ViewGroup.LayoutParams.From(new XmlAttributeSet(element), Context);
            if (attachToRoot && root != null)
            {
                root.AddView(view, layoutParams);
                return root;
            }
            view.LayoutParameters = layoutParams;
            return view;
        }

        private void AddChild(ViewGroup parent, XElement element)
        {
            if (parent == null) return;
            // Only the included layout and the include element's id are used; Android also applies
            // the layout size and visibility given on the include element.
            if (element.Name.LocalName == "include")
            {
                var layout = ResourceTable.IdOfReference((string)element.Attribute("layout"));
                var included = Inflate(layout, parent, false);
                var id = ResourceTable.IdOfReference((string)element.Attribute(ResourceTable.AndroidNs + "id"));
                if (id != 0) included.Id = id;
                parent.AddView(included);
                return;
            }
            // Dropped here; Android asks the enclosing view to take focus.
            if (element.Name.LocalName == "requestFocus") return;
            Inflate(element, parent, true);
        }

        private View CreateView(XElement element)
        {
            var attrs = new XmlAttributeSet(element);
            var localName = element.Name.LocalName;
            if (localName == "view") localName = (string)element.Attribute("class") ?? "View";
            // An element that names no known type becomes an empty UnknownView container; Android
            // throws an InflateException for a class it cannot find.
            var type = localName == "fragment" || localName.EndsWith("FragmentContainerView") ? typeof(FragmentContainer) : ViewType(localName) ?? typeof(UnknownView);
            var view = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) }) != null
                ? (View)Activator.CreateInstance(type, Context, attrs)
                : (View)Activator.CreateInstance(type, Context);
            if (view is ViewGroup group)
                foreach (var child in element.Elements()) AddChild(group, child);
            view.OnFinishInflateInternal();
            return view;
        }
    }

    /// <summary>A placeholder that inflates its layout in its place when asked.</summary>
    public class ViewStub : View
    {
        public ViewStub(Context context) : base(context) { Visibility = ViewStates.Gone; }
        /// <summary>
        /// Visibility here comes from the XML like any view's; Android's ViewStub is always gone,
        /// whatever the XML says.
        /// </summary>
        public ViewStub(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            LayoutResource = ResourceTable.IdOfReference((attrs as XmlAttributeSet)?.GetAttributeValue(null, "layout"));
            InflatedId = ResourceTable.IdOfReference((attrs as XmlAttributeSet)?.Android("inflatedId"));
        }
        public int LayoutResource { get; set; }
        public int InflatedId { get; set; } = NoId;

        public View Inflate()
        {
            if (Parent is not ViewGroup parent) throw new Java.Lang.IllegalStateException("ViewStub must have a non-null ViewGroup viewParent");
            var view = new LayoutInflater(Context).Inflate(LayoutResource, parent, false);
            if (InflatedId != NoId && InflatedId != 0) view.Id = InflatedId;
            var index = parent.IndexOfChild(this);
            parent.RemoveView(this);
            parent.AddView(view, index, LayoutParameters ?? view.LayoutParameters);
            return view;
        }
    }

    /// <summary>A layout element that names a view type the stand-in does not know: a plain container.</summary>
    public class UnknownView : ViewGroup
    {
        public UnknownView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    /// <summary>A &lt;fragment&gt; or FragmentContainerView element: the container a fragment is put into.</summary>
    public class FragmentContainer : ViewGroup
    {
        public FragmentContainer(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ViewTreeObserver : Java.Lang.Object
    {
        private readonly List<IOnGlobalLayoutListener> _globalLayout = new();
        private readonly List<IOnPreDrawListener> _preDraw = new();
        public event EventHandler GlobalLayout;
        public event EventHandler<PreDrawEventArgs> PreDraw;
        public bool IsAlive => true;
        public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener) => _globalLayout.Add(listener);
        public void RemoveOnGlobalLayoutListener(IOnGlobalLayoutListener listener) => _globalLayout.Remove(listener);
        public void RemoveGlobalOnLayoutListener(IOnGlobalLayoutListener listener) => _globalLayout.Remove(listener);
        public void AddOnPreDrawListener(IOnPreDrawListener listener) => _preDraw.Add(listener);
        public void RemoveOnPreDrawListener(IOnPreDrawListener listener) => _preDraw.Remove(listener);

        /// <summary>The view tree has been laid out.</summary>
        public void DispatchOnGlobalLayout()
        {
            foreach (var listener in _globalLayout.ToList()) listener.OnGlobalLayout();
            GlobalLayout?.Invoke(this, EventArgs.Empty);
        }

        public bool DispatchOnPreDraw()
        {
            // Asking stops at the first listener that returns false, and the result is true when
            // all agree to draw; Android asks every listener and returns true when the draw is to
            // be cancelled.
            var proceed = _preDraw.ToList().All(l => l.OnPreDraw());
            PreDraw?.Invoke(this, new PreDrawEventArgs());
            return proceed;
        }

        public interface IOnGlobalLayoutListener : IJavaObject { void OnGlobalLayout(); }
        public interface IOnPreDrawListener : IJavaObject { bool OnPreDraw(); }
        public class PreDrawEventArgs : EventArgs { public bool Handled { get; set; } = true; }
    }

    public class ViewPropertyAnimator : Java.Lang.Object
    {
        private readonly View _view;
        private Action _endAction;
        internal ViewPropertyAnimator(View view) { _view = view; }
        public ViewPropertyAnimator Alpha(float value) { _view.Alpha = value; return this; }
        public ViewPropertyAnimator TranslationX(float value) { _view.TranslationX = value; return this; }
        public ViewPropertyAnimator TranslationY(float value) { _view.TranslationY = value; return this; }
        public ViewPropertyAnimator ScaleX(float value) { _view.ScaleX = value; return this; }
        public ViewPropertyAnimator ScaleY(float value) { _view.ScaleY = value; return this; }
        public ViewPropertyAnimator Rotation(float value) { _view.Rotation = value; return this; }
        public ViewPropertyAnimator X(float value) { _view.SetX(value); return this; }
        public ViewPropertyAnimator Y(float value) { _view.SetY(value); return this; }
        public ViewPropertyAnimator SetDuration(long duration) => this;
        public ViewPropertyAnimator SetStartDelay(long delay) => this;
        public ViewPropertyAnimator SetInterpolator(Animations.IInterpolator interpolator) => this;
        public ViewPropertyAnimator SetListener(Animation.Animator.IAnimatorListener listener) { _listener = listener; return this; }
        private Animation.Animator.IAnimatorListener _listener;
        /// <summary>
        /// The end action and listener run only when Start is called, and OnAnimationEnd gets null
        /// in place of the animator; on Android the animation starts by itself on the next frame
        /// even without Start.
        /// </summary>
        public ViewPropertyAnimator WithEndAction(Action action) { _endAction = action; return this; }
        public ViewPropertyAnimator WithEndAction(Java.Lang.IRunnable runnable) { _endAction = runnable.Run; return this; }
        // Animations end at once: the properties hold their end values already.
        public void Start() { _listener?.OnAnimationEnd(null); _endAction?.Invoke(); }
        public void Cancel() { }
    }

    public partial class View : Java.Lang.Object, IViewParent, Graphics.Drawables.Drawable.ICallback, Accessibility.IAccessibilityEventSource
    {
        public const int NoId = -1;
        public const string AutofillHintEmailAddress = "emailAddress";
        public static int GenerateViewId() => Interlocked.Increment(ref _nextGeneratedId);
        public static View Inflate(Context context, int resource, ViewGroup root) => LayoutInflater.From(context).Inflate(resource, root, root != null);
        private static int _nextGeneratedId = 0x00100000;

        private ViewStates _visibility = ViewStates.Visible;
        private readonly Dictionary<int, Java.Lang.Object> _keyedTags = new();
        private IOnClickListener _onClick;
        private IOnLongClickListener _onLongClick;
        private IOnTouchListener _onTouch;
        private IOnKeyListener _onKey;
        private IOnDragListener _onDrag;
        private IOnFocusChangeListener _onFocusChange;
        private ViewTreeObserver _observer;

        public View(Context context) { Context = context; }
        public View(Context context, IAttributeSet attrs) : this(context) { ApplyAttributes(attrs as XmlAttributeSet); }
        /// <summary>
        /// The style arguments are ignored; Android takes default values from the given style
        /// attribute and style resource.
        /// </summary>
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context, attrs) { }
        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Context = Android.App.Application.Context; }

        /// <summary>
        /// Only id, visibility, contentDescription, enabled, clickable, focusable, tag, alpha and
        /// background are read; Android also takes padding, minimum sizes and the other view
        /// attributes from the XML.
        /// </summary>
        private void ApplyAttributes(XmlAttributeSet attrs)
        {
            if (attrs == null) return;
            Id = ResourceTable.IdOfReference(attrs.Android("id")) is var id && id != 0 ? id : NoId;
            switch (attrs.Android("visibility"))
            {
                case "gone": _visibility = ViewStates.Gone; break;
                case "invisible": _visibility = ViewStates.Invisible; break;
            }
            ContentDescription = ResourceTable.Resolve(attrs.Android("contentDescription"));
            if (attrs.Android("enabled") == "false") Enabled = false;
            if (attrs.Android("clickable") is string clickable) Clickable = clickable == "true";
            if (attrs.Android("focusable") is string focusable) Focusable = focusable == "true";
            if (attrs.Android("tag") is string tag) Tag = ResourceTable.Resolve(tag);
            if (attrs.Android("alpha") is string alpha && float.TryParse(alpha, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var a)) Alpha = a;
            if (attrs.Android("background") is string background)
            {
                if (background.StartsWith("#")) Background = new ColorDrawable(new Color(ResourceTable.ParseColor(background)));
                else if (ResourceTable.IdOfReference(background) is var bg && bg != 0) SetBackgroundResource(bg);
            }
        }

        public Context Context { get; }
        public virtual int Id { get; set; } = NoId;
        public virtual Java.Lang.Object Tag { get; set; }
        public IViewParent Parent { get; internal set; }
        public View RootView { get { View v = this; while (v.Parent is View p) v = p; return v; } }
        public Resources Resources => Context?.Resources ?? Resources.System;
        public virtual ViewGroup.LayoutParams LayoutParameters { get; set; }
        public ViewTreeObserver ViewTreeObserver => _observer ??= new ViewTreeObserver();
        /// <summary>
        /// OnVisibilityChanged runs on every set, even with the same value, and for this view only;
        /// Android calls it when the visibility changes, and for the descendants too.
        /// </summary>
        public virtual ViewStates Visibility { get => _visibility; set { _visibility = value; OnVisibilityChanged(this, value); } }
        public virtual bool Enabled { get; set; } = true;
        public bool Clickable { get; set; }
        public bool LongClickable { get; set; }
        public bool Focusable { get; set; }
        public bool FocusableInTouchMode { get; set; }
        public bool Selected { get; set; }
        public bool Activated { get; set; }
        public bool Pressed { get; set; }
        public bool IsShown { get { View v = this; while (v != null) { if (v.Visibility != ViewStates.Visible) return false; v = v.Parent as View; } return true; } }
        public bool IsAttachedToWindow => RootView is DecorView;
        public bool IsFocused => Context is Android.App.Activity a && a.Window.CurrentFocus == this;
        public bool HasFocus => IsFocused;
        /// <summary>
        /// True only with a nonzero size; on Android IsLaidOut turns true after the first layout,
        /// even at zero size.
        /// </summary>
        public bool IsLaidOut => Width > 0 || Height > 0;
        public bool IsInTouchMode => true;
        public virtual string ContentDescription { get; set; }
        public Java.Lang.ICharSequence ContentDescriptionFormatted { get => ContentDescription == null ? null : new Java.Lang.String(ContentDescription); set => ContentDescription = value?.ToString(); }
        public ImportantForAccessibility ImportantForAccessibility { get; set; }
        public ImportantForAutofill ImportantForAutofill { get; set; }
        public bool AccessibilityHeading { get; set; }
        public int AccessibilityTraversalAfter { get; set; } = NoId;
        public int AccessibilityTraversalBefore { get; set; } = NoId;
        public int LabelFor { get; set; } = NoId;
        public string TooltipText { get; set; }
        public float Alpha { get; set; } = 1f;
        public float TranslationX { get; set; }
        public float TranslationY { get; set; }
        public float TranslationZ { get; set; }
        public float Elevation { get; set; }
        public float ScaleX { get; set; } = 1f;
        public float ScaleY { get; set; } = 1f;
        public float Rotation { get; set; }
        public float PivotX { get; set; }
        public float PivotY { get; set; }
        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Right { get; private set; }
        public int Bottom { get; private set; }
        public int Width => Right - Left;
        public int Height => Bottom - Top;
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        public int MinimumHeight { get; set; }
        public int MinimumWidth { get; set; }
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public int PaddingStart => PaddingLeft;
        public int PaddingEnd => PaddingRight;
        public int ScrollX { get; set; }
        public int ScrollY { get; set; }
        public LayoutDirection LayoutDirection { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public OverScrollMode OverScrollMode { get; set; }
        public bool NestedScrollingEnabled { get; set; } = true;
        public bool HapticFeedbackEnabled { get; set; } = true;
        public bool SoundEffectsEnabled { get; set; } = true;
        public bool ClipToOutline { get; set; }
        public bool VerticalScrollBarEnabled { get; set; } = true;
        public bool HorizontalScrollBarEnabled { get; set; } = true;
        public SystemUiFlags SystemUiFlags { get; set; }
        public bool ScreenReaderFocusable { get; set; }
        public Drawable Foreground { get; set; }
        /// <summary>
        /// Removing and re-adding the view fires the removed, added, detached and attached
        /// callbacks; Android only moves the child to the end of its parent's list.
        /// </summary>
        public void BringToFront() { if (Parent is ViewGroup p) { p.RemoveView(this); p.AddView(this); } }
        public int BackgroundResourceId { get; private set; }
        public Drawable Background { get; set; }
        public ColorStateList BackgroundTintList { get; set; }
        public ViewOutlineProvider OutlineProvider { get; set; }
        public virtual Handler Handler => new Handler(Looper.MainLooper);
        public WindowInsets RootWindowInsets => new WindowInsets();
        public Display Display => new Display();
        public float GetX() => Left + TranslationX;
        public float GetY() => Top + TranslationY;
        public void SetX(float x) => TranslationX = x - Left;
        public void SetY(float y) => TranslationY = y - Top;

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public event EventHandler<KeyEventArgs> KeyPress;
        public event EventHandler<ScrollChangeEventArgs> ScrollChange;
        public event EventHandler<LayoutChangeEventArgs> LayoutChange;
        public event EventHandler ViewAttachedToWindow;
        public event EventHandler ViewDetachedFromWindow;

        public void SetOnClickListener(IOnClickListener listener) { _onClick = listener; Clickable = true; }
        public void SetOnLongClickListener(IOnLongClickListener listener) { _onLongClick = listener; LongClickable = true; }
        public void SetOnTouchListener(IOnTouchListener listener) => _onTouch = listener;
        public void SetOnKeyListener(IOnKeyListener listener) => _onKey = listener;
        public void SetOnDragListener(IOnDragListener listener) => _onDrag = listener;
        // One focus listener a view, as on Android: the FocusChange event is a listener too, so setting one drops the other's handlers.
        public IOnFocusChangeListener OnFocusChangeListener { get => _onFocusChange; set { _onFocusChange = value; FocusChange = null; } }

        public bool HasOnClickListeners => _onClick != null || Click != null;

        /// <summary>The user taps the view: its listener and Click handlers run.</summary>
        public virtual bool PerformClick()
        {
            // A disabled view returns false without running its listener; Android's PerformClick
            // runs the click listener whatever Enabled is.
            if (!Enabled) return false;
            var handled = _onClick != null || Click != null;
            _onClick?.OnClick(this);
            Click?.Invoke(this, EventArgs.Empty);
            return handled;
        }

        public virtual bool PerformLongClick()
        {
            if (!Enabled) return false;
            var handled = _onLongClick?.OnLongClick(this) ?? false;
            var args = new LongClickEventArgs(true);
            if (LongClick != null) { LongClick(this, args); handled |= args.Handled; }
            return handled;
        }

        public bool CallOnClick() => PerformClick();
        public bool PerformHapticFeedback(FeedbackConstants feedbackConstant) => HapticFeedbackEnabled;

        /// <summary>A key reaches the focused view.</summary>
        public bool PerformKey(Keycode keyCode, KeyEvent e)
        {
            if (_onKey?.OnKey(this, keyCode, e) == true) return true;
            var args = new KeyEventArgs(true, keyCode, e);
            if (KeyPress != null) { KeyPress(this, args); if (args.Handled) return true; }
            return e.Action == KeyEventActions.Down ? OnKeyDown(keyCode, e) : OnKeyUp(keyCode, e);
        }

        public bool PerformDrag(DragEvent e) => _onDrag?.OnDrag(this, e) ?? OnDragEvent(e);

        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (_onTouch != null && Enabled && _onTouch.OnTouch(this, e)) return true;
            if (Touch != null)
            {
                var args = new TouchEventArgs(true, e);
                Touch(this, args);
                if (args.Handled) return true;
            }
            return OnTouchEvent(e);
        }

        public virtual bool OnTouchEvent(MotionEvent e)
        {
            // A disabled view lets the touch pass on with false, and any Up clicks without
            // checking where the press began; Android's disabled clickable view consumes the touch
            // without reacting, and it clicks only on a press that began and ended on the view.
            if (!Enabled || !(Clickable || HasOnClickListeners)) return false;
            if (e.ActionMasked == MotionEventActions.Up) PerformClick();
            return true;
        }

        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e) => false;
        public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e) => false;
        public virtual bool OnKeyPreIme(Keycode keyCode, KeyEvent e) => false;
        public virtual bool OnDragEvent(DragEvent e) => false;
        public virtual bool DispatchKeyEvent(KeyEvent e) => PerformKey(e.KeyCode, e);

        public virtual bool RequestFocus()
        {
            // Focusable alone is enough here though IsInTouchMode is always true, and visibility
            // and Enabled are not checked; Android in touch mode needs FocusableInTouchMode and
            // refuses views that are hidden or disabled.
            if (!Focusable && !FocusableInTouchMode && !(this is Widget.EditText)) return false;
            if (Context is Android.App.Activity activity) activity.Window.Focus(this);
            return true;
        }

        public bool RequestFocus(FocusSearchDirection direction) => RequestFocus();

        public virtual void ClearFocus()
        {
            if (Context is Android.App.Activity activity && activity.Window.CurrentFocus == this) activity.Window.Focus(null);
        }

        internal void FocusChanged(bool hasFocus)
        {
            OnFocusChanged(hasFocus, FocusSearchDirection.Forward, null);
            _onFocusChange?.OnFocusChange(this, hasFocus);
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true, hasFocus));
        }

        protected virtual void OnFocusChanged(bool gainFocus, FocusSearchDirection direction, Rect previouslyFocusedRect) { }

        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;
        public View FindViewById(int id) => id == NoId ? null : FindViewTraversal(id);
        internal virtual View FindViewTraversal(int id) => Id == id ? this : null;
        public T FindViewWithTag<T>(Java.Lang.Object tag) where T : View => FindViewWithTagTraversal(tag) as T;
        public View FindViewWithTag(Java.Lang.Object tag) => FindViewWithTagTraversal(tag);
        internal virtual View FindViewWithTagTraversal(Java.Lang.Object tag) => Equals(Tag, tag) ? this : null;

        public Java.Lang.Object GetTag(int key) => _keyedTags.TryGetValue(key, out var v) ? v : null;
        public void SetTag(int key, Java.Lang.Object tag) => _keyedTags[key] = tag;

        public void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
        public void SetPaddingRelative(int start, int top, int end, int bottom) => SetPadding(start, top, end, bottom);
        public virtual void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
        public virtual void SetBackgroundResource(int resid) { BackgroundResourceId = resid; Background = resid == 0 ? null : Drawable.FromResource(resid); }
        public void SetBackgroundDrawable(Drawable background) => Background = background;
        public void SetMinimumHeight(int minHeight) => MinimumHeight = minHeight;
        public void SetMinimumWidth(int minWidth) => MinimumWidth = minWidth;
        public void SetLayerType(LayerType layerType, Paint paint) { }
        public void SetAccessibilityDelegate(AccessibilityDelegate accessibilityDelegate) => AccessibilityDelegateInstance = accessibilityDelegate;
        internal AccessibilityDelegate AccessibilityDelegateInstance { get; private set; }
        /// <summary>
        /// The listener is dropped and never called; Android calls it as window insets are
        /// dispatched to the view.
        /// </summary>
        public void SetOnApplyWindowInsetsListener(IOnApplyWindowInsetsListener listener) { }
        public void SetScrollContainer(bool isScrollContainer) { }

        public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);
        public void StartAnimation(Animations.Animation animation) { animation?.RunToEnd(); }
        public void ClearAnimation() { }

        public bool Post(Action action) => Handler.Post(action);
        public bool Post(Java.Lang.IRunnable action) => Handler.Post(action);
        public bool PostDelayed(Action action, long delayMillis) => Handler.PostDelayed(action, delayMillis);
        public bool PostDelayed(Java.Lang.IRunnable action, long delayMillis) => Handler.PostDelayed(action, delayMillis);
        /// <summary>
        /// Handler gives a new Handler on every read, so this cancels nothing queued earlier
        /// through Post or PostDelayed; Android removes the given runnable from the queue and gives
        /// a null Handler while the view is detached.
        /// </summary>
        public bool RemoveCallbacks(Java.Lang.IRunnable action) { Handler.RemoveCallbacks(action); return true; }

        public virtual void Invalidate() { }
        public void PostInvalidate() => Invalidate();
        public virtual void RequestLayout() { }
        public void ForceLayout() { }
        public void SendAccessibilityEvent(Accessibility.EventTypes eventType) { }
        public virtual void SendAccessibilityEvent(int eventType) { }
        public virtual void OnInitializeAccessibilityNodeInfo(Accessibility.AccessibilityNodeInfo info) { }
        public virtual void OnInitializeAccessibilityEvent(Accessibility.AccessibilityEvent e) { }
        public virtual bool DispatchPopulateAccessibilityEvent(Accessibility.AccessibilityEvent e) => false;
        public virtual bool PerformAccessibilityAction(Accessibility.Action action, Bundle arguments) => action == Accessibility.Action.Click && PerformClick();
        public void AnnounceForAccessibility(string text) => Accessibility.AccessibilityManager.Announced.Add(text);
        public void AnnounceForAccessibility(Java.Lang.ICharSequence text) => AnnounceForAccessibility(text?.ToString());

        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);
        /// <summary>
        /// The spec size is taken whatever its mode; Android's default falls back to the suggested
        /// minimum size when the mode is unspecified.
        /// </summary>
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) =>
            SetMeasuredDimension(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpec.GetSize(heightMeasureSpec));
        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) { MeasuredWidth = measuredWidth; MeasuredHeight = measuredHeight; }

        public void Layout(int l, int t, int r, int b)
        {
            var changed = l != Left || t != Top || r != Right || b != Bottom;
            int oldW = Width, oldH = Height;
            Left = l; Top = t; Right = r; Bottom = b;
            if (changed && (oldW != Width || oldH != Height)) OnSizeChanged(Width, Height, oldW, oldH);
            OnLayout(changed, l, t, r, b);
            if (changed) LayoutChange?.Invoke(this, new LayoutChangeEventArgs(l, t, r, b));
        }

        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }
        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }
        protected virtual void OnDraw(Canvas canvas) { }
        public virtual void Draw(Canvas canvas) => OnDraw(canvas);
        protected virtual void DispatchDraw(Canvas canvas) { }
        protected virtual void OnAttachedToWindow() { }
        protected virtual void OnDetachedFromWindow() { }
        protected virtual void OnFinishInflate() { }
        protected virtual void OnVisibilityChanged(View changedView, ViewStates visibility) { }
        protected virtual void OnConfigurationChanged(Configuration newConfig) { }
        protected virtual void OnScrollChanged(int l, int t, int oldl, int oldt) => ScrollChange?.Invoke(this, new ScrollChangeEventArgs(l, t, oldl, oldt));
        protected virtual IParcelable OnSaveInstanceState() => null;
        protected virtual void OnRestoreInstanceState(IParcelable state) { }
        public virtual void OnWindowFocusChanged(bool hasWindowFocus) { }
        /// <summary>
        /// OnScrollChanged and ScrollChange fire on every call, even when the position stays the
        /// same; Android calls them only when it changes.
        /// </summary>
        public void ScrollTo(int x, int y) { int ox = ScrollX, oy = ScrollY; ScrollX = x; ScrollY = y; OnScrollChanged(x, y, ox, oy); }
        public void ScrollBy(int x, int y) => ScrollTo(ScrollX + x, ScrollY + y);
        public virtual bool CanScrollVertically(int direction) => false;
        public virtual bool CanScrollHorizontally(int direction) => false;
        /// <summary>
        /// Only this view's own left and top plus its translation count; Android adds the positions
        /// of all parents and of the window.
        /// </summary>
        public void GetLocationOnScreen(int[] outLocation) { outLocation[0] = (int)GetX(); outLocation[1] = (int)GetY(); }
        public void GetLocationInWindow(int[] outLocation) => GetLocationOnScreen(outLocation);
        public bool GetGlobalVisibleRect(Rect r) { r.Set((int)GetX(), (int)GetY(), (int)GetX() + Width, (int)GetY() + Height); return IsShown; }
        public void GetHitRect(Rect outRect) => outRect.Set(Left, Top, Right, Bottom);
        public void GetDrawingRect(Rect outRect) => outRect.Set(ScrollX, ScrollY, ScrollX + Width, ScrollY + Height);
        public bool StartDragAndDrop(ClipData data, DragShadowBuilder shadowBuilder, Java.Lang.Object myLocalState, int flags) { DragLocalState = myLocalState; DragData = data; return true; }
        public bool StartDrag(ClipData data, DragShadowBuilder shadowBuilder, Java.Lang.Object myLocalState, int flags) => StartDragAndDrop(data, shadowBuilder, myLocalState, flags);
        internal ClipData DragData { get; private set; }
        internal Java.Lang.Object DragLocalState { get; private set; }
        public void RequestDisallowInterceptTouchEvent(bool disallowIntercept) => Parent?.RequestDisallowInterceptTouchEvent(disallowIntercept);
        public void InvalidateDrawable(Drawable drawable) => Invalidate();
        public void ScheduleDrawable(Drawable who, Java.Lang.IRunnable what, long when) { }
        public void UnscheduleDrawable(Drawable who, Java.Lang.IRunnable what) { }

        internal void OnFinishInflateInternal() => OnFinishInflate();
        internal virtual void DispatchAttached(bool attached)
        {
            if (attached) { OnAttachedToWindow(); ViewAttachedToWindow?.Invoke(this, EventArgs.Empty); }
            else { OnDetachedFromWindow(); ViewDetachedFromWindow?.Invoke(this, EventArgs.Empty); }
        }

        public interface IOnClickListener : IJavaObject { void OnClick(View v); }
        public interface IOnLongClickListener : IJavaObject { bool OnLongClick(View v); }
        public interface IOnTouchListener : IJavaObject { bool OnTouch(View v, MotionEvent e); }
        public interface IOnKeyListener : IJavaObject { bool OnKey(View v, Keycode keyCode, KeyEvent e); }
        public interface IOnDragListener : IJavaObject { bool OnDrag(View v, DragEvent e); }
        public interface IOnFocusChangeListener : IJavaObject { void OnFocusChange(View v, bool hasFocus); }
        public interface IOnLayoutChangeListener : IJavaObject { void OnLayoutChange(View v, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom); }
        public interface IOnApplyWindowInsetsListener : IJavaObject { WindowInsets OnApplyWindowInsets(View v, WindowInsets insets); }

        public class LongClickEventArgs : EventArgs { public LongClickEventArgs(bool handled) { Handled = handled; } public bool Handled { get; set; } }
        public class TouchEventArgs : EventArgs { public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; } public bool Handled { get; set; } public MotionEvent Event { get; } }
        public class FocusChangeEventArgs : EventArgs { public FocusChangeEventArgs(bool handled, bool hasFocus) { Handled = handled; HasFocus = hasFocus; } public bool Handled { get; set; } public bool HasFocus { get; } }
        public class KeyEventArgs : EventArgs { public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; } public bool Handled { get; set; } public Keycode KeyCode { get; } public KeyEvent Event { get; } }
        public class ScrollChangeEventArgs : EventArgs { public ScrollChangeEventArgs(int x, int y, int oldX, int oldY) { ScrollX = x; ScrollY = y; OldScrollX = oldX; OldScrollY = oldY; } public int ScrollX { get; } public int ScrollY { get; } public int OldScrollX { get; } public int OldScrollY { get; } }
        public class LayoutChangeEventArgs : EventArgs { public LayoutChangeEventArgs(int l, int t, int r, int b) { Left = l; Top = t; Right = r; Bottom = b; } public int Left { get; } public int Top { get; } public int Right { get; } public int Bottom { get; } }

        public class AccessibilityDelegate : Java.Lang.Object
        {
            public virtual void OnInitializeAccessibilityNodeInfo(View host, Accessibility.AccessibilityNodeInfo info) { }
            public virtual void OnInitializeAccessibilityEvent(View host, Accessibility.AccessibilityEvent e) { }
            public virtual bool PerformAccessibilityAction(View host, int action, Bundle args) => false;
        }

        public class DragShadowBuilder : Java.Lang.Object
        {
            public DragShadowBuilder() { }
            public DragShadowBuilder(View view) { View = view; }
            public View View { get; }
        }

        public static class MeasureSpec
        {
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & 0x3FFFFFFF) | (int)mode;
            public static int GetSize(int measureSpec) => measureSpec & 0x3FFFFFFF;
            public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & unchecked((int)0xC0000000));
        }
    }

    public abstract class ViewOutlineProvider : Java.Lang.Object
    {
        /// <summary>
        /// Null here, so setting OutlineProvider to it clears the provider; Android's Background
        /// provider outlines the view by its background.
        /// </summary>
        public static ViewOutlineProvider Background { get; } = null;
        public abstract void GetOutline(View view, Outline outline);
    }

    public class ViewGroup : View
    {
        private readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs) { }
        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int ChildCount => _children.Count;
        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;
        public int IndexOfChild(View child) => _children.IndexOf(child);
        public bool ClipChildren { get; set; } = true;
        public bool ClipToPadding { get; set; } = true;
        public DescendantFocusability DescendantFocusability { get; set; }
        public event EventHandler<ChildViewAddedEventArgs> ChildViewAdded;
        public event EventHandler<ChildViewRemovedEventArgs> ChildViewRemoved;

        public virtual void AddView(View child) => AddView(child, -1, child.LayoutParameters);
        public virtual void AddView(View child, int index) => AddView(child, index, child.LayoutParameters);
        public void AddView(View child, LayoutParams @params) => AddView(child, -1, @params);
        public void AddView(View child, int width, int height) => AddView(child, -1, new LayoutParams(width, height));
        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            if (child.Parent != null)
                throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            child.LayoutParameters = @params ?? child.LayoutParameters ?? GenerateDefaultLayoutParams();
            if (index < 0 || index > _children.Count) _children.Add(child); else _children.Insert(index, child);
            child.Parent = this;
            OnViewAdded(child);
            ChildViewAdded?.Invoke(this, new ChildViewAddedEventArgs(this, child));
            if (IsAttachedToWindow) child.DispatchAttached(true);
        }

        public virtual void RemoveView(View view)
        {
            if (!_children.Remove(view)) return;
            var attached = IsAttachedToWindow;
            view.Parent = null;
            OnViewRemoved(view);
            ChildViewRemoved?.Invoke(this, new ChildViewRemovedEventArgs(this, view));
            if (attached) view.DispatchAttached(false);
        }

        public void RemoveViewAt(int index) => RemoveView(GetChildAt(index));
        public void RemoveViewInLayout(View view) => RemoveView(view);
        public virtual void RemoveAllViews() { foreach (var child in _children.ToList()) RemoveView(child); }
        public void RemoveAllViewsInLayout() => RemoveAllViews();
        public virtual void OnViewAdded(View child) { }
        public virtual void OnViewRemoved(View child) { }
        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;
        public bool ShouldDelayChildPressedState() => false;
        public void SetClipChildren(bool clipChildren) => ClipChildren = clipChildren;
        public void SetClipToPadding(bool clipToPadding) => ClipToPadding = clipToPadding;
        public virtual LayoutParams GenerateLayoutParams(IAttributeSet attrs) => LayoutParams.From(attrs as XmlAttributeSet, Context);
        protected virtual LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

        /// <summary>
        /// Touches never reach the children, because the group handles each one itself; Android
        /// hands a touch to the child under it unless OnInterceptTouchEvent takes it.
        /// </summary>
        public override bool DispatchTouchEvent(MotionEvent e) => OnInterceptTouchEvent(e) ? OnTouchEvent(e) : base.DispatchTouchEvent(e);

        internal override View FindViewTraversal(int id)
        {
            if (Id == id) return this;
            // By index, as Android walks its child array: a lookup from a worker thread while the main
            // thread adds a view does not throw.
            for (var i = 0; i < _children.Count; i++)
            {
                var found = GetChildAt(i)?.FindViewTraversal(id);
                if (found != null) return found;
            }
            return null;
        }

        internal override View FindViewWithTagTraversal(Java.Lang.Object tag)
        {
            var found = base.FindViewWithTagTraversal(tag);
            for (var i = 0; found == null && i < _children.Count; i++) found = GetChildAt(i)?.FindViewWithTagTraversal(tag);
            return found;
        }

        internal override void DispatchAttached(bool attached)
        {
            base.DispatchAttached(attached);
            foreach (var child in _children.ToList()) child.DispatchAttached(attached);
        }

        public class ChildViewAddedEventArgs : EventArgs { public ChildViewAddedEventArgs(View parent, View child) { Parent = parent; Child = child; } public View Parent { get; } public View Child { get; } }
        public class ChildViewRemovedEventArgs : EventArgs { public ChildViewRemovedEventArgs(View parent, View child) { Parent = parent; Child = child; } public View Parent { get; } public View Child { get; } }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int FillParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(LayoutParams source) { Width = source.Width; Height = source.Height; }
            public LayoutParams(Context c, IAttributeSet attrs) { var p = From(attrs as XmlAttributeSet, c); Width = p.Width; Height = p.Height; }
            public int Width { get; set; }
            public int Height { get; set; }

            internal static MarginLayoutParams From(XmlAttributeSet attrs, Context context)
            {
                var density = (context?.Resources ?? Resources.System).DisplayMetrics.Density;
                int Size(string value) => value switch
                {
                    null => WrapContent,
                    "match_parent" or "fill_parent" => MatchParent,
                    "wrap_content" => WrapContent,
                    _ => (int)ResourceTable.ParseDimension(ResourceTable.Resolve(value), density),
                };
                int Margin(string name, string all) => (int)ResourceTable.ParseDimension(ResourceTable.Resolve(attrs?.Android(name) ?? all), density);
                var all = attrs?.Android("layout_margin");
                var p = new MarginLayoutParams(Size(attrs?.Android("layout_width")), Size(attrs?.Android("layout_height")));
                p.SetMargins(Margin("layout_marginLeft", attrs?.Android("layout_marginStart") ?? all), Margin("layout_marginTop", all),
                    Margin("layout_marginRight", attrs?.Android("layout_marginEnd") ?? all), Margin("layout_marginBottom", all));
                if (attrs?.Android("layout_weight") is string weight) p.Weight = float.Parse(weight, System.Globalization.CultureInfo.InvariantCulture);
                return p;
            }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(LayoutParams source) : base(source)
            {
                if (source is MarginLayoutParams m) { SetMargins(m.LeftMargin, m.TopMargin, m.RightMargin, m.BottomMargin); Weight = m.Weight; }
            }
            public MarginLayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            /// <summary>
            /// Start and end always mean left and right here; Android resolves them by layout
            /// direction, so they swap in right-to-left layouts.
            /// </summary>
            public int MarginStart { get => LeftMargin; set => LeftMargin = value; }
            public int MarginEnd { get => RightMargin; set => RightMargin = value; }
            internal float Weight { get; set; }
            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
            public void SetMarginStart(int start) => LeftMargin = start;
            public void SetMarginEnd(int end) => RightMargin = end;
        }
    }

    /// <summary>The root of a window's view tree: views under it are attached.</summary>
    public class DecorView : Widget.FrameLayout
    {
        public DecorView(Context context) : base(context) { DispatchAttached(true); }
    }

    public class Window : Java.Lang.Object
    {
        public Window(Context context)
        {
            Context = context;
            DecorView = new DecorView(context);
            Attributes = new WindowManagerLayoutParams();
        }

        public Context Context { get; }
        public View DecorView { get; }
        public View CurrentFocus { get; private set; }
        public WindowManagerFlags Flags { get; private set; }
        public SoftInput SoftInputMode { get; private set; }
        public Color StatusBarColor { get; set; }
        public Color NavigationBarColor { get; set; }
        public WindowManagerLayoutParams Attributes { get; set; }
        public IWindowInsetsController InsetsController { get; } = new WindowInsetsControllerImpl();

        internal void SetContentView(View view)
        {
            var root = (ViewGroup)DecorView;
            root.RemoveAllViews();
            root.AddView(view, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        }

        public View FindViewById(int id) => DecorView.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => DecorView.FindViewById(id) as T;

        internal void Focus(View view)
        {
            var old = CurrentFocus;
            if (old == view) return;
            CurrentFocus = view;
            old?.FocusChanged(false);
            view?.FocusChanged(true);
        }

        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | (flags & mask);
        public void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;
        public void SetStatusBarColor(Color color) => StatusBarColor = color;
        public void SetNavigationBarColor(Color color) => NavigationBarColor = color;
        public void SetBackgroundDrawable(Drawable drawable) => DecorView.Background = drawable;
        public void SetBackgroundDrawableResource(int resId) => DecorView.SetBackgroundResource(resId);
        public void SetLayout(int width, int height) { Attributes.Width = width; Attributes.Height = height; }
        public void SetGravity(GravityFlags gravity) => Attributes.Gravity = gravity;
        public void SetDimAmount(float amount) => Attributes.DimAmount = amount;
        public void SetDecorFitsSystemWindows(bool decorFitsSystemWindows) { }
        public bool RequestFeature(WindowFeatures featureId) => true;

        public interface ICallback : IJavaObject { }

        private class WindowInsetsControllerImpl : Java.Lang.Object, IWindowInsetsController
        {
            public WindowInsetsControllerAppearance SystemBarsAppearance { get; private set; }
            public void SetSystemBarsAppearance(int appearance, int mask) => SystemBarsAppearance = (WindowInsetsControllerAppearance)(((int)SystemBarsAppearance & ~mask) | (appearance & mask));
            /// <summary>
            /// Hide and Show do nothing, so the system bars never change; Android hides or shows
            /// the given bar types.
            /// </summary>
            public void Hide(int types) { }
            public void Show(int types) { }
        }
    }

    [Flags]
    public enum WindowInsetsControllerAppearance { LightStatusBars = 8, LightNavigationBars = 16 }

    public interface IWindowInsetsController : IJavaObject
    {
        void SetSystemBarsAppearance(int appearance, int mask);
        void Hide(int types);
        void Show(int types);
    }

    public class WindowInsets : Java.Lang.Object
    {
        public int SystemWindowInsetTop => 0;
        public int SystemWindowInsetBottom => 0;
        public Graphics.Insets GetInsets(int typeMask) => Graphics.Insets.None;
        public bool IsVisible(int typeMask) => false;
        public static class Type
        {
            public static int StatusBars() => 1;
            public static int NavigationBars() => 2;
            public static int Ime() => 8;
            public static int SystemBars() => 7;
        }
    }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(MatchParent, MatchParent) { }
        public GravityFlags Gravity { get; set; }
        public float DimAmount { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public SoftInput SoftInputMode { get; set; }
        public WindowManagerFlags Flags { get; set; }
    }

    public class Display : Java.Lang.Object
    {
        public void GetMetrics(DisplayMetrics outMetrics) { outMetrics.WidthPixels = Resources.System.DisplayMetrics.WidthPixels; outMetrics.HeightPixels = Resources.System.DisplayMetrics.HeightPixels; }
        public void GetSize(Point outSize) { outSize.X = Resources.System.DisplayMetrics.WidthPixels; outSize.Y = Resources.System.DisplayMetrics.HeightPixels; }
        public int Width => Resources.System.DisplayMetrics.WidthPixels;
        public int Height => Resources.System.DisplayMetrics.HeightPixels;
    }

    public interface IWindowManager : IJavaObject
    {
        Display DefaultDisplay { get; }
    }

    public class GestureDetector : Java.Lang.Object
    {
        private readonly IOnGestureListener _listener;
        public GestureDetector(Context context, IOnGestureListener listener) { _listener = listener; }
        public GestureDetector(IOnGestureListener listener) { _listener = listener; }
        /// <summary>
        /// Only Down and Up reach the listener, and every Up counts as a single tap; Android also
        /// tracks timing and movement to report long presses, scrolls, flings and double taps, and
        /// reports no tap after those.
        /// </summary>
        public bool OnTouchEvent(MotionEvent e) => e.ActionMasked switch
        {
            MotionEventActions.Down => _listener.OnDown(e),
            MotionEventActions.Up => _listener.OnSingleTapUp(e),
            _ => false,
        };

        public interface IOnGestureListener : IJavaObject
        {
            bool OnDown(MotionEvent e);
            bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
            void OnLongPress(MotionEvent e);
            bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);
            void OnShowPress(MotionEvent e);
            bool OnSingleTapUp(MotionEvent e);
        }

        public interface IOnDoubleTapListener : IJavaObject
        {
            bool OnDoubleTap(MotionEvent e);
            bool OnDoubleTapEvent(MotionEvent e);
            bool OnSingleTapConfirmed(MotionEvent e);
        }

        public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener, IOnDoubleTapListener
        {
            public virtual bool OnDown(MotionEvent e) => false;
            public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) => false;
            public virtual void OnLongPress(MotionEvent e) { }
            public virtual bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY) => false;
            public virtual void OnShowPress(MotionEvent e) { }
            public virtual bool OnSingleTapUp(MotionEvent e) => false;
            public virtual bool OnDoubleTap(MotionEvent e) => false;
            public virtual bool OnDoubleTapEvent(MotionEvent e) => false;
            public virtual bool OnSingleTapConfirmed(MotionEvent e) => false;
        }
    }

    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper() { }
        /// <summary>
        /// The theme id is dropped and SetTheme does nothing; Android resolves styled attributes
        /// against the given theme.
        /// </summary>
        public ContextThemeWrapper(Context baseContext, int themeResId) : base(baseContext) { }
        public virtual void SetTheme(int resid) { }
    }
}
