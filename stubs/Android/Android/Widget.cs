// Stand-in for the Android platform: android.widget. Widgets keep what is set on them; listeners and
// events fire from the Perform... calls (typing, checking, picking an item); adapter views build
// their rows through their adapter.
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Java.Lang;

namespace Android.Widget
{
    public enum Orientation { Horizontal = 0, Vertical = 1 }
    public enum ToastLength { Short = 0, Long = 1 }
    public enum LayoutRules
    {
        LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignBaseline = 4, AlignLeft = 5, AlignTop = 6, AlignRight = 7, AlignBottom = 8,
        AlignParentLeft = 9, AlignParentTop = 10, AlignParentRight = 11, AlignParentBottom = 12, CenterInParent = 13,
        CenterHorizontal = 14, CenterVertical = 15, StartOf = 16, EndOf = 17, AlignStart = 18, AlignEnd = 19, AlignParentStart = 20, AlignParentEnd = 21,
    }
    public enum ChoiceMode { None = 0, Single = 1, Multiple = 2 }
    [Flags]
    public enum ShowDividers { None = 0, Beginning = 1, Middle = 2, End = 4 }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs) { }
        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>As on Android, the children inflated into this layout get its own kind of layout params.</summary>
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(base.GenerateLayoutParams(attrs));
        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(base.GenerateDefaultLayoutParams());
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public GravityFlags Gravity { get; set; }
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            if ((attrs as XmlAttributeSet)?.GetAttributeValue(Content.Res.ResourceTable.AndroidNs.NamespaceName, "orientation") == "vertical") Orientation = Orientation.Vertical;
        }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context, attrs) { }
        public ShowDividers ShowDividers { get; set; }
        public Drawable DividerDrawable { get; set; }
        public int DividerPadding { get; set; }
        public bool BaselineAligned { get; set; } = true;
        protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>As on Android, the children inflated into this layout get its own kind of layout params.</summary>
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(base.GenerateLayoutParams(attrs));
        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(base.GenerateDefaultLayoutParams());
        public Orientation Orientation { get; set; }
        public GravityFlags Gravity { get; set; }
        public float WeightSum { get; set; }
        public void SetGravity(GravityFlags gravity) => Gravity = gravity;
        /// <summary>
        /// Both setters replace the whole gravity, unlike Android, which changes only the
        /// horizontal or only the vertical part and keeps the other.
        /// </summary>
        public void SetHorizontalGravity(GravityFlags gravity) => Gravity = gravity;
        public void SetVerticalGravity(GravityFlags gravity) => Gravity = gravity;
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }
            public new float Weight { get => base.Weight; set => base.Weight = value; }
            public GravityFlags Gravity { get; set; }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs) { }
        protected RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>As on Android, the children inflated into this layout get its own kind of layout params.</summary>
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(base.GenerateLayoutParams(attrs));
        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(base.GenerateDefaultLayoutParams());
        public GravityFlags Gravity { get; set; }
        public void SetGravity(GravityFlags gravity) => Gravity = gravity;
        public new class LayoutParams : MarginLayoutParams
        {
            private readonly Dictionary<LayoutRules, int> _rules = new();
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { if (source is LayoutParams r) foreach (var kv in r._rules) _rules[kv.Key] = kv.Value; }
            public void AddRule(LayoutRules verb) => _rules[verb] = -1;
            public void AddRule(LayoutRules verb, int subject) => _rules[verb] = subject;
            public void RemoveRule(LayoutRules verb) => _rules.Remove(verb);
            public int[] GetRules() => Enum.GetValues<LayoutRules>().Select(r => _rules.TryGetValue(r, out var v) ? v : 0).ToArray();
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        public ScrollView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs) { }
        protected ScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public bool FillViewport { get; set; }
        public bool SmoothScrollingEnabled { get; set; } = true;
        /// <summary>
        /// Jumps straight to the position with no animation, unlike Android's smooth scroll.
        /// </summary>
        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
        public void SmoothScrollBy(int dx, int dy) => ScrollBy(dx, dy);
        /// <summary>
        /// Jumps to 0 or to int.MaxValue / 2 rather than to the bottom of the child as Android
        /// measures it.
        /// </summary>
        public bool FullScroll(FocusSearchDirection direction) { ScrollTo(0, direction == FocusSearchDirection.Up ? 0 : int.MaxValue / 2); return true; }
    }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context) { }
        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected HorizontalScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
        /// <summary>
        /// Jumps to 0 or to int.MaxValue / 2 rather than to the right edge of the child as Android
        /// measures it.
        /// </summary>
        public bool FullScroll(FocusSearchDirection direction) { ScrollTo(direction == FocusSearchDirection.Left ? 0 : int.MaxValue / 2, 0); return true; }
    }

    public class TextView : View
    {
        private ICharSequence _text = new Java.Lang.String("");
        private readonly List<ITextWatcher> _watchers = new();
        private IOnEditorActionListener _editorActionListener;

        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { ApplyTextAttributes(attrs as XmlAttributeSet); }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context, attrs) { }
        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        private void ApplyTextAttributes(XmlAttributeSet attrs)
        {
            if (attrs == null) return;
            var ns = Content.Res.ResourceTable.AndroidNs.NamespaceName;
            if (attrs.GetAttributeValue(ns, "text") is string text) _text = new Java.Lang.String(Content.Res.ResourceTable.Resolve(text));
            Hint = Content.Res.ResourceTable.Resolve(attrs.GetAttributeValue(ns, "hint"));
            if (attrs.GetAttributeValue(ns, "textColor") is string color && Content.Res.ResourceTable.Resolve(color) is string resolved && resolved.StartsWith("#"))
                CurrentTextColor = Content.Res.ResourceTable.ParseColor(resolved);
            if (attrs.GetAttributeValue(ns, "maxLines") is string maxLines && int.TryParse(maxLines, out var lines)) MaxLines = lines;
        }

        public virtual string Text { get => _text?.ToString() ?? ""; set => SetText(value == null ? null : new Java.Lang.String(value), BufferType.Normal); }
        public ICharSequence TextFormatted { get => _text; set => SetText(value, BufferType.Normal); }
        public string Hint { get; set; }
        public ICharSequence HintFormatted { get => Hint == null ? null : new Java.Lang.String(Hint); set => Hint = value?.ToString(); }
        public int CurrentTextColor { get; private set; } = unchecked((int)0xFF000000);
        public ColorStateList TextColors => ColorStateList.ValueOf(new Color(CurrentTextColor));
        public int CurrentHintTextColor { get; private set; }
        public float TextSize { get; set; } = 14f * Resources.System.DisplayMetrics.ScaledDensity;
        public Typeface Typeface { get; set; } = Typeface.Default;
        public GravityFlags Gravity { get; set; }
        public int MaxLines { get; set; } = int.MaxValue;
        public int MinLines { get; set; }
        public int MaxWidth { get; set; }
        public int MaxHeight { get; set; }
        /// <summary>
        /// Counts only the pieces between '\n' characters, with no wrapping, whereas Android counts
        /// laid-out lines and gives 0 before layout.
        /// </summary>
        public int LineCount => Text.Split('\n').Length;
        public int LineHeight => (int)(TextSize * 1.2f);
        public TextUtils.TruncateAt? Ellipsize { get; set; }
        public InputTypes InputType { get; set; } = InputTypes.ClassText;
        public Views.InputMethods.ImeAction ImeOptions { get; set; }
        public Text.Method.IMovementMethod MovementMethod { get; set; }
        public Text.Method.ITransformationMethod TransformationMethod { get; set; }
        public int CompoundDrawablePadding { get; set; }
        public PaintFlags PaintFlags { get; set; }
        public TextPaint Paint { get; } = new TextPaint();
        public bool LinksClickable { get; set; } = true;
        public Text.Util.MatchOptions AutoLinkMask { get; set; }
        public bool TextIsSelectable { get; private set; }
        public bool IsAllCaps { get; private set; }
        public IInputFilter[] GetFilters() => Filters;
        public IInputFilter[] Filters { get; private set; } = System.Array.Empty<IInputFilter>();
        public Drawable[] GetCompoundDrawables() => CompoundDrawables;
        public Drawable[] CompoundDrawables { get; private set; } = new Drawable[4];
        public Drawable[] GetCompoundDrawablesRelative() => CompoundDrawables;
        /// <summary>
        /// A new Layout over this view is built on each read and is never null, unlike Android,
        /// which has no layout before the view is laid out.
        /// </summary>
        public Layout Layout => new Layout(this);

        public event EventHandler<Text.TextChangedEventArgs> BeforeTextChanged;
        public event EventHandler<Text.TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;

        public void SetText(string text) => Text = text;
        public void SetText(int resid) => Text = Resources.GetString(resid);
        /// <summary>
        /// The buffer type is ignored and the given sequence is stored as is; on Android an
        /// EditText always copies it into its own Editable buffer.
        /// </summary>
        public void SetText(ICharSequence text, BufferType type) => ChangeText(text);
        public void SetText(char[] text, int start, int len) => Text = new string(text, start, len);

        protected void ChangeText(ICharSequence text)
        {
            text ??= new Java.Lang.String("");
            foreach (var filter in Filters)
            {
                var filtered = filter.FilterFormatted(text, 0, text.Length(), new SpannedString(new Java.Lang.String("")), 0, 0);
                if (filtered != null) text = filtered;
            }
            var old = _text?.ToString() ?? "";
            var now = text.ToString();
            var before = new Text.TextChangedEventArgs(old, 0, old.Length, now.Length);
            foreach (var watcher in _watchers.ToList()) watcher.BeforeTextChanged(_text, 0, old.Length, now.Length);
            BeforeTextChanged?.Invoke(this, before);
            _text = text;
            OnTextChanged(text, 0, old.Length, now.Length);
            foreach (var watcher in _watchers.ToList()) watcher.OnTextChanged(text, 0, old.Length, now.Length);
            TextChanged?.Invoke(this, new Text.TextChangedEventArgs(now, 0, old.Length, now.Length));
            var editable = text as IEditable ?? new SpannableStringBuilder(text);
            foreach (var watcher in _watchers.ToList()) watcher.AfterTextChanged(editable);
            AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(editable));
        }

        protected virtual void OnTextChanged(ICharSequence text, int start, int lengthBefore, int lengthAfter) { }

        public void Append(string text) => Text += text;
        public void AddTextChangedListener(ITextWatcher watcher) => _watchers.Add(watcher);
        public void RemoveTextChangedListener(ITextWatcher watcher) => _watchers.Remove(watcher);
        public void SetOnEditorActionListener(IOnEditorActionListener listener) => _editorActionListener = listener;

        /// <summary>The user presses the keyboard's action key (Done, Search, ...).</summary>
        public bool OnEditorAction(Views.InputMethods.ImeAction actionCode)
        {
            if (_editorActionListener?.OnEditorAction(this, actionCode, null) == true) return true;
            var args = new EditorActionEventArgs(false, actionCode, null);
            if (EditorAction != null) { args.Handled = true; EditorAction(this, args); }
            return args.Handled;
        }

        public void SetTextColor(Color color) => CurrentTextColor = color.ToArgb();
        public void SetTextColor(ColorStateList colors) => CurrentTextColor = colors?.DefaultColor ?? CurrentTextColor;
        public void SetHintTextColor(Color color) => CurrentHintTextColor = color.ToArgb();
        public void SetHintTextColor(ColorStateList colors) => CurrentHintTextColor = colors?.DefaultColor ?? 0;
        /// <summary>
        /// The link colour is dropped here, so it has no effect.
        /// </summary>
        public void SetLinkTextColor(Color color) { }
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = TypedValue.ApplyDimension(unit, size, Resources.DisplayMetrics);
        public void SetTypeface(Typeface tf) => Typeface = tf;
        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = Typeface.Create(tf, style);
        public void SetMaxLines(int maxLines) => MaxLines = maxLines;
        public void SetMinLines(int minLines) => MinLines = minLines;
        public void SetLines(int lines) { MinLines = lines; MaxLines = lines; }
        public void SetSingleLine() => SetSingleLine(true);
        /// <summary>
        /// Passing false changes nothing here, unlike Android, which lifts the one-line limit
        /// again.
        /// </summary>
        public void SetSingleLine(bool singleLine) { if (singleLine) MaxLines = 1; }
        /// <summary>
        /// Ems settings are ignored here and the width is not affected.
        /// </summary>
        public void SetMaxEms(int maxems) { }
        public void SetEms(int ems) { }
        /// <summary>
        /// Sets only the minimum height, unlike Android's setHeight, which fixes both the minimum
        /// and the maximum to the given pixels; SetWidth below does the same for width.
        /// </summary>
        public void SetHeight(int pixels) => MinimumHeight = pixels;
        public void SetMinHeight(int minPixels) => MinimumHeight = minPixels;
        public void SetMinWidth(int minPixels) => MinimumWidth = minPixels;
        public ColorStateList CompoundDrawableTintList { get; set; }
        public void SetWidth(int pixels) => MinimumWidth = pixels;
        public void SetAllCaps(bool allCaps) => IsAllCaps = allCaps;
        public void SetTextIsSelectable(bool selectable) => TextIsSelectable = selectable;
        /// <summary>
        /// Line spacing, horizontal scrolling, text appearance and auto-size settings are ignored
        /// here: their bodies are empty.
        /// </summary>
        public void SetLineSpacing(float add, float mult) { }
        public void SetHorizontallyScrolling(bool whether) { }
        public void SetRawInputType(InputTypes type) => InputType = type;
        public void SetFilters(IInputFilter[] filters) => Filters = filters ?? System.Array.Empty<IInputFilter>();
        public void SetTextAppearance(int resId) { }
        public void SetTextAppearance(Context context, int resId) { }
        /// <summary>
        /// Each nonzero id becomes a Drawable that holds only that id; no resource is loaded and no
        /// bounds are set.
        /// </summary>
        public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom) =>
            CompoundDrawables = new[] { left, top, right, bottom }.Select(id => id == 0 ? null : new Drawable { ResourceId = id }).ToArray();
        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom) => CompoundDrawables = new[] { left, top, right, bottom };
        public void SetCompoundDrawables(Drawable left, Drawable top, Drawable right, Drawable bottom) => CompoundDrawables = new[] { left, top, right, bottom };
        /// <summary>
        /// Start and end always map to left and right, with no regard to the layout direction as on
        /// Android.
        /// </summary>
        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(int start, int top, int end, int bottom) => SetCompoundDrawablesWithIntrinsicBounds(start, top, end, bottom);
        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(Drawable start, Drawable top, Drawable end, Drawable bottom) => SetCompoundDrawablesWithIntrinsicBounds(start, top, end, bottom);
        public void SetAutoSizeTextTypeWithDefaults(int autoSizeTextType) { }

        public enum BufferType { Normal, Spannable, Editable }

        public interface IOnEditorActionListener : IJavaObject
        {
            bool OnEditorAction(TextView v, Views.InputMethods.ImeAction actionId, KeyEvent e);
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, Views.InputMethods.ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
            public bool Handled { get; set; }
            public Views.InputMethods.ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }
    }

    public class Layout : Java.Lang.Object
    {
        private readonly TextView _view;
        internal Layout(TextView view) { _view = view; }
        public int LineCount => _view.LineCount;
        /// <summary>
        /// Always 0 here, because text is never ellipsized.
        /// </summary>
        public int GetEllipsisCount(int line) => 0;
        public int GetLineEnd(int line) => _view.Text.Split('\n').Take(line + 1).Sum(l => l.Length + 1) - 1;
        public int GetLineStart(int line) => line == 0 ? 0 : GetLineEnd(line - 1) + 1;
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { Focusable = true; FocusableInTouchMode = true; }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { Focusable = true; FocusableInTouchMode = true; }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }
        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public int SelectionStart { get; private set; }
        public int SelectionEnd { get; private set; }
        /// <summary>
        /// When the stored text is not editable, a new builder is returned on each read, so edits
        /// to it do not reach the view; on Android this is the view's own buffer.
        /// </summary>
        public IEditable EditableText => TextFormatted as IEditable ?? new SpannableStringBuilder(TextFormatted);
        public bool CursorVisible { get; private set; } = true;
        public bool SelectAllOnFocus { get; private set; }
        public void SetCursorVisible(bool visible) => CursorVisible = visible;
        public void SetSelectAllOnFocus(bool selectAllOnFocus) => SelectAllOnFocus = selectAllOnFocus;
        public void SetSelection(int index) { SelectionStart = SelectionEnd = System.Math.Min(index, base.Text.Length); }
        public void SetSelection(int start, int stop) { SelectionStart = start; SelectionEnd = stop; }
        public void SelectAll() { SelectionStart = 0; SelectionEnd = base.Text.Length; }

        /// <summary>The user types text at the end of the field.</summary>
        public void PerformTyping(string text) { base.Text = base.Text + text; SetSelection(base.Text.Length); }
    }

    public class AutoCompleteTextView : EditText
    {
        public AutoCompleteTextView(Context context) : base(context) { }
        public AutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AutoCompleteTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        public AutoCompleteTextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs) { }
        public AutoCompleteTextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes, Resources.Theme popupTheme) : base(context, attrs) { }
        protected AutoCompleteTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public IListAdapter Adapter { get; set; }
        public int Threshold { get; set; } = 2;
        public int DropDownAnchor { get; set; } = View.NoId;
        public int DropDownVerticalOffset { get; set; }
        // True only while a chosen item's text is being written into the field.
        public bool IsPerformingCompletion { get; private set; }
        public int DropDownHeight { get; set; }
        public int DropDownWidth { get; set; }
        public bool IsPopupShowing { get; private set; }
        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;
        public void SetAdapter<T>(T adapter) where T : IListAdapter => Adapter = adapter;
        /// <summary>
        /// Counts the whole text against Threshold, which defaults to 2 as on Android.
        /// </summary>
        public virtual bool EnoughToFilter() => TextFormatted.Length() >= Threshold;
        // The drop-down is a list of the adapter's rows in a popup under the field; a row takes the tap itself.
        private PopupWindow _dropDown;
        public void ShowDropDown()
        {
            IsPopupShowing = true;
            _dropDown ??= new PopupWindow(new ListView(Context), ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            ((ListView)_dropDown.ContentView).Adapter = Adapter;
            _dropDown.ShowAsDropDown(this);
        }
        public void DismissDropDown() { IsPopupShowing = false; _dropDown?.Dismiss(); }
        /// <summary>
        /// Only the ItemClick event fires: no text is written into the field and the drop-down
        /// stays open, unlike a tap on a row on Android.
        /// </summary>
        public void PerformItemClick(int position) => ItemClick?.Invoke(this, new AdapterView.ItemClickEventArgs(null, this, position, position));
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { Clickable = true; }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; }
        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }
        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class CompoundButton : Button, ICheckable
    {
        private bool _checked;
        private IOnCheckedChangeListener _listener;
        public CompoundButton(Context context) : base(context) { }
        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Checked = (attrs as XmlAttributeSet)?.GetAttributeValue(Content.Res.ResourceTable.AndroidNs.NamespaceName, "checked") == "true";
        }
        public CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }
        protected CompoundButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        public ColorStateList ButtonTintList { get; set; }
        public Drawable ButtonDrawable { get; set; }
        public virtual bool Checked
        {
            get => _checked;
            set
            {
                if (_checked == value) return;
                _checked = value;
                _listener?.OnCheckedChanged(this, value);
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }
        public void SetOnCheckedChangeListener(IOnCheckedChangeListener listener) => _listener = listener;
        public void SetButtonDrawable(int resId) => ButtonDrawable = new Drawable { ResourceId = resId };
        public virtual void Toggle() => Checked = !Checked;
        public override bool PerformClick() { if (Enabled) Toggle(); return base.PerformClick(); }
        public interface IOnCheckedChangeListener : IJavaObject { void OnCheckedChanged(CompoundButton buttonView, bool isChecked); }
        public class CheckedChangeEventArgs : EventArgs { public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; } public bool IsChecked { get; } }
    }

    public interface ICheckable : IJavaObject
    {
        bool Checked { get; set; }
        void Toggle();
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public CheckBox(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected CheckBox(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RadioButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        // A radio button is checked, not toggled off, by a tap.
        public override void Toggle() { if (!Checked) Checked = true; }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }
        public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Switch(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        // A switch is drawn with the platform's thumb and track until others are set.
        public Drawable ThumbDrawable { get; set; } = new ColorDrawable();
        public Drawable TrackDrawable { get; set; } = new ColorDrawable();
        protected Switch(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public ColorStateList ThumbTintList { get; set; }
        public ColorStateList TrackTintList { get; set; }
        public string TextOn { get; set; }
        public string TextOff { get; set; }
    }

    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context) : base(context) { }
        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        public int CheckedRadioButtonId { get; private set; } = NoId;
        public override void OnViewAdded(View child)
        {
            base.OnViewAdded(child);
            if (child is RadioButton button)
            {
                if (button.Id == NoId) button.Id = GenerateViewId();
                button.CheckedChange += (s, e) => { if (e.IsChecked) Check(button.Id); };
                if (button.Checked) Check(button.Id);
            }
        }
        public void Check(int id)
        {
            if (CheckedRadioButtonId == id) return;
            CheckedRadioButtonId = id;
            for (var i = 0; i < ChildCount; i++)
                if (GetChildAt(i) is RadioButton button && button.Id != id) button.Checked = false;
            if (FindViewById(id) is RadioButton chosen) chosen.Checked = true;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(id));
        }
        public void ClearCheck() { CheckedRadioButtonId = NoId; for (var i = 0; i < ChildCount; i++) if (GetChildAt(i) is RadioButton b) b.Checked = false; }
        public class CheckedChangeEventArgs : EventArgs { public CheckedChangeEventArgs(int checkedId) { CheckedId = checkedId; } public int CheckedId { get; } }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var src = (attrs as XmlAttributeSet)?.GetAttributeValue(Content.Res.ResourceTable.AndroidNs.NamespaceName, "src");
            // The src reference only becomes a resource id; no image is loaded.
            if (src != null) SetImageResource(Content.Res.ResourceTable.IdOfReference(src));
        }
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }
        protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public Drawable Drawable { get; private set; }
        public int ImageResourceId { get; private set; }
        public Bitmap ImageBitmap { get; private set; }
        public Net.Uri ImageUri { get; private set; }
        public ScaleType GetScaleType() => CurrentScaleType;
        public ScaleType CurrentScaleType { get; private set; } = ScaleType.FitCenter;
        public ColorStateList ImageTintList { get; set; }
        public ColorFilter ColorFilter { get; private set; }
        public bool AdjustViewBounds { get; set; }
        public Matrix ImageMatrix { get; set; } = new Matrix();
        /// <summary>
        /// The Drawable holds only the resource id and no image is decoded.
        /// </summary>
        public virtual void SetImageResource(int resId) { ImageResourceId = resId; ImageBitmap = null; Drawable = resId == 0 ? null : new Drawable { ResourceId = resId }; }
        public virtual void SetImageDrawable(Drawable drawable) { Drawable = drawable; ImageBitmap = (drawable as BitmapDrawable)?.Bitmap; ImageResourceId = drawable?.ResourceId ?? 0; }
        public virtual void SetImageBitmap(Bitmap bm) => SetImageDrawable(bm == null ? null : new BitmapDrawable(Resources, bm));
        /// <summary>
        /// Nothing is read from the URI; a blank Drawable only marks that an image was set.
        /// </summary>
        public void SetImageURI(Net.Uri uri) { ImageUri = uri; Drawable = uri == null ? null : new Drawable(); }
        public void SetScaleType(ScaleType scaleType) => CurrentScaleType = scaleType;
        public void SetColorFilter(Color color) => ColorFilter = new PorterDuffColorFilter(color, PorterDuff.Mode.SrcAtop);
        public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = new PorterDuffColorFilter(color, mode);
        public void SetColorFilter(ColorFilter cf) => ColorFilter = cf;
        public void ClearColorFilter() => ColorFilter = null;
        /// <summary>
        /// Changes the whole view's Alpha here, unlike Android, where image alpha applies to the
        /// drawable alone and leaves view alpha as it was.
        /// </summary>
        public void SetImageAlpha(int alpha) => Alpha = alpha / 255f;
        public void SetMaxHeight(int maxHeight) => MaxHeight = maxHeight;
        public void SetMaxWidth(int maxWidth) => MaxWidth = maxWidth;
        public int MaxHeight { get; private set; } = int.MaxValue;
        public int MaxWidth { get; private set; } = int.MaxValue;

        public sealed class ScaleType : Java.Lang.Object
        {
            private ScaleType() { }
            public static ScaleType Center { get; } = new ScaleType();
            public static ScaleType CenterCrop { get; } = new ScaleType();
            public static ScaleType CenterInside { get; } = new ScaleType();
            public static ScaleType FitCenter { get; } = new ScaleType();
            public static ScaleType FitXy { get; } = new ScaleType();
            public static ScaleType FitStart { get; } = new ScaleType();
            public static ScaleType FitEnd { get; } = new ScaleType();
            public static ScaleType Matrix { get; } = new ScaleType();
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { Clickable = true; }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; }
        public ImageButton(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }
        protected ImageButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class ProgressBar : View
    {
        private int _progress;
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected ProgressBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public int Max { get; set; } = 100;
        public int Min { get; set; }
        public bool Indeterminate { get; set; }
        public virtual int Progress { get => _progress; set => _progress = System.Math.Clamp(value, Min, Max); }
        public Drawable IndeterminateDrawable { get; set; }
        public Drawable ProgressDrawable { get; set; }
        public ColorStateList IndeterminateTintList { get; set; }
        public ColorStateList ProgressTintList { get; set; }
        public void SetProgress(int progress, bool animate) => Progress = progress;
        public void IncrementProgressBy(int diff) => Progress += diff;
    }

    public class Toast : Java.Lang.Object
    {
        private Toast(Context context, string text, ToastLength duration) { Context = context; Text = text; Duration = duration; }
        public Context Context { get; }
        private string _text;
        /// <summary>The toast's text, or the texts of the custom view that it shows.</summary>
        public string Text { get => _text ?? TextOf(View); private set => _text = value; }
        private static string TextOf(View view) => view is TextView label ? label.Text
            : view is ViewGroup group ? string.Join(" ", Enumerable.Range(0, group.ChildCount).Select(i => TextOf(group.GetChildAt(i))).Where(t => !string.IsNullOrEmpty(t)))
            : null;
        public virtual ToastLength Duration { get; set; }
        public View View { get; set; }
        /// <summary>Toasts shown so far, newest last.</summary>
        public static List<Toast> Shown { get; } = new List<Toast>();
        public Toast(Context context) : this(context, null, ToastLength.Short) { }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context, text, duration);
        public static Toast MakeText(Context context, ICharSequence text, ToastLength duration) => new Toast(context, text?.ToString(), duration);
        public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast(context, context.GetString(resId), duration);
        public void SetText(string text) => Text = text;
        public void SetGravity(GravityFlags gravity, int xOffset, int yOffset) { }
        /// <summary>
        /// A shown toast stays in Shown until Cancel, because no duration ever ends it and nothing
        /// is drawn, unlike Android toasts, which hide on their own after their length.
        /// </summary>
        public virtual void Show() { lock (Shown) Shown.Add(this); }
        public void Cancel() { lock (Shown) Shown.Remove(this); }
    }

    public class PopupWindow : Java.Lang.Object
    {
        public PopupWindow() { }
        public PopupWindow(Context context) { }
        public PopupWindow(View contentView, int width, int height) : this(contentView, width, height, false) { }
        public PopupWindow(View contentView, int width, int height, bool focusable) { ContentView = contentView; Width = width; Height = height; Focusable = focusable; }
        public View ContentView { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public bool Focusable { get; set; }
        public bool OutsideTouchable { get; set; }
        public bool Touchable { get; set; } = true;
        public bool IsShowing { get; private set; }
        public int AnimationStyle { get; set; }
        public float Elevation { get; set; }
        public View Anchor { get; private set; }
        public event EventHandler DismissEvent;
        /// <summary>
        /// The background is dropped here.
        /// </summary>
        public void SetBackgroundDrawable(Drawable background) { }
        public void ShowAsDropDown(View anchor) => ShowAsDropDown(anchor, 0, 0);
        /// <summary>
        /// Offsets and gravity are ignored: only the anchor is recorded and the popup is marked as
        /// showing.
        /// </summary>
        public void ShowAsDropDown(View anchor, int xoff, int yoff) { Anchor = anchor; Shown(); }
        public void ShowAsDropDown(View anchor, int xoff, int yoff, GravityFlags gravity) => ShowAsDropDown(anchor, xoff, yoff);
        public void ShowAtLocation(View parent, GravityFlags gravity, int x, int y) { Anchor = parent; Shown(); }
        /// <summary>
        /// Does nothing here.
        /// </summary>
        public void Update() { }
        public void Update(int width, int height) { Width = width; Height = height; }
        public void Dismiss() { if (!IsShowing) return; IsShowing = false; lock (_showing) _showing.Remove(this); DismissEvent?.Invoke(this, EventArgs.Empty); }
        private void Shown() { IsShowing = true; lock (_showing) { _showing.Remove(this); _showing.Add(this); } }
        private static readonly List<PopupWindow> _showing = new List<PopupWindow>();
        /// <summary>The popups on screen, the newest last.</summary>
        public static IReadOnlyList<PopupWindow> Showing { get { lock (_showing) return _showing.ToList(); } }
    }

    public class ListPopupWindow : Java.Lang.Object
    {
        private readonly Context _context;
        public ListPopupWindow(Context context) { _context = context; }
        /// <summary>The list of the adapter's rows, built when the popup shows.</summary>
        public ListView ListView { get; private set; }
        public View AnchorView { get; set; }
        public bool IsShowing { get; private set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public bool Modal { get; set; }
        public IListAdapter Adapter { get; private set; }
        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;
        public void SetAdapter(IListAdapter adapter) => Adapter = adapter;
        /// <summary>
        /// The ListView is built once, at the first Show, with the adapter of that moment; a later
        /// SetAdapter does not reach it, while on Android the list takes the new adapter.
        /// </summary>
        public void Show() { ListView ??= new ListView(_context) { Adapter = Adapter }; IsShowing = true; lock (_showing) { _showing.Remove(this); _showing.Add(this); } }
        public void Dismiss() { IsShowing = false; lock (_showing) _showing.Remove(this); }
        /// <summary>
        /// The click event gets no parent and no view, only the position as both position and id,
        /// and the popup stays open.
        /// </summary>
        public void PerformItemClick(int position) => ItemClick?.Invoke(this, new AdapterView.ItemClickEventArgs(null, null, position, position));
        private static readonly List<ListPopupWindow> _showing = new List<ListPopupWindow>();
        /// <summary>The list popups on screen, the newest last.</summary>
        public static IReadOnlyList<ListPopupWindow> Showing { get { lock (_showing) return _showing.ToList(); } }
    }

    public class PopupMenu : Java.Lang.Object
    {
        public PopupMenu(Context context, View anchor) { Anchor = anchor; }
        public View Anchor { get; }
        public IMenu Menu { get; } = new Menu();
        public IMenuInflater MenuInflater { get; } = new MenuInflater();
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
        public event EventHandler<DismissEventArgs> DismissEvent;
        public bool IsShowing { get; private set; }
        public void Inflate(int menuRes) => MenuInflater.Inflate(menuRes, Menu);
        public void Show() { IsShowing = true; lock (_showing) { _showing.Remove(this); _showing.Add(this); } }
        public void Dismiss() { IsShowing = false; lock (_showing) _showing.Remove(this); DismissEvent?.Invoke(this, new DismissEventArgs()); }
        private static readonly List<PopupMenu> _showing = new List<PopupMenu>();
        /// <summary>The popup menus on screen, the newest last.</summary>
        public static IReadOnlyList<PopupMenu> Showing { get { lock (_showing) return _showing.ToList(); } }
        /// <summary>The user picks an item of the menu.</summary>
        public void PerformItemClick(IMenuItem item) { MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(item)); Dismiss(); }
        public class MenuItemClickEventArgs : EventArgs { public MenuItemClickEventArgs(IMenuItem item) { Item = item; } public IMenuItem Item { get; } public bool Handled { get; set; } = true; }
        public class DismissEventArgs : EventArgs { }
    }

    public class VideoView : SurfaceView
    {
        public VideoView(Context context) : base(context) { }
        public VideoView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public VideoView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        public VideoView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs) { }
        protected VideoView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public Net.Uri VideoUri { get; private set; }
        public bool IsPlaying { get; private set; }
        public int CurrentPosition { get; private set; }
        /// <summary>
        /// Always 0 here, because no media is loaded.
        /// </summary>
        public int Duration => 0;
        public void SetVideoURI(Net.Uri uri) => VideoUri = uri;
        public void SetVideoURI(Net.Uri uri, IDictionary<string, string> headers) => VideoUri = uri;
        public void SetVideoPath(string path) => VideoUri = Net.Uri.Parse(path);
        public void SetMediaController(MediaController controller) { }
        /// <summary>
        /// Only the flag changes; nothing plays and CurrentPosition does not advance.
        /// </summary>
        public void Start() => IsPlaying = true;
        public void Pause() => IsPlaying = false;
        public void StopPlayback() { IsPlaying = false; CurrentPosition = 0; }
        public void Suspend() => IsPlaying = false;
        public void SeekTo(int msec) => CurrentPosition = msec;
        public void SetOnPreparedListener(Media.MediaPlayer.IOnPreparedListener listener) => _prepared = listener;
        /// <summary>
        /// Info, completion and error listeners are dropped here, so they are never called;
        /// completion reaches only the Completion event, through PerformCompletion.
        /// </summary>
        public void SetOnInfoListener(Media.MediaPlayer.IOnInfoListener listener) { }
        public void SetOnCompletionListener(Media.MediaPlayer.IOnCompletionListener listener) { }
        public void SetOnErrorListener(Media.MediaPlayer.IOnErrorListener listener) { }
        private Media.MediaPlayer.IOnPreparedListener _prepared;
        public event EventHandler Prepared;
        public event EventHandler Completion;
        /// <summary>The video is loaded and ready to play.</summary>
        public void PerformPrepared(Media.MediaPlayer player) { _prepared?.OnPrepared(player); Prepared?.Invoke(this, EventArgs.Empty); }
        public void PerformCompletion() { IsPlaying = false; Completion?.Invoke(this, EventArgs.Empty); }
    }

    public class SurfaceView : View
    {
        public SurfaceView(Context context) : base(context) { }
        public SurfaceView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected SurfaceView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class MediaController : FrameLayout
    {
        public MediaController(Context context) : base(context) { }
        /// <summary>
        /// Every method of this controller has an empty body: nothing is anchored, attached, shown
        /// or hidden.
        /// </summary>
        public void SetAnchorView(View view) { }
        public void SetMediaPlayer(Java.Lang.Object player) { }
        public void Show() { }
        public void Hide() { }
    }

}

namespace Android.Text.Util
{
    [Flags]
    public enum MatchOptions { WebUrls = 1, EmailAddresses = 2, PhoneNumbers = 4, All = 15 }
    public static class Linkify
    {
        /// <summary>
        /// Always returns true and adds no link spans, unlike Android, which adds URL spans for the
        /// matches it finds and returns true only when it found some.
        /// </summary>
        public static bool AddLinks(Android.Widget.TextView text, MatchOptions mask) => true;
    }
}
