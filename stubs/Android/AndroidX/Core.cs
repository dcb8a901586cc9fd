// Stand-in for the Android platform: the AndroidX Core bindings (compat helpers that forward to the
// platform stand-in), and the NestedScrollView and accessibility compat types.
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Accessibility;

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static int GetColor(Context context, int id) => context.GetColor(id).ToArgb();
        public static Drawable GetDrawable(Context context, int id) => context.GetDrawable(id);
        public static ColorStateList GetColorStateList(Context context, int id) => context.GetColorStateList(id);
        public static Android.Content.PM.Permission CheckSelfPermission(Context context, string permission) => context.CheckSelfPermission(permission);
        /// <summary>
        /// The options bundle is dropped in this stub, unlike AndroidX, which passes it to the
        /// platform.
        /// </summary>
        public static void StartActivity(Context context, Intent intent, Bundle options) => context.StartActivity(intent);
        /// <summary>
        /// Gives only the primary external files directory here, while AndroidX returns one entry
        /// per shared storage volume.
        /// </summary>
        public static Java.IO.File[] GetExternalFilesDirs(Context context, string type) => new[] { context.GetExternalFilesDir(type) };
        /// <summary>
        /// Flags are ignored in this stub, so the exported constants below have no effect, unlike
        /// AndroidX, which passes them to the platform.
        /// </summary>
        public static void RegisterReceiver(Context context, BroadcastReceiver receiver, IntentFilter filter, int flags) => context.RegisterReceiver(receiver, filter);
        public const int ReceiverExported = 2;
        public const int ReceiverNotExported = 4;
    }

    /// <summary>Hands out content:// uris for the app's own files.</summary>
    public class FileProvider : ContentProvider
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) =>
            Android.Net.Uri.Parse("content://" + authority + "/" + System.Uri.EscapeDataString(file.AbsolutePath.TrimStart('/')).Replace("%2F", "/"));
    }
}

namespace Android.Content
{
    public abstract class ContentProvider : Java.Lang.Object { }
}

namespace AndroidX.Core.Content.Resources
{
    public static class ResourcesCompat
    {
        /// <summary>
        /// Makes a typeface from a family named after the resource entry here, while AndroidX loads
        /// the font that the resource id names.
        /// </summary>
        public static Typeface GetFont(Context context, int id) => Typeface.Create(context.Resources.GetResourceEntryName(id), TypefaceStyle.Normal);
        /// <summary>
        /// This and the next method ignore the theme in this stub, while AndroidX resolves theme
        /// attributes with it.
        /// </summary>
        public static Drawable GetDrawable(Android.Content.Res.Resources res, int id, Android.Content.Res.Resources.Theme theme) => res.GetDrawable(id);
        public static int GetColor(Android.Content.Res.Resources res, int id, Android.Content.Res.Resources.Theme theme) => res.GetColor(id);
    }
}

namespace AndroidX.Core.Content.Res
{
    public static class ResourcesCompat
    {
        public static Typeface GetFont(Context context, int id) => AndroidX.Core.Content.Resources.ResourcesCompat.GetFont(context, id);
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);
        public static bool ShouldShowRequestPermissionRationale(Android.App.Activity activity, string permission) => activity.ShouldShowRequestPermissionRationale(permission);
        public static void FinishAffinity(Android.App.Activity activity) => activity.FinishAffinity();
    }

    public class NotificationManagerCompat : Java.Lang.Object
    {
        private readonly NotificationManager _manager;
        private NotificationManagerCompat(Context context) { _manager = (NotificationManager)context.GetSystemService(Context.NotificationService); }
        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat(context);
        public bool AreNotificationsEnabled() => _manager.AreNotificationsEnabled();
        public void Notify(int id, Notification notification) => _manager.Notify(id, notification);
        public void Cancel(int id) => _manager.Cancel(id);
        public void CancelAll() => _manager.CancelAll();
    }

    public class NotificationCompat : Java.Lang.Object
    {
        public const int PriorityDefault = 0;
        public const int PriorityHigh = 1;
        public class Builder : Java.Lang.Object
        {
            private readonly Notification _notification = new Notification();
            public Builder(Context context, string channelId) { _notification.ChannelId = channelId; }
            public Builder SetContentTitle(string title) { _notification.Title = title; return this; }
            public Builder SetContentText(string text) { _notification.Text = text; return this; }
            /// <summary>
            /// The icon, auto-cancel, priority, color and style set here and below are dropped in
            /// this stub, while AndroidX puts them on the notification.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Builder SetPriority(int pri) => this;
            public Builder SetColor(int argb) => this;
            public Builder SetContentIntent(PendingIntent intent) { _notification.ContentIntent = intent; return this; }
            public Builder SetStyle(Style style) => this;
            public Notification Build() => _notification;
        }
        public abstract class Style : Java.Lang.Object { }
        public class BigTextStyle : Style { public BigTextStyle BigText(string text) => this; }
    }
}

namespace AndroidX.Core.View
{
    using AndroidX.Core.View.Accessibility;

    public static class ViewCompat
    {
        /// <summary>
        /// Only stores the delegate in a view tag here, so the platform never calls it, unlike
        /// AndroidX, which installs it on the view.
        /// </summary>
        public static void SetAccessibilityDelegate(Android.Views.View v, AccessibilityDelegateCompat @delegate) => v.SetTag(AccessibilityDelegateCompat.TagKey, @delegate);
        /// <summary>
        /// Sets keyboard focusability and never clears it here, while AndroidX sets a separate
        /// screen-reader-focusable flag.
        /// </summary>
        public static void SetScreenReaderFocusable(Android.Views.View view, bool screenReaderFocusable) => view.Focusable = screenReaderFocusable || view.Focusable;
        public static void SetAccessibilityHeading(Android.Views.View view, bool isHeading) => view.AccessibilityHeading = isHeading;
        public static void SetImportantForAccessibility(Android.Views.View view, int mode) => view.ImportantForAccessibility = (ImportantForAccessibility)mode;
        public static void SetElevation(Android.Views.View view, float elevation) => view.Elevation = elevation;
        public static void SetBackgroundTintList(Android.Views.View view, ColorStateList tintList) => view.BackgroundTintList = tintList;
        /// <summary>
        /// Does nothing in this stub, so the listener is never called, unlike AndroidX.
        /// </summary>
        public static void SetOnApplyWindowInsetsListener(Android.Views.View v, IOnApplyWindowInsetsListener listener) { }
        public static int GenerateViewId() => Android.Views.View.GenerateViewId();
        public static bool IsAttachedToWindow(Android.Views.View view) => view.IsAttachedToWindow;
        public static bool IsLaidOut(Android.Views.View view) => view.IsLaidOut;
        public static void ReplaceAccessibilityAction(Android.Views.View view, AccessibilityNodeInfoCompat.AccessibilityActionCompat replacedAction, string label, IAccessibilityViewCommand command) { }
        /// <summary>
        /// Always an empty object here, with no insets and no visible types, while AndroidX reports
        /// the window's actual insets.
        /// </summary>
        public static WindowInsetsCompat GetRootWindowInsets(Android.Views.View view) => new WindowInsetsCompat();
    }

    public interface IOnApplyWindowInsetsListener : IJavaObject { WindowInsetsCompat OnApplyWindowInsets(Android.Views.View v, WindowInsetsCompat insets); }

    public class WindowInsetsCompat : Java.Lang.Object
    {
        public Insets GetInsets(int typeMask) => Insets.None;
        public bool IsVisible(int typeMask) => false;
        public static class Type
        {
            public static int Ime() => 8;
            public static int SystemBars() => 7;
            public static int StatusBars() => 1;
            public static int NavigationBars() => 2;
        }
    }

    public class WindowInsetsControllerCompat : Java.Lang.Object
    {
        public bool AppearanceLightStatusBars { get; set; }
        public bool AppearanceLightNavigationBars { get; set; }
        public void Hide(int types) { }
        public void Show(int types) { }
    }

    public static class WindowCompat
    {
        public static WindowInsetsControllerCompat GetInsetsController(Window window, Android.Views.View view) => new WindowInsetsControllerCompat();
        public static void SetDecorFitsSystemWindows(Window window, bool decorFitsSystemWindows) { }
    }

    public class AccessibilityDelegateCompat : Java.Lang.Object
    {
        internal const int TagKey = 0x7f7f0001;
        public virtual void OnInitializeAccessibilityNodeInfo(Android.Views.View host, AccessibilityNodeInfoCompat info) { }
        public virtual void OnInitializeAccessibilityEvent(Android.Views.View host, AccessibilityEvent e) { }
        public virtual bool PerformAccessibilityAction(Android.Views.View host, int action, Bundle args) => false;
        public virtual void SendAccessibilityEvent(Android.Views.View host, int eventType) { }
    }

    public interface IAccessibilityViewCommand : IJavaObject { }
}

namespace AndroidX.Core.View.Accessibility
{
    public class AccessibilityNodeInfoCompat : Java.Lang.Object
    {
        private readonly List<AccessibilityActionCompat> _actions = new();
        public string ClassName { get; set; }
        public string ContentDescription { get; set; }
        public string Text { get; set; }
        public string HintText { get; set; }
        public string RoleDescription { get; set; }
        public string StateDescription { get; set; }
        public string TooltipText { get; set; }
        public bool Clickable { get; set; }
        public bool Checkable { get; set; }
        public bool Checked { get; set; }
        public bool Selected { get; set; }
        public bool Heading { get; set; }
        public bool Enabled { get; set; } = true;
        public bool ScreenReaderFocusable { get; set; }
        public IList<AccessibilityActionCompat> ActionList => _actions;
        public void AddAction(AccessibilityActionCompat action) => _actions.Add(action);
        public bool RemoveAction(AccessibilityActionCompat action) => _actions.RemoveAll(a => a.Id == action.Id) > 0;
        public void SetCollectionItemInfo(Java.Lang.Object collectionItemInfo) { }

        public class AccessibilityActionCompat : Java.Lang.Object
        {
            public AccessibilityActionCompat(int actionId, string label) { Id = actionId; Label = label; }
            public AccessibilityActionCompat(int actionId, Java.Lang.ICharSequence label) : this(actionId, label?.ToString()) { }
            public int Id { get; }
            public string Label { get; }
            public static AccessibilityActionCompat ActionClick { get; } = new AccessibilityActionCompat(16, (string)null);
            public static AccessibilityActionCompat ActionLongClick { get; } = new AccessibilityActionCompat(32, (string)null);
        }
    }
}

namespace AndroidX.Core.Widget
{
    public class NestedScrollView : Android.Widget.FrameLayout
    {
        public NestedScrollView(Context context) : base(context) { }
        public NestedScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public NestedScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected NestedScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public bool FillViewport { get; set; }
        public bool SmoothScrollingEnabled { get; set; } = true;
        public new event EventHandler<ScrollChangeEventArgs> ScrollChange;
        private IOnScrollChangeListener _listener;
        public void SetOnScrollChangeListener(IOnScrollChangeListener listener) => _listener = listener;
        /// <summary>
        /// Jumps straight to the position here, with none of AndroidX's animation.
        /// </summary>
        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
        public bool FullScroll(FocusSearchDirection direction) { ScrollTo(0, direction == FocusSearchDirection.Up ? 0 : int.MaxValue / 2); return true; }
        protected override void OnScrollChanged(int l, int t, int oldl, int oldt)
        {
            base.OnScrollChanged(l, t, oldl, oldt);
            _listener?.OnScrollChange(this, l, t, oldl, oldt);
            ScrollChange?.Invoke(this, new ScrollChangeEventArgs(this, l, t, oldl, oldt));
        }
        public interface IOnScrollChangeListener : IJavaObject { void OnScrollChange(NestedScrollView v, int scrollX, int scrollY, int oldScrollX, int oldScrollY); }
        public new class ScrollChangeEventArgs : EventArgs
        {
            public ScrollChangeEventArgs(NestedScrollView v, int scrollX, int scrollY, int oldScrollX, int oldScrollY) { V = v; ScrollX = scrollX; ScrollY = scrollY; OldScrollX = oldScrollX; OldScrollY = oldScrollY; }
            public NestedScrollView V { get; }
            public int ScrollX { get; }
            public int ScrollY { get; }
            public int OldScrollX { get; }
            public int OldScrollY { get; }
        }
    }

    public static class TextViewCompat
    {
        public static void SetTextAppearance(Android.Widget.TextView textView, int resId) => textView.SetTextAppearance(resId);
        public static void SetCompoundDrawableTintList(Android.Widget.TextView textView, ColorStateList tint) { }
    }

}

namespace AndroidX.Core.Graphics
{
    public static class ColorUtils
    {
        /// <summary>
        /// No range check on alpha here, unlike AndroidX, which throws for values outside 0 to 255.
        /// </summary>
        public static int SetAlphaComponent(int color, int alpha) => (color & 0x00FFFFFF) | (alpha << 24);
        public static double CalculateLuminance(int color)
        {
            double Channel(int c) { var v = c / 255.0; return v <= 0.03928 ? v / 12.92 : Math.Pow((v + 0.055) / 1.055, 2.4); }
            return 0.2126 * Channel((color >> 16) & 0xFF) + 0.7152 * Channel((color >> 8) & 0xFF) + 0.0722 * Channel(color & 0xFF);
        }
    }
}

namespace AndroidX.Core.Graphics.Drawable
{
    public static class DrawableCompat
    {
        public static Android.Graphics.Drawables.Drawable Wrap(Android.Graphics.Drawables.Drawable drawable) => drawable;
        public static void SetTint(Android.Graphics.Drawables.Drawable drawable, int tint) => drawable.SetTint(tint);
        public static void SetTintList(Android.Graphics.Drawables.Drawable drawable, ColorStateList tint) => drawable.SetTintList(tint);
    }
}

namespace AndroidX.Core.Util
{
}

namespace AndroidX.Core.Text
{
    public static class HtmlCompat
    {
        public const int FromHtmlModeLegacy = 0;
        public const int FromHtmlModeCompact = 63;
        public static Android.Text.ISpanned FromHtml(string source, int flags) => Android.Text.Html.FromHtml(source, (Android.Text.FromHtmlOptions)flags);
    }
}

namespace AndroidX.Annotations
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class ColorResAttribute : Attribute { }
}

namespace AndroidX.Annotation
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class ColorResAttribute : Attribute { }
}
