// Stand-in for the Android platform: android.app. The application object and an activity stack:
// StartActivity creates the activity and runs OnCreate, OnStart and OnResume; Finish runs OnPause,
// OnStop and OnDestroy, resumes the one below and hands it the result it asked for.
using System.Reflection;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public string Icon { get; set; }
        public string Name { get; set; }
        public bool MainLauncher { get; set; }
        public bool Exported { get; set; }
        public bool NoHistory { get; set; }
        public bool ExcludeFromRecents { get; set; }
        public Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public Content.PM.LaunchMode LaunchMode { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
        public string ParentActivity { get; set; }
        public string TaskAffinity { get; set; }
        public bool ResizeableActivity { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly)]
    public sealed class ApplicationAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string RoundIcon { get; set; }
        public string Theme { get; set; }
        public bool LargeHeap { get; set; }
        public bool AllowBackup { get; set; }
        public bool AllowClearUserData { get; set; }
        public bool Debuggable { get; set; }
        public bool UsesCleartextTraffic { get; set; }
        public string NetworkSecurityConfig { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute(string name) { Name = name; }
        public string Name { get; }
        public string Value { get; set; }
        public string Resource { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string DataHost { get; set; }
        public string DataPathPrefix { get; set; }
        public string DataMimeType { get; set; }
        public int Priority { get; set; }
        public bool AutoVerify { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
        public bool Exported { get; set; }
        public bool Enabled { get; set; }
        public string Permission { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public string Name { get; set; }
        public bool Exported { get; set; }
        public bool Enabled { get; set; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class UsesPermissionAttribute : Attribute
    {
        public UsesPermissionAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    public class Application : ContextWrapper
    {
        internal static string PackageNameOfApp = "com.tellara.droid";
        private static Application _current;
        private readonly List<IActivityLifecycleCallbacks> _callbacks = new List<IActivityLifecycleCallbacks>();

        public Application() { _current = this; }
        public Application(IntPtr javaReference, JniHandleOwnership transfer) : base() { _current = this; }

        /// <summary>The running application, or a plain one where none was started.</summary>
        public static Context Context => _current ??= new Application();
        public override Resources Resources => Resources.System;
        public override Context ApplicationContext => this;

        public virtual void OnCreate() { }
        public virtual void OnLowMemory() { }
        public virtual void OnTerminate() { }
        public virtual void OnTrimMemory(TrimMemory level) { }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) { lock (_callbacks) _callbacks.Add(callback); }
        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) { lock (_callbacks) _callbacks.Remove(callback); }

        internal static void Notify(Action<IActivityLifecycleCallbacks> call)
        {
            if (_current == null) return;
            List<IActivityLifecycleCallbacks> callbacks;
            lock (_current._callbacks) callbacks = _current._callbacks.ToList();
            foreach (var callback in callbacks) call(callback);
        }

        public interface IActivityLifecycleCallbacks : IJavaObject
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }
    }

    public enum TrimMemory { Complete = 80, Moderate = 60, Background = 40, UiHidden = 20, RunningCritical = 15, RunningLow = 10, RunningModerate = 5 }

    /// <summary>Starts the app on the stand-in: its [Application] class, then its MainLauncher activity.</summary>
    public static class AndroidHost
    {
        public static Activity Launch(Assembly app)
        {
            Looper.AfterMessage = View.LayOutScreen;
            Looper.StartProcess();
            var applicationType = app.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
            var application = applicationType != null ? (Application)Activator.CreateInstance(applicationType) : new Application();
            application.OnCreate();
            var launcher = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var intent = new Intent(Intent.ActionMain) { Component = new ComponentName(application, launcher) };
            intent.AddCategory(Intent.CategoryLauncher);
            application.StartActivity(intent);
            return ActivityStack.Current;
        }
    }

    /// <summary>The activities on screen, the top one resumed.</summary>
    public static class ActivityStack
    {
        /// <summary>The app's process ends (swiped away): every activity is destroyed, none is resumed again, and dialogs and popups go with them.</summary>
        public static void Clear()
        {
            Looper.EndProcess();
            List<Activity> all;
            lock (Stack) { all = Stack.ToList(); Stack.Clear(); }
            foreach (var activity in all.AsEnumerable().Reverse()) activity.Destroy();
            foreach (var dialog in Dialog.Showing) dialog.Hide();
            foreach (var popup in Android.Widget.PopupWindow.Showing) popup.Dismiss();
            ProcessEnded?.Invoke();
        }

        /// <summary>What the ended process held in memory (other stand-ins' registrations) goes with it.</summary>
        public static event Action ProcessEnded;

        private static readonly List<Activity> Stack = new List<Activity>();

        public static Activity Current { get { lock (Stack) return Stack.LastOrDefault(); } }
        public static IReadOnlyList<Activity> Activities { get { lock (Stack) return Stack.ToList(); } }

        internal static void Start(Context from, Intent intent, int? requestCode)
        {
            var type = intent.Component?.Type;
            // An intent without a component is never matched to an activity here. On Android the
            // system resolves it and may open a matching activity, or throw
            // ActivityNotFoundException when none exists. This stub only records it in Sent, and
            // for a result request answers from PickedFiles.
            if (type == null)
            {
                // An implicit intent (a browser, a share sheet, a file viewer) leaves the app: it is kept as sent.
                Sent.Add(intent);
                if (requestCode.HasValue && from is Activity picking && PickedFiles.Count > 0) AnswerPicker(picking, requestCode.Value);
                return;
            }
            var caller = from as Activity;
            var activity = (Activity)Activator.CreateInstance(type, nonPublic: true);
            activity.Intent = intent;
            activity.Caller = requestCode.HasValue ? caller : null;
            activity.RequestCode = requestCode ?? -1;
            var below = Current;
            if (intent.Flags.HasFlag(ActivityFlags.ClearTask))
                foreach (var old in Activities.AsEnumerable().Reverse()) old.Destroy();
            else below?.Pause();
            lock (Stack) Stack.Add(activity);
            activity.Create(null);
            // An activity that finishes in OnCreate never shows: the one below was resumed again by Finish.
            if (activity.IsFinishing) return;
            activity.Resume();
            if (below != null && !below.IsFinishing) below.Stop();
        }

        /// <summary>Intents that left the app for another one.</summary>
        public static List<Intent> Sent { get; } = new List<Intent>();

        /// <summary>The files the person picks in the next picker that the app opens for a result (a
        /// gallery or file chooser); while it is empty the picker gives no answer.</summary>
        public static List<string> PickedFiles { get; } = new List<string>();

        private static void AnswerPicker(Activity caller, int requestCode)
        {
            var uris = PickedFiles.Select(path => Net.Uri.Parse("file://" + Path.GetFullPath(path))).ToList();
            PickedFiles.Clear();
            var data = new Intent { Data = uris[0] };
            if (uris.Count > 1)
            {
                data.ClipData = new ClipData("picked", new ClipData.Item(uris[0]));
                foreach (var uri in uris.Skip(1)) data.ClipData.AddItem(new ClipData.Item(uri));
            }
            new Handler(Looper.MainLooper).Post(() => caller.DeliverResult(requestCode, Result.Ok, data));
        }

        internal static void Finish(Activity activity)
        {
            bool wasTop;
            lock (Stack) wasTop = Stack.LastOrDefault() == activity;
            // As on Android: the finishing activity pauses, the caller gets its result and comes back,
            // and only then is the finished one stopped and destroyed.
            activity.Pause();
            lock (Stack) Stack.Remove(activity);
            if (activity.Caller != null && activity.RequestCode >= 0)
                activity.Caller.DeliverResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
            if (wasTop) Current?.Restart();
            activity.Destroy();
        }
    }

    public class Activity : Android.Views.ContextThemeWrapper, Window.ICallback
    {
        private bool _created, _started, _resumed, _destroyed;
        private Intent _intent;

        public Activity() { Window = new Window(this); }
        protected Activity(IntPtr javaReference, JniHandleOwnership transfer) : this() { }

        public Intent Intent { get => _intent ??= new Intent(); set => _intent = value; }
        public Window Window { get; }
        public override Resources Resources => Resources.System;
        public Application Application => Android.App.Application.Context as Application;
        public bool IsFinishing { get; private set; }
        public bool IsTaskRoot => ActivityStack.Activities.FirstOrDefault() == this;
        public bool IsDestroyed => _destroyed;
        public virtual LayoutInflater LayoutInflater => new LayoutInflater(this);
        public View CurrentFocus => Window.CurrentFocus;
        public FragmentManager FragmentManager => _fragmentManager ??= new FragmentManager { Owner = this };
        private FragmentManager _fragmentManager;
        public virtual string Title { get; set; }
        public Content.PM.ScreenOrientation RequestedOrientation { get; set; }
        public virtual ComponentName ComponentName => new ComponentName(this, GetType());
        public virtual IMenuInflater MenuInflater => new MenuInflater();
        internal Activity Caller { get; set; }
        internal int RequestCode { get; set; } = -1;
        internal Result ResultCode { get; private set; } = Result.Canceled;
        internal Intent ResultData { get; private set; }
        internal bool IsResumed => _resumed;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPostCreate(Bundle savedInstanceState) { }
        protected virtual void OnPostResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        protected virtual void OnRestoreInstanceState(Bundle savedInstanceState) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnConfigurationChanged(Configuration newConfig) { }
        public virtual void OnLowMemory() { }
        public virtual void OnBackPressed() => Finish();
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Content.PM.Permission[] grantResults) { }
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e) => false;
        public virtual bool DispatchPopulateAccessibilityEvent(Android.Views.Accessibility.AccessibilityEvent e) => false;
        public IWindowManager WindowManager { get; } = new WindowManagerImpl();
        private class WindowManagerImpl : Java.Lang.Object, IWindowManager { public Display DefaultDisplay { get; } = new Display(); }
        public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e) => false;
        public virtual bool DispatchTouchEvent(MotionEvent ev) => Window.DecorView.DispatchTouchEvent(ev);
        public virtual bool DispatchKeyEvent(KeyEvent e) => e.Action == KeyEventActions.Down ? OnKeyDown(e.KeyCode, e) : OnKeyUp(e.KeyCode, e);
        public virtual void OnWindowFocusChanged(bool hasFocus) { }
        public virtual void OnUserInteraction() { }
        public virtual void OnAttachedToWindow() { }

        internal void Create(Bundle state)
        {
            if (_created) return;
            _created = true;
            OnCreate(state);
            Application.Notify(c => c.OnActivityCreated(this, state));
            OnPostCreate(state);
        }

        internal void Resume()
        {
            if (_destroyed) return;
            if (!_started)
            {
                _started = true;
                OnStart();
                Application.Notify(c => c.OnActivityStarted(this));
            }
            if (_resumed) return;
            _resumed = true;
            OnResume();
            Application.Notify(c => c.OnActivityResumed(this));
            OnPostResume();
        }

        internal void Pause()
        {
            if (!_resumed) return;
            _resumed = false;
            OnPause();
            Application.Notify(c => c.OnActivityPaused(this));
        }

        internal void Stop()
        {
            Pause();
            if (!_started) return;
            _started = false;
            OnStop();
            Application.Notify(c => c.OnActivityStopped(this));
        }

        internal void Restart()
        {
            if (_destroyed) return;
            if (!_started) OnRestart();
            Resume();
        }

        internal void Destroy()
        {
            if (_destroyed) return;
            IsFinishing = true;
            Stop();
            _destroyed = true;
            OnDestroy();
            Application.Notify(c => c.OnActivityDestroyed(this));
        }

        internal void DeliverResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        /// <summary>Android hands an activity a new intent when it is brought to the front again.</summary>
        public void PerformNewIntent(Intent intent) { Intent = intent; OnNewIntent(intent); }

        /// <summary>The user rotates or resizes the screen; the activity handles the change itself.</summary>
        public void PerformConfigurationChanged(Configuration configuration) => OnConfigurationChanged(configuration);

        public virtual void SetContentView(int layoutResID) => Window.SetContentView(LayoutInflater.Inflate(layoutResID, null, false));
        public virtual void SetContentView(View view) => Window.SetContentView(view);
        public virtual void AddContentView(View view, ViewGroup.LayoutParams @params) => (Window.DecorView as ViewGroup)?.AddView(view, @params);
        public virtual View FindViewById(int id) => Window.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;

        public virtual void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            ActivityStack.Finish(this);
        }

        /// <summary>Finishes the activity this one started with the request code.</summary>
        public void FinishActivity(int requestCode)
        {
            foreach (var started in ActivityStack.Activities.Where(a => a.Caller == this && a.RequestCode == requestCode).ToList()) started.Finish();
        }

        public void FinishAffinity() { foreach (var activity in ActivityStack.Activities.AsEnumerable().Reverse()) activity.Finish(); }
        /// <summary>
        /// Only this activity finishes here. On Android the whole task goes, with every activity in
        /// it, and it leaves the recents list.
        /// </summary>
        public void FinishAndRemoveTask() => Finish();
        public void SetResult(Result resultCode) => SetResult(resultCode, null);
        public void SetResult(Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }
        public override void StartActivity(Intent intent) => ActivityStack.Start(this, intent, null);
        public virtual void StartActivityForResult(Intent intent, int requestCode) => ActivityStack.Start(this, intent, requestCode);
        public void StartActivityForResult(Type activityType, int requestCode) => StartActivityForResult(new Intent(this, activityType), requestCode);
        public void OverridePendingTransition(int enterAnim, int exitAnim) { }
        /// <summary>
        /// Android recreates an activity as a new instance: it calls OnDestroy and hands saved
        /// state to the new one. This stub instead reruns OnCreate on the same object with a null
        /// bundle, and never calls OnDestroy.
        /// </summary>
        public void Recreate() { Stop(); _destroyed = false; _created = false; Create(null); Resume(); }
        public bool RequestWindowFeature(WindowFeatures featureId) => true;
        /// <summary>
        /// Only this activity is stopped, and the result is always true. Android moves the whole
        /// task to the background. With nonRoot false, Android does this only when the activity is
        /// the task's root and otherwise returns false.
        /// </summary>
        public bool MoveTaskToBack(bool nonRoot) { Stop(); return true; }
        public void InvalidateOptionsMenu() => _optionsMenu = null;

        private IMenu _optionsMenu;
        /// <summary>The options menu as the activity (and its fragments) fill it when it is first shown.</summary>
        public IMenu OptionsMenu => _optionsMenu ??= CreateOptionsMenu();
        protected virtual IMenu CreateOptionsMenu()
        {
            var menu = new Menu();
            OnCreateOptionsMenu(menu);
            return menu;
        }
        /// <summary>The user picks an item of the options menu.</summary>
        public virtual bool PerformOptionsItemSelected(IMenuItem item) => OnOptionsItemSelected(item);
        public void RunOnUiThread(Action action) { if (Looper.MainLooper.IsCurrentThread) action(); else new Handler(Looper.MainLooper).Post(action); }

        /// <summary>Asks the user; a permission that was granted before is answered at once.</summary>
        public void RequestPermissions(string[] permissions, int requestCode) =>
            OnRequestPermissionsResult(requestCode, permissions, permissions.Select(PermissionState.Check).ToArray());

        /// <summary>
        /// Always false in this stub. Android returns true after the user has denied the permission
        /// without asking not to be asked again.
        /// </summary>
        public bool ShouldShowRequestPermissionRationale(string permission) => false;
        public void PerformBackPressed() => OnBackPressed();
    }

    public partial class FragmentManager : Java.Lang.Object { }

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        public Dialog(Context context) { Context = context; Window = new Window(context); }
        /// <summary>
        /// The theme is dropped here, while Android styles the dialog's window with it.
        /// </summary>
        public Dialog(Context context, int themeResId) : this(context) { }
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnStop() { }
        private bool _created;
        public Context Context { get; }
        public Window Window { get; }
        public bool IsShowing { get; private set; }
        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;
        public event EventHandler ShowEvent;
        public void SetContentView(int layoutResID) => Window.SetContentView(new LayoutInflater(Context).Inflate(layoutResID, null, false));
        public void SetContentView(View view) => Window.SetContentView(view);
        public T FindViewById<T>(int id) where T : View => Window.FindViewById(id) as T;
        public void SetCancelable(bool flag) => Cancelable = flag;
        public bool Cancelable { get; private set; } = true;
        /// <summary>
        /// The flag is ignored in this stub. On Android, when it is true, a touch outside the
        /// dialog cancels it.
        /// </summary>
        public void SetCanceledOnTouchOutside(bool cancel) { }
        public bool RequestWindowFeature(int featureId) => true;
        public virtual void Show()
        {
            if (!_created) { _created = true; OnCreate(null); }
            IsShowing = true;
            lock (_showing) { _showing.Remove(this); _showing.Add(this); }
            OnStart();
            ShowEvent?.Invoke(this, EventArgs.Empty);
        }
        public virtual void Dismiss() { if (!IsShowing) return; IsShowing = false; lock (_showing) _showing.Remove(this); OnStop(); DismissEvent?.Invoke(this, EventArgs.Empty); }
        public virtual void Cancel() { CancelEvent?.Invoke(this, EventArgs.Empty); Dismiss(); }
        public void Hide() { IsShowing = false; lock (_showing) _showing.Remove(this); }

        private static readonly List<Dialog> _showing = new List<Dialog>();
        /// <summary>The dialogs on screen, the newest last.</summary>
        public static IReadOnlyList<Dialog> Showing { get { lock (_showing) return _showing.ToList(); } }
        /// <summary>What a person reads on the dialog besides its views: title, message, buttons (by which) and list items.</summary>
        public virtual string ShownTitle => null;
        public virtual string ShownMessage => null;
        public virtual IReadOnlyDictionary<int, string> ShownButtons => new Dictionary<int, string>();
        public virtual IReadOnlyList<string> ShownItems => Array.Empty<string>();
        /// <summary>The user taps a button of the dialog (-1 positive, -2 negative, -3 neutral).</summary>
        public virtual void PerformButtonClick(int which) => Dismiss();
        /// <summary>The user taps an item of the dialog's list.</summary>
        public virtual void PerformItemClick(int index) => Dismiss();
    }

    public interface IDialogInterface : IJavaObject
    {
        void Dismiss();
        void Cancel();
    }

    public class AlertDialog : Dialog
    {
        protected AlertDialog(Context context) : base(context) { }

        public string Title { get; private set; }
        public string Message { get; private set; }
        public void SetTitle(string title) => Title = title;
        internal readonly Dictionary<DialogButtonType, (string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons = new();

        /// <summary>The user taps one of the dialog's buttons.</summary>
        public void PerformButtonClick(DialogButtonType which)
        {
            if (Buttons.TryGetValue(which, out var button)) button.Handler?.Invoke(this, new DialogClickEventArgs((int)which));
            Dismiss();
        }

        public override string ShownTitle => Title;
        public override string ShownMessage => Message;
        public override IReadOnlyDictionary<int, string> ShownButtons => Buttons.ToDictionary(b => (int)b.Key, b => b.Value.Text);
        public override void PerformButtonClick(int which) => PerformButtonClick((DialogButtonType)which);

        public class Builder : Java.Lang.Object
        {
            private readonly AlertDialog _dialog;
            public Builder(Context context) { _dialog = new AlertDialog(context); }
            public Builder(Context context, int themeResId) : this(context) { }
            public Builder SetTitle(string title) { _dialog.Title = title; return this; }
            public Builder SetMessage(string message) { _dialog.Message = message; return this; }
            public Builder SetCancelable(bool cancelable) { _dialog.SetCancelable(cancelable); return this; }
            public Builder SetView(View view) { _dialog.SetContentView(view); return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { _dialog.Buttons[DialogButtonType.Positive] = (text, handler); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { _dialog.Buttons[DialogButtonType.Negative] = (text, handler); return this; }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { _dialog.Buttons[DialogButtonType.Neutral] = (text, handler); return this; }
            /// <summary>
            /// Each call hands back the one dialog this builder filled, so repeated calls share it.
            /// Android's Create builds a new dialog every time.
            /// </summary>
            public AlertDialog Create() => _dialog;
            public AlertDialog Show() { _dialog.Show(); return _dialog; }
        }
    }

    public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public enum NotificationImportance { None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; Importance = importance; }
        public NotificationChannel(string id, Java.Lang.ICharSequence name, NotificationImportance importance) : this(id, name?.ToString(), importance) { }
        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
        public string Description { get; set; }
        public NotificationVisibility LockscreenVisibility { get; set; }
        public bool ShowBadge { get; private set; } = true;
        public void SetShowBadge(bool showBadge) => ShowBadge = showBadge;
    }

    public enum NotificationVisibility { Secret = -1, Private = 0, Public = 1 }

    public class Notification : Java.Lang.Object
    {
        public string ChannelId { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public PendingIntent ContentIntent { get; set; }
    }

    public class NotificationManager : Java.Lang.Object
    {
        private readonly Dictionary<string, NotificationChannel> _channels = new();
        private readonly Dictionary<int, Notification> _shown = new();
        public void CreateNotificationChannel(NotificationChannel channel) { lock (_channels) _channels[channel.Id] = channel; }
        public NotificationChannel GetNotificationChannel(string id) { lock (_channels) return _channels.TryGetValue(id, out var c) ? c : null; }
        public void Notify(int id, Notification notification) { lock (_shown) _shown[id] = notification; }
        public void Cancel(int id) { lock (_shown) _shown.Remove(id); }
        public void CancelAll() { lock (_shown) _shown.Clear(); }
        public IReadOnlyCollection<Notification> Shown { get { lock (_shown) return _shown.Values.ToList(); } }
        /// <summary>
        /// Fixed true in this stub. Android reports false when the user has turned off the app's
        /// notifications.
        /// </summary>
        public bool AreNotificationsEnabled() => true;
    }

    [Flags]
    public enum PendingIntentFlags { OneShot = 0x40000000, NoCreate = 0x20000000, CancelCurrent = 0x10000000, UpdateCurrent = 0x08000000, Immutable = 0x04000000, Mutable = 0x02000000 }

    public class PendingIntent : Java.Lang.Object
    {
        private PendingIntent(Context context, Intent intent) { Context = context; Intent = intent; }
        public Context Context { get; }
        public Intent Intent { get; }
        /// <summary>
        /// The request code and flags are ignored, and every call makes a new object. Android
        /// matches existing pending intents by request code and intent. With NoCreate, Android
        /// returns null when no match exists.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(context, intent);
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(context, intent);
        /// <summary>
        /// Here a pending intent made by GetBroadcast also starts an activity. On Android, sending
        /// it delivers a broadcast instead.
        /// </summary>
        public void Send() => Context.StartActivity(Intent);
    }

    /// <summary>Downloads: the stand-in fetches the file itself and reports completion with a broadcast.</summary>
    public class DownloadManager : Java.Lang.Object
    {
        public const string ActionDownloadComplete = "android.intent.action.DOWNLOAD_COMPLETE";
        public const string ExtraDownloadId = "extra_download_id";
        private static long _nextId;

        public long Enqueue(Request request)
        {
            var id = Interlocked.Increment(ref _nextId);
            _ = Task.Run(async () =>
            {
                try
                {
                    using var client = new HttpClient();
                    foreach (var header in request.Headers) client.DefaultRequestHeaders.TryAddWithoutValidation(header.Key, header.Value);
                    var bytes = await client.GetByteArrayAsync(request.Uri.ToString());
                    Directory.CreateDirectory(Path.GetDirectoryName(request.DestinationPath));
                    await File.WriteAllBytesAsync(request.DestinationPath, bytes);
                }
                catch (Exception) { }
                var done = new Intent(ActionDownloadComplete);
                done.PutExtra(ExtraDownloadId, id);
                Application.Context.SendBroadcast(done);
            });
            return id;
        }

        public class Request : Java.Lang.Object
        {
            public Request(Net.Uri uri) { Uri = uri; DestinationPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")); }
            public Net.Uri Uri { get; }
            internal string DestinationPath { get; private set; }
            internal Dictionary<string, string> Headers { get; } = new();
            public Request AddRequestHeader(string header, string value) { Headers[header] = value; return this; }
            public Request SetTitle(string title) => this;
            public Request SetDescription(string description) => this;
            public Request SetMimeType(string mimeType) => this;
            public Request SetNotificationVisibility(DownloadVisibility visibility) => this;
            /// <summary>As on Android, the sub-path is appended as an encoded path: the file lies under its decoded path.</summary>
            public Request SetDestinationInExternalPublicDir(string dirType, string subPath)
            {
                DestinationPath = Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(dirType).Path, System.Uri.UnescapeDataString(subPath).TrimStart('/'));
                return this;
            }
        }
    }

    public enum DownloadVisibility { Visible = 0, VisibleNotifyCompleted = 1, VisibilityVisibleNotifyCompleted = 1, Hidden = 2 }

    public abstract class Service : ContextWrapper
    {
        public override Resources Resources => Resources.System;
        public virtual void OnCreate() { }
        public virtual void OnDestroy() { }
    }

}

namespace Android.Content
{
    using Android.App;

    /// <summary>Services started by intent: one instance per service class, created on first start.</summary>
    internal static class ServiceRegistry
    {
        private static readonly Dictionary<Type, Service> Running = new();
        public static ComponentName Start(Context context, Intent intent)
        {
            var type = intent.Component?.Type;
            // An intent without a component starts nothing and gives null here. Android rejects an
            // implicit service intent with an IllegalArgumentException.
            if (type == null) return null;
            lock (Running)
                if (!Running.ContainsKey(type))
                {
                    var service = (Service)Activator.CreateInstance(type, nonPublic: true);
                    Running[type] = service;
                    service.OnCreate();
                }
            return intent.Component;
        }
    }
}
