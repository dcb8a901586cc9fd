// Stand-in for the Android platform: android.net, android.view.inputmethod, android.view.accessibility,
// android.animation, android.view.animation, android.webkit, android.media and android.Manifest.
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string Camera = "android.permission.CAMERA";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
            public const string ReadMediaImages = "android.permission.READ_MEDIA_IMAGES";
            public const string ReadMediaVideo = "android.permission.READ_MEDIA_VIDEO";
            public const string Internet = "android.permission.INTERNET";
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        private readonly string _text;
        private Uri(string text) { _text = text ?? ""; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);
        public static Uri Empty { get; } = new Uri("");
        private System.Uri Parsed => System.Uri.TryCreate(_text, UriKind.Absolute, out var u) ? u : null;
        public string Scheme => Parsed?.Scheme;
        public string Host => Parsed?.Host;
        public string Authority => Parsed?.Authority;
        public string Path => Parsed != null ? System.Uri.UnescapeDataString(Parsed.AbsolutePath) : _text;
        public string Query => Parsed?.Query.TrimStart('?');
        public string Fragment => Parsed?.Fragment.TrimStart('#');
        public string LastPathSegment => PathSegments.LastOrDefault();
        public IList<string> PathSegments => (Parsed?.AbsolutePath ?? _text).Split('/', StringSplitOptions.RemoveEmptyEntries).Select(System.Uri.UnescapeDataString).ToList();
        public string GetQueryParameter(string key) =>
            (Query ?? "").Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=', 2))
                .Where(p => System.Uri.UnescapeDataString(p[0]) == key).Select(p => p.Length > 1 ? System.Uri.UnescapeDataString(p[1].Replace('+', ' ')) : "").FirstOrDefault();
        public override string ToString() => _text;
        public override bool Equals(object obj) => obj is Uri u && u._text == _text;
        public override int GetHashCode() => _text.GetHashCode();
        public Builder BuildUpon() => new Builder(_text);

        public class Builder : Java.Lang.Object
        {
            private System.UriBuilder _builder;
            public Builder() { _builder = new System.UriBuilder(); }
            internal Builder(string text) { _builder = new System.UriBuilder(text); }
            public Builder Scheme(string scheme) { _builder.Scheme = scheme; return this; }
            public Builder Authority(string authority) { _builder.Host = authority; return this; }
            public Builder AppendPath(string segment) { _builder.Path = _builder.Path.TrimEnd('/') + "/" + System.Uri.EscapeDataString(segment); return this; }
            public Builder AppendQueryParameter(string key, string value)
            {
                var pair = System.Uri.EscapeDataString(key) + "=" + System.Uri.EscapeDataString(value ?? "");
                _builder.Query = string.IsNullOrEmpty(_builder.Query) ? pair : _builder.Query.TrimStart('?') + "&" + pair;
                return this;
            }
            public Uri Build() => Parse(_builder.Uri.ToString());
        }
    }

}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }
    [Flags]
    public enum ShowFlags { Implicit = 1, Forced = 2 }
    [Flags]
    public enum ShowSoftInputFlags { None = 0, Implicit = 1, Forced = 2 }
    public enum ImeAction { Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6, Previous = 7, ImeNull = 0 }
    [Flags]
    public enum ImeFlags { NoExtractUi = 0x10000000, NoFullscreen = 0x2000000 }

    /// <summary>The soft keyboard: shown for one view at a time.</summary>
    public class InputMethodManager : Java.Lang.Object
    {
        public View ShownFor { get; private set; }
        public bool IsAcceptingText => ShownFor != null;
        public bool IsActive => ShownFor != null;
        /// <summary>
        /// Always returns true and records the view as the one the keyboard shows for, whether or
        /// not it has focus; Android can refuse and return false.
        /// </summary>
        public bool ShowSoftInput(View view, ShowFlags flags) { ShownFor = view; return true; }
        public bool ShowSoftInput(View view, ShowSoftInputFlags flags) { ShownFor = view; return true; }
        /// <summary>
        /// The token is never compared, so any shown keyboard is hidden; Android hides it only when
        /// the token belongs to the window being served.
        /// </summary>
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) { var shown = ShownFor != null; ShownFor = null; return shown; }
        public void RestartInput(View view) { }
        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) => ShownFor = ShownFor == null ? Android.App.ActivityStack.Current?.CurrentFocus : null;
    }
}

namespace Android.Views
{
    public interface IBinder : IJavaObject { }

    public partial class View
    {
        private sealed class Binder : Java.Lang.Object, IBinder { }
        private IBinder _windowToken;
        /// <summary>
        /// Made lazily for each view and never null, so two views in one window get different
        /// tokens; on Android the window's views share one token, and it is null while the view is
        /// detached.
        /// </summary>
        public IBinder WindowToken => _windowToken ??= new Binder();
        public IBinder ApplicationWindowToken => WindowToken;
    }
}

namespace Android.Views.Accessibility
{
    public enum EventTypes { ViewClicked = 1, ViewLongClicked = 2, ViewSelected = 4, ViewFocused = 8, ViewTextChanged = 16, WindowStateChanged = 32, Announcement = 0x4000, ViewAccessibilityFocused = 0x8000 }
    public enum Action { Focus = 1, ClearFocus = 2, Select = 4, ClearSelection = 8, Click = 16, LongClick = 32, AccessibilityFocus = 64, ClearAccessibilityFocus = 128 }

    public interface IAccessibilityEventSource : IJavaObject { }

    public class AccessibilityManager : Java.Lang.Object
    {
        internal static readonly List<string> Announced = new();
        /// <summary>Whether a screen reader runs; the user (or a test) turns it on.</summary>
        public static bool ScreenReaderOn { get; set; }
        public bool IsEnabled => ScreenReaderOn;
        public bool IsTouchExplorationEnabled => ScreenReaderOn;
        /// <summary>
        /// Android hands the event to the running accessibility services; here only its text,
        /// joined by spaces, is kept for Announcements whatever ScreenReaderOn says, and an event
        /// with no text leaves no trace.
        /// </summary>
        public void SendAccessibilityEvent(AccessibilityEvent e) { if (e.Text.Count > 0) lock (Announced) Announced.Add(string.Join(" ", e.Text)); }
        public static IReadOnlyList<string> Announcements { get { lock (Announced) return Announced.ToList(); } }
    }

    public class AccessibilityEvent : Java.Lang.Object
    {
        private AccessibilityEvent(EventTypes type) { EventType = type; }
        public EventTypes EventType { get; set; }
        public IList<Java.Lang.ICharSequence> Text { get; } = new List<Java.Lang.ICharSequence>();
        public string ClassName { get; set; }
        public string ContentDescription { get; set; }
        public static AccessibilityEvent Obtain() => new AccessibilityEvent(0);
        public static AccessibilityEvent Obtain(EventTypes eventType) => new AccessibilityEvent(eventType);
    }

    public class AccessibilityNodeInfo : Java.Lang.Object
    {
        private readonly List<AccessibilityAction> _actions = new();
        public string ClassName { get; set; }
        public string ContentDescription { get; set; }
        public string Text { get; set; }
        public string HintText { get; set; }
        public string TooltipText { get; set; }
        public bool Clickable { get; set; }
        public bool Checkable { get; set; }
        public bool Checked { get; set; }
        public bool Selected { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Heading { get; set; }
        public bool Focusable { get; set; }
        public bool ScreenReaderFocusable { get; set; }
        public string RoleDescription { get; set; }
        public Java.Lang.ICharSequence ContentDescriptionFormatted { get => ContentDescription == null ? null : new Java.Lang.String(ContentDescription); set => ContentDescription = value?.ToString(); }
        public IList<AccessibilityAction> ActionList => _actions;
        public void AddAction(AccessibilityAction action) => _actions.Add(action);
        public void AddAction(Action action) => _actions.Add(new AccessibilityAction((int)action, (string)null));
        public bool RemoveAction(AccessibilityAction action) => _actions.RemoveAll(a => a.Id == action.Id) > 0;
        public void SetCollectionItemInfo(CollectionItemInfo info) => CollectionItemInfoValue = info;
        public CollectionItemInfo CollectionItemInfoValue { get; private set; }

        public class AccessibilityAction : Java.Lang.Object
        {
            public AccessibilityAction(int actionId, Java.Lang.ICharSequence label) { Id = actionId; Label = label?.ToString(); }
            public AccessibilityAction(int actionId, string label) { Id = actionId; Label = label; }
            public int Id { get; }
            public string Label { get; }
            public static AccessibilityAction ActionClick { get; } = new AccessibilityAction((int)Action.Click, (string)null);
            public static AccessibilityAction ActionLongClick { get; } = new AccessibilityAction((int)Action.LongClick, (string)null);
        }

        public class CollectionItemInfo : Java.Lang.Object
        {
            /// <summary>
            /// The row and column spans are taken but dropped, while Android's item info keeps
            /// them.
            /// </summary>
            private CollectionItemInfo(int rowIndex, int rowSpan, int columnIndex, int columnSpan, bool heading) { RowIndex = rowIndex; ColumnIndex = columnIndex; Heading = heading; }
            public int RowIndex { get; }
            public int ColumnIndex { get; }
            public bool Heading { get; }
            public static CollectionItemInfo Obtain(int rowIndex, int rowSpan, int columnIndex, int columnSpan, bool heading) => new(rowIndex, rowSpan, columnIndex, columnSpan, heading);
        }
    }
}

namespace Android.Animation
{
    /// <summary>Animators end at once: the target holds the end value, and the listeners hear start and end.</summary>
    public abstract class Animator : Java.Lang.Object
    {
        private readonly List<IAnimatorListener> _listeners = new();
        public event EventHandler AnimationStart;
        public event EventHandler AnimationEnd;
        public bool IsRunning { get; private set; }
        public long Duration { get; protected set; }
        public virtual Animator SetDuration(long duration) { Duration = duration; return this; }
        /// <summary>
        /// Only stored; Start never waits for it, where Android delays the start by this many
        /// milliseconds.
        /// </summary>
        public long StartDelay { get; set; }
        public void AddListener(IAnimatorListener listener) => _listeners.Add(listener);
        public void RemoveAllListeners() => _listeners.Clear();
        public void SetInterpolator(Views.Animations.IInterpolator interpolator) { }
        public virtual void Start()
        {
            IsRunning = true;
            foreach (var l in _listeners.ToList()) l.OnAnimationStart(this);
            AnimationStart?.Invoke(this, EventArgs.Empty);
            Run();
            IsRunning = false;
            foreach (var l in _listeners.ToList()) l.OnAnimationEnd(this);
            AnimationEnd?.Invoke(this, EventArgs.Empty);
        }
        protected virtual void Run() { }
        /// <summary>
        /// Start clears IsRunning before it returns, so Cancel only notifies when called from
        /// within Start's own callbacks; Android also calls OnAnimationEnd after OnAnimationCancel,
        /// which Cancel here does not.
        /// </summary>
        public virtual void Cancel() { if (!IsRunning) return; IsRunning = false; foreach (var l in _listeners.ToList()) l.OnAnimationCancel(this); }
        public virtual void End() { }

        public interface IAnimatorListener : IJavaObject
        {
            void OnAnimationCancel(Animator animation);
            void OnAnimationEnd(Animator animation);
            void OnAnimationRepeat(Animator animation);
            void OnAnimationStart(Animator animation);
        }
    }

    public abstract class AnimatorListenerAdapter : Java.Lang.Object, Animator.IAnimatorListener
    {
        public virtual void OnAnimationCancel(Animator animation) { }
        public virtual void OnAnimationEnd(Animator animation) { }
        public virtual void OnAnimationRepeat(Animator animation) { }
        public virtual void OnAnimationStart(Animator animation) { }
    }

    public class ValueAnimator : Animator
    {
        protected float[] Values = System.Array.Empty<float>();
        public event EventHandler<AnimatorUpdateEventArgs> Update;
        /// <summary>
        /// A Java.Lang.Float holding the last value, also for OfInt, where Android gives an
        /// Integer; it is null when no values were given.
        /// </summary>
        public Java.Lang.Object AnimatedValue => Values.Length == 0 ? null : new Java.Lang.Float(Values[^1]);
        public static ValueAnimator OfFloat(params float[] values) => new ValueAnimator { Values = values };
        public static ValueAnimator OfInt(params int[] values) => new ValueAnimator { Values = values.Select(v => (float)v).ToArray() };
        public new ValueAnimator SetDuration(long duration) { base.SetDuration(duration); return this; }
        /// <summary>
        /// Update fires once, with no frames in between, where Android calls it on every frame.
        /// </summary>
        protected override void Run() => Update?.Invoke(this, new AnimatorUpdateEventArgs(this));
        public class AnimatorUpdateEventArgs : EventArgs { public AnimatorUpdateEventArgs(ValueAnimator animation) { Animation = animation; } public ValueAnimator Animation { get; } }
    }

    public class ObjectAnimator : ValueAnimator
    {
        private Java.Lang.Object _target;
        private string _property;
        public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values) => new ObjectAnimator { _target = target, _property = propertyName, Values = values };
        public new ObjectAnimator SetDuration(long duration) { base.SetDuration(duration); return this; }
        protected override void Run()
        {
            if (_target is View view && Values.Length > 0)
            {
                var end = Values[^1];
                // Only these six property names are set, each to the last value, and any other
                // name changes nothing; Android calls the target's matching setter through
                // reflection.
                switch (_property)
                {
                    case "alpha": view.Alpha = end; break;
                    case "translationX": view.TranslationX = end; break;
                    case "translationY": view.TranslationY = end; break;
                    case "rotation": view.Rotation = end; break;
                    case "scaleX": view.ScaleX = end; break;
                    case "scaleY": view.ScaleY = end; break;
                }
            }
            base.Run();
        }
    }

}

namespace Java.Lang
{
    public sealed class Float : Object
    {
        private readonly float _value;
        public Float(float value) { _value = value; }
        public float FloatValue() => _value;
        public override string ToString() => _value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        public static explicit operator float(Float value) => value._value;
    }
}

namespace Android.Views.Animations
{
    public interface IInterpolator : IJavaObject { }

    /// <summary>View animations end at once; their listeners hear start and end.</summary>
    public class Animation : Java.Lang.Object
    {
        public long Duration { get; set; }
        public bool FillAfter { get; set; }
        public IInterpolator Interpolator { get; set; }
        public event EventHandler<AnimationStartEventArgs> AnimationStart;
        public event EventHandler<AnimationEndEventArgs> AnimationEnd;
        private IAnimationListener _listener;
        public void SetAnimationListener(IAnimationListener listener) => _listener = listener;
        internal void RunToEnd()
        {
            _listener?.OnAnimationStart(this);
            AnimationStart?.Invoke(this, new AnimationStartEventArgs(this));
            _listener?.OnAnimationEnd(this);
            AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
        }
        public interface IAnimationListener : IJavaObject
        {
            void OnAnimationEnd(Animation animation);
            void OnAnimationRepeat(Animation animation);
            void OnAnimationStart(Animation animation);
        }
        public class AnimationStartEventArgs : EventArgs { public AnimationStartEventArgs(Animation animation) { Animation = animation; } public Animation Animation { get; } }
        public class AnimationEndEventArgs : EventArgs { public AnimationEndEventArgs(Animation animation) { Animation = animation; } public Animation Animation { get; } }
    }

    public static class AnimationUtils
    {
        /// <summary>
        /// The id is ignored and a blank animation comes back, where Android inflates the resource
        /// and throws for an unknown id.
        /// </summary>
        public static Animation LoadAnimation(Context context, int id) => new Animation();
    }
}

namespace Android.Webkit
{
    public class MimeTypeMap : Java.Lang.Object
    {
        /// <summary>
        /// A short fixed table; Android knows far more types, so an extension missing here gives
        /// null from GetMimeTypeFromExtension.
        /// </summary>
        private static readonly Dictionary<string, string> Types = new(StringComparer.OrdinalIgnoreCase)
        {
            ["pdf"] = "application/pdf", ["jpg"] = "image/jpeg", ["jpeg"] = "image/jpeg", ["png"] = "image/png", ["gif"] = "image/gif",
            ["heic"] = "image/heic", ["mp4"] = "video/mp4", ["mov"] = "video/quicktime", ["mp3"] = "audio/mpeg", ["txt"] = "text/plain",
            ["doc"] = "application/msword", ["docx"] = "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
            ["xls"] = "application/vnd.ms-excel", ["xlsx"] = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
            ["ppt"] = "application/vnd.ms-powerpoint", ["pptx"] = "application/vnd.openxmlformats-officedocument.presentationml.presentation",
            ["csv"] = "text/csv", ["zip"] = "application/zip", ["html"] = "text/html",
        };
        public static MimeTypeMap Singleton { get; } = new MimeTypeMap();
        public string GetMimeTypeFromExtension(string extension) => extension != null && Types.TryGetValue(extension, out var type) ? type : null;
        public string GetExtensionFromMimeType(string mimeType) => Types.FirstOrDefault(kv => kv.Value == mimeType).Key;
        public bool HasExtension(string extension) => extension != null && Types.ContainsKey(extension);
        public static string GetFileExtensionFromUrl(string url) => System.IO.Path.GetExtension(url?.Split('?')[0] ?? "").TrimStart('.');
    }

    public class WebView : AbsoluteLayout
    {
        public WebView(Context context) : base(context) { }
        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public WebView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected WebView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }
        public string LoadedData { get; private set; }
        public WebViewClient WebViewClient { get; private set; }
        public void SetWebViewClient(WebViewClient client) => WebViewClient = client;
        /// <summary>
        /// Nothing is fetched: unless ShouldOverrideUrlLoading returns true, OnPageStarted and
        /// OnPageFinished run at once on the caller's thread, where Android loads the page
        /// asynchronously.
        /// </summary>
        public virtual void LoadUrl(string url) { Url = url; LoadedData = null; if (WebViewClient?.ShouldOverrideUrlLoading(this, new WebResourceRequestImpl(url)) != true) Finish(url); }
        public virtual void LoadUrl(string url, IDictionary<string, string> additionalHttpHeaders) => LoadUrl(url);
        public void LoadData(string data, string mimeType, string encoding) { LoadedData = data; Finish("about:blank"); }
        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) { Url = baseUrl; LoadedData = data; Finish(baseUrl); }
        private void Finish(string url) { WebViewClient?.OnPageStarted(this, url, null); WebViewClient?.OnPageFinished(this, url); }
        /// <summary>
        /// The script is not run; the callback at once gets the text "null", while Android runs it
        /// and later passes the JSON of its result.
        /// </summary>
        public void EvaluateJavascript(string script, IValueCallback resultCallback) => resultCallback?.OnReceiveValue(new Java.Lang.String("null"));
        public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName) { }
        public bool CanGoBack() => false;
        public void GoBack() { }
        public void Reload() { if (Url != null) LoadUrl(Url); }
        public void StopLoading() { }
        public void ClearCache(bool includeDiskFiles) { }
        public void ClearHistory() { }
        public void Destroy() { }
        public int ContentHeight => 0;
        public static void SetWebContentsDebuggingEnabled(bool enabled) { }

        private class WebResourceRequestImpl : Java.Lang.Object, IWebResourceRequest
        {
            public WebResourceRequestImpl(string url) { Url = Android.Net.Uri.Parse(url); }
            public Android.Net.Uri Url { get; }
            public bool IsForMainFrame => true;
            public IDictionary<string, string> RequestHeaders { get; } = new Dictionary<string, string>();
        }
    }

    /// <summary>The web views' cookie jar: cookies set for a site are kept by its host.</summary>
    public class CookieManager : Java.Lang.Object
    {
        private readonly Dictionary<string, Dictionary<string, string>> _cookies = new();
        public static CookieManager Instance { get; } = new CookieManager();
        public bool AcceptCookie { get; private set; } = true;
        public void SetAcceptCookie(bool accept) => AcceptCookie = accept;
        public void SetCookie(string url, string value)
        {
            if (!AcceptCookie || value == null) return;
            // Only the name and value before the first ';' are kept; attributes such as Domain,
            // Path or Expires, which Android honors, are dropped.
            var pair = value.Split(';')[0].Split('=', 2);
            lock (_cookies)
            {
                var host = Android.Net.Uri.Parse(url).Host ?? url;
                if (!_cookies.TryGetValue(host, out var site)) _cookies[host] = site = new Dictionary<string, string>();
                site[pair[0].Trim()] = pair.Length > 1 ? pair[1].Trim() : string.Empty;
            }
        }
        public void Flush() { }
    }

    public class AbsoluteLayout : ViewGroup
    {
        public AbsoluteLayout(Context context) : base(context) { }
        public AbsoluteLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AbsoluteLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public interface IValueCallback : IJavaObject { void OnReceiveValue(Java.Lang.Object value); }

    public interface IWebResourceRequest : IJavaObject
    {
        Android.Net.Uri Url { get; }
        bool IsForMainFrame { get; }
        IDictionary<string, string> RequestHeaders { get; }
    }

    public class WebResourceError : Java.Lang.Object
    {
        public string Description { get; set; }
        public int ErrorCode { get; set; }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => false;
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual void OnPageStarted(WebView view, string url, Graphics.Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error) { }
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool BuiltInZoomControls { get; set; }
        public bool DisplayZoomControls { get; set; } = true;
        public bool LoadWithOverviewMode { get; set; }
        public bool UseWideViewPort { get; set; }
        public bool AllowFileAccess { get; set; }
        public bool AllowContentAccess { get; set; } = true;
        public bool JavaScriptCanOpenWindowsAutomatically { get; set; }
        public int DefaultFontSize { get; set; } = 16;
        public int TextZoom { get; set; } = 100;
        public string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android 14) stand-in";
        public bool MediaPlaybackRequiresUserGesture { get; set; } = true;
        public CacheModes CacheMode { get; set; }
        public void SetSupportZoom(bool support) { }
        public void SetSupportMultipleWindows(bool support) { }
    }

    public enum CacheModes { Default = -1, NoCache = 2, CacheElseNetwork = 1 }

}

namespace Android.Media
{
    public class MediaPlayer : Java.Lang.Object
    {
        public bool IsPlaying { get; private set; }
        public bool Looping { get; set; }
        /// <summary>
        /// Always 0; Android gives the clip's length in milliseconds, or -1 when it is not known.
        /// </summary>
        public int Duration => 0;
        public int CurrentPosition { get; private set; }
        public int VideoWidth { get; set; }
        public int VideoHeight { get; set; }
        /// <summary>
        /// Only a flag: playback time does not pass here and the completion listener is never
        /// called, unlike on a device.
        /// </summary>
        public void Start() => IsPlaying = true;
        public void Pause() => IsPlaying = false;
        public void Stop() => IsPlaying = false;
        public void Release() => IsPlaying = false;
        public void SeekTo(int msec) => CurrentPosition = msec;
        public void SetVolume(float left, float right) { }
        public void SetOnInfoListener(IOnInfoListener listener) => InfoListener = listener;
        public void SetOnCompletionListener(IOnCompletionListener listener) => CompletionListener = listener;
        internal IOnInfoListener InfoListener { get; private set; }
        internal IOnCompletionListener CompletionListener { get; private set; }
        public interface IOnPreparedListener : IJavaObject { void OnPrepared(MediaPlayer mp); }
        public interface IOnInfoListener : IJavaObject { bool OnInfo(MediaPlayer mp, MediaInfo what, int extra); }
        public interface IOnCompletionListener : IJavaObject { void OnCompletion(MediaPlayer mp); }
        public interface IOnErrorListener : IJavaObject { bool OnError(MediaPlayer mp, MediaError what, int extra); }
    }

    public enum MediaInfo { Unknown = 1, VideoRenderingStart = 3, BufferingStart = 701, BufferingEnd = 702 }
    public enum MediaError { Unknown = 1, ServerDied = 100 }

    /// <summary>Reads what it can of a media file: its size on disk; the stand-in decodes no video.</summary>
    public class MediaMetadataRetriever : Java.Lang.Object
    {
        private string _path;
        public void SetDataSource(string path) => _path = path;
        public void SetDataSource(string uri, IDictionary<string, string> headers) => _path = uri;
        public void SetDataSource(Context context, Android.Net.Uri uri) => _path = uri.Path;
        /// <summary>
        /// Every key gives null, where Android returns the file's metadata as text.
        /// </summary>
        public string ExtractMetadata(MetadataKey keyCode) => null;
        public Graphics.Bitmap GetFrameAtTime(long timeUs) => null;
        public Graphics.Bitmap FrameAtTime => null;
        public void Release() { }
    }

    public enum MetadataKey { Duration = 9, VideoWidth = 18, VideoHeight = 19, VideoRotation = 24, Mimetype = 12 }

}
