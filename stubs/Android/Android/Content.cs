// Stand-in for the Android platform: android.content. StartActivity creates the activity named by
// the intent and runs its lifecycle; extras, flags and preferences keep what is put in them.
using Android.App;
using Android.Content.Res;
using Android.OS;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1, GrantWriteUriPermission = 0x2, GrantPersistableUriPermission = 0x40,
        NoHistory = 0x40000000, SingleTop = 0x20000000, NewTask = 0x10000000, ClearTop = 0x04000000,
        ReorderToFront = 0x00020000, NoAnimation = 0x00010000, ClearTask = 0x00008000,
    }

    public enum FileCreationMode { Private = 0 }
    public enum ReceiverFlags { VisibleToInstantApps = 1, Exported = 2, NotExported = 4 }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(Context context, Type type) { PackageName = context?.PackageName; Type = type; ClassName = type.FullName; }
        public ComponentName(string packageName, string className) { PackageName = packageName; ClassName = className; }
        public string PackageName { get; }
        public string ClassName { get; }
        internal Type Type { get; }
    }

    public abstract class Context : Java.Lang.Object
    {
        public const string LayoutInflaterService = "layout_inflater";
        public const string InputMethodService = "input_method";
        public const string NotificationService = "notification";
        public const string DownloadService = "download";
        public const string AccessibilityService = "accessibility";
        public const string ClipboardService = "clipboard";
        public const string ConnectivityService = "connectivity";
        public const string WindowService = "window";
        public const string VibratorService = "vibrator";
        public const string AudioService = "audio";

        public abstract Resources Resources { get; }
        public virtual Resources.Theme Theme { get; } = new Resources.Theme();
        public virtual Context ApplicationContext => Application.Context;
        public virtual string PackageName => Application.PackageNameOfApp;
        public virtual PM.PackageManager PackageManager { get; } = new PM.PackageManager();
        public virtual ContentResolver ContentResolver { get; } = new ContentResolver();
        public virtual Java.IO.File CacheDir => Dir("cache");
        public virtual Java.IO.File FilesDir => Dir("files");
        public virtual AssetManager Assets { get; } = new AssetManager();

        private static Java.IO.File Dir(string name)
        {
            var path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData, System.Environment.SpecialFolderOption.Create), "TellaRa", name);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        public Java.IO.File GetExternalFilesDir(string type) => type == null ? Dir("external") : new Java.IO.File(Dir("external").Path, type);

        public string GetString(int resId) => Resources.GetString(resId);
        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);
        public Java.Lang.ICharSequence GetText(int resId) => Resources.GetText(resId);
        public Graphics.Color GetColor(int id) => Resources.GetColor(id);
        public ColorStateList GetColorStateList(int id) => Resources.GetColorStateList(id);
        public Graphics.Drawables.Drawable GetDrawable(int id) => Resources.GetDrawable(id);
        public TypedArray ObtainStyledAttributes(int[] attrs) => Theme.ObtainStyledAttributes(attrs);
        public TypedArray ObtainStyledAttributes(Util.IAttributeSet set, int[] attrs) => ObtainStyledAttributes(set, attrs, 0, 0);
        public TypedArray ObtainStyledAttributes(Util.IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes) =>
            set is Views.XmlAttributeSet xml ? xml.Obtain(attrs) : new TypedArray();

        public virtual Java.Lang.Object GetSystemService(string name) => SystemServices.Get(this, name);

        public virtual void StartActivity(Intent intent) => ActivityStack.Start(this, intent, null);
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));

        public virtual void SendBroadcast(Intent intent) => BroadcastRegistry.Send(this, intent);
        /// <summary>
        /// Always returns null here, while Android returns the newest sticky broadcast that matches
        /// the filter, or null if there is none.
        /// </summary>
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) { BroadcastRegistry.Register(receiver, filter); return null; }
        /// <summary>
        /// The flags are ignored here and the receiver is registered as with no flags, while
        /// Android uses them to mark the receiver exported or not.
        /// </summary>
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter, ActivityFlags flags) => RegisterReceiver(receiver, filter);
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter, ReceiverFlags flags) => RegisterReceiver(receiver, filter);
        public virtual void UnregisterReceiver(BroadcastReceiver receiver) => BroadcastRegistry.Unregister(receiver);

        /// <summary>
        /// The mode is ignored, and each name maps to one in-memory store that is lost when the
        /// process ends, while Android keeps preferences in a file that outlives the process.
        /// </summary>
        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Get(name);
        /// <summary>
        /// Any permission not passed to PermissionState.Grant gives Denied here, while Android also
        /// grants the normal permissions the manifest declares at install time.
        /// </summary>
        public PM.Permission CheckSelfPermission(string permission) => PermissionState.Check(permission);
        public virtual ComponentName StartService(Intent service) => ServiceRegistry.Start(this, service);
        /// <summary>
        /// Does nothing in this stub, while Android gives the named package access to the URI.
        /// </summary>
        public void GrantUriPermission(string toPackage, Net.Uri uri, ActivityFlags modeFlags) { }
        public void RevokeUriPermission(Net.Uri uri, ActivityFlags modeFlags) { }
    }

    public class ContextWrapper : Context
    {
        private readonly Context _base;
        public ContextWrapper() { }
        public ContextWrapper(Context baseContext) { _base = baseContext; }
        public Context BaseContext => _base;
        /// <summary>
        /// With no base context this falls back to Resources.System, while Android's ContextWrapper
        /// throws a NullPointerException.
        /// </summary>
        public override Resources Resources => _base?.Resources ?? Resources.System;
    }

    /// <summary>Android's system services as the stand-in holds them, one of each per name.</summary>
    public static class SystemServices
    {
        private static readonly Dictionary<string, Java.Lang.Object> Services = new Dictionary<string, Java.Lang.Object>();

        public static Java.Lang.Object Get(Context context, string name)
        {
            if (name == Context.LayoutInflaterService) return new Views.LayoutInflater(context);
            lock (Services)
            {
                if (!Services.TryGetValue(name, out var service))
                {
                    // Names not listed here, such as connectivity, window, vibrator or audio, give
                    // null in this stub, while Android returns a manager for each. The instances
                    // are static and shared by every context.
                    service = name switch
                    {
                        Context.InputMethodService => new Views.InputMethods.InputMethodManager(),
                        Context.NotificationService => new App.NotificationManager(),
                        Context.DownloadService => new App.DownloadManager(),
                        Context.AccessibilityService => new Views.Accessibility.AccessibilityManager(),
                        Context.ClipboardService => new ClipboardManager(),
                        _ => null,
                    };
                    if (service != null) Services[name] = service;
                }
                return service;
            }
        }
    }

    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionOpenDocument = "android.intent.action.OPEN_DOCUMENT";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraMimeTypes = "android.intent.extra.MIME_TYPES";
        public const string ExtraAllowMultiple = "android.intent.extra.ALLOW_MULTIPLE";
        public const string ExtraInitialIntents = "android.intent.extra.INITIAL_INTENTS";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        private readonly Bundle _extras = new Bundle();
        private readonly HashSet<string> _categories = new HashSet<string>();

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, Type type) { Component = new ComponentName(packageContext, type); }
        /// <summary>
        /// Categories, ClipData and Package are not copied here, while Android's copy constructor
        /// copies them too.
        /// </summary>
        public Intent(Intent other)
        {
            Action = other.Action; Data = other.Data; Type = other.Type; Flags = other.Flags; Component = other.Component;
            _extras.PutAll(other._extras);
        }

        public string Action { get; set; }
        public Net.Uri Data { get; set; }
        public string Type { get; set; }
        public ActivityFlags Flags { get; set; }
        public ComponentName Component { get; set; }
        public ClipData ClipData { get; set; }
        public ICollection<string> Categories => _categories;
        public Bundle Extras => _extras.IsEmpty ? null : _extras;

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Net.Uri data) { Data = data; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetDataAndType(Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent AddCategory(string category) { _categories.Add(category); return this; }
        public Intent SetPackage(string packageName) { Package = packageName; return this; }
        public Intent SetClass(Context context, Type type) { Component = new ComponentName(context, type); return this; }
        public string Package { get; private set; }

        public bool HasExtra(string name) => _extras.ContainsKey(name);
        /// <summary>The activity that handles the intent: one of the app's own, or none (no other app is installed).</summary>
        public ComponentName ResolveActivity(PM.PackageManager pm) => Component;
        public Intent PutExtras(Bundle extras) { _extras.PutAll(extras); return this; }
        public Intent PutExtra(string name, string value) { _extras.Put(name, value); return this; }
        public Intent PutExtra(string name, string[] value) { _extras.Put(name, value); return this; }
        public Intent PutExtra(string name, int value) { _extras.Put(name, value); return this; }
        public Intent PutExtra(string name, long value) { _extras.Put(name, value); return this; }
        public Intent PutExtra(string name, bool value) { _extras.Put(name, value); return this; }
        public Intent PutExtra(string name, double value) { _extras.Put(name, value); return this; }
        public Intent PutExtra(string name, Bundle value) { _extras.Put(name, value); return this; }
        public Intent PutExtra(string name, IParcelable value) { _extras.Put(name, value); return this; }
        public Intent PutExtra(string name, IParcelable[] value) { _extras.Put(name, value); return this; }
        public Intent PutExtra(string name, Java.IO.ISerializable value) { _extras.Put(name, value); return this; }
        public Intent PutStringArrayListExtra(string name, IList<string> value) { _extras.Put(name, value); return this; }
        public Intent PutParcelableArrayListExtra(string name, IList<IParcelable> value) { _extras.Put(name, value); return this; }

        public string GetStringExtra(string name) => _extras.Get(name) as string;
        public string[] GetStringArrayExtra(string name) => _extras.Get(name) as string[];
        public int GetIntExtra(string name, int defaultValue) => _extras.Get(name) is int v ? v : defaultValue;
        public long GetLongExtra(string name, long defaultValue) => _extras.Get(name) is long v ? v : defaultValue;
        public bool GetBooleanExtra(string name, bool defaultValue) => _extras.Get(name) is bool v ? v : defaultValue;
        public double GetDoubleExtra(string name, double defaultValue) => _extras.Get(name) is double v ? v : defaultValue;
        public Bundle GetBundleExtra(string name) => _extras.Get(name) as Bundle;
        public Java.Lang.Object GetParcelableExtra(string name) => _extras.Get(name) as Java.Lang.Object;
        public IList<string> GetStringArrayListExtra(string name) => _extras.Get(name) as IList<string>;

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.PutExtra(ExtraIntent, target);
            chooser.PutExtra(ExtraTitle, title);
            return chooser;
        }

        public static Intent CreateChooser(Intent target, Java.Lang.ICharSequence title) => CreateChooser(target, title?.ToString());
    }

    public class ClipData : Java.Lang.Object
    {
        private readonly List<Item> _items = new List<Item>();
        public ClipData(string label, Item item) { Label = label; _items.Add(item); }
        public ClipData(string label, string[] mimeTypes, Item item) : this(label, item) { MimeTypes = mimeTypes; }
        public string[] MimeTypes { get; }
        public string Label { get; }
        public int ItemCount => _items.Count;
        public Item GetItemAt(int index) => _items[index];
        public void AddItem(Item item) => _items.Add(item);
        public static ClipData NewPlainText(string label, string text) => new ClipData(label, new Item(text));
        public static ClipData NewRawUri(string label, Net.Uri uri) => new ClipData(label, new Item(uri));

        public class Item : Java.Lang.Object
        {
            public Item(string text) { Text = text; }
            public Item(Net.Uri uri) { Uri = uri; }
            public string Text { get; }
            public Net.Uri Uri { get; }
        }
    }

    public class ClipDescription : Java.Lang.Object
    {
        public ClipDescription(string label) { Label = label; }
        public string Label { get; }
    }

    public class ClipboardManager : Java.Lang.Object
    {
        public ClipData PrimaryClip { get; set; }
        public bool HasPrimaryClip => PrimaryClip != null;
    }

    public class IntentFilter : Java.Lang.Object
    {
        private readonly List<string> _actions = new List<string>();
        public IntentFilter() { }
        public IntentFilter(string action) { _actions.Add(action); }
        public void AddAction(string action) => _actions.Add(action);
        public bool HasAction(string action) => _actions.Contains(action);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    /// <summary>The receivers registered with a context, and the broadcasts that reach them.</summary>
    internal static class BroadcastRegistry
    {
        private static readonly List<(BroadcastReceiver Receiver, IntentFilter Filter)> Receivers = new();
        public static void Register(BroadcastReceiver receiver, IntentFilter filter) { lock (Receivers) Receivers.Add((receiver, filter)); }
        public static void Unregister(BroadcastReceiver receiver) { lock (Receivers) Receivers.RemoveAll(r => r.Receiver == receiver); }
        public static void Send(Context context, Intent intent)
        {
            List<BroadcastReceiver> targets;
            // Receivers run at once on the sender's thread, before Send returns, while Android
            // delivers broadcasts later on the receiver's main thread.
            lock (Receivers) targets = Receivers.Where(r => r.Filter.HasAction(intent.Action)).Select(r => r.Receiver).ToList();
            foreach (var receiver in targets) receiver.OnReceive(context, intent);
        }
    }

    /// <summary>Runtime permissions: granted once the user (or a test) grants them.</summary>
    public static class PermissionState
    {
        private static readonly HashSet<string> Granted = new HashSet<string>();
        public static void Grant(string permission) { lock (Granted) Granted.Add(permission); }
        public static PM.Permission Check(string permission) { lock (Granted) return Granted.Contains(permission) ? PM.Permission.Granted : PM.Permission.Denied; }
    }

    public interface ISharedPreferences : Android.Runtime.IJavaObject
    {
        string GetString(string key, string defValue);
        bool GetBoolean(string key, bool defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        bool Contains(string key);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor : Android.Runtime.IJavaObject
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor Remove(string key);
        ISharedPreferencesEditor Clear();
        bool Commit();
        void Apply();
    }

    internal class SharedPreferences : Java.Lang.Object, ISharedPreferences, ISharedPreferencesEditor
    {
        private static readonly Dictionary<string, SharedPreferences> All = new Dictionary<string, SharedPreferences>();
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        public static SharedPreferences Get(string name) { lock (All) return All.TryGetValue(name, out var p) ? p : All[name] = new SharedPreferences(); }
        /// <summary>
        /// A stored value of another type gives the default here, while Android throws a
        /// ClassCastException.
        /// </summary>
        private T Read<T>(string key, T defValue) { lock (_values) return _values.TryGetValue(key, out var v) && v is T t ? t : defValue; }
        private ISharedPreferencesEditor Write(string key, object value) { lock (_values) _values[key] = value; return this; }
        public string GetString(string key, string defValue) => Read(key, defValue);
        public bool GetBoolean(string key, bool defValue) => Read(key, defValue);
        public int GetInt(string key, int defValue) => Read(key, defValue);
        public long GetLong(string key, long defValue) => Read(key, defValue);
        public bool Contains(string key) { lock (_values) return _values.ContainsKey(key); }
        /// <summary>
        /// The editor is the store itself, so each Put, Remove or Clear takes effect at once, while
        /// Android's editor holds changes until Commit or Apply.
        /// </summary>
        public ISharedPreferencesEditor Edit() => this;
        public ISharedPreferencesEditor PutString(string key, string value) => Write(key, value);
        public ISharedPreferencesEditor PutBoolean(string key, bool value) => Write(key, value);
        public ISharedPreferencesEditor PutInt(string key, int value) => Write(key, value);
        public ISharedPreferencesEditor PutLong(string key, long value) => Write(key, value);
        public ISharedPreferencesEditor Remove(string key) { lock (_values) _values.Remove(key); return this; }
        public ISharedPreferencesEditor Clear() { lock (_values) _values.Clear(); return this; }
        public bool Commit() => true;
        public void Apply() { }
    }

    public class ContentResolver : Java.Lang.Object
    {
        /// <summary>
        /// The URI's path is opened as a local file here, while Android resolves content URIs
        /// through their content provider.
        /// </summary>
        public Stream OpenInputStream(Net.Uri uri) => File.OpenRead(uri.Path);
        public Stream OpenOutputStream(Net.Uri uri) => File.Create(uri.Path);
        /// <summary>
        /// Always null here, while Android asks the URI's content provider for its MIME type.
        /// </summary>
        public string GetType(Net.Uri uri) => null;
        public Database.ICursor Query(Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder) =>
            new Database.FileCursor(uri, projection);
        public void TakePersistableUriPermission(Net.Uri uri, ActivityFlags modeFlags) { }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }

    [Flags]
    public enum ConfigChanges
    {
        Mcc = 0x1, Mnc = 0x2, Locale = 0x4, Touchscreen = 0x8, Keyboard = 0x10, KeyboardHidden = 0x20, Navigation = 0x40,
        Orientation = 0x80, ScreenLayout = 0x100, UiMode = 0x200, ScreenSize = 0x400, SmallestScreenSize = 0x800,
        Density = 0x1000, LayoutDirection = 0x2000, FontScale = 0x40000000,
    }

    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, User = 2, Behind = 3, Sensor = 4, Nosensor = 5, SensorLandscape = 6, SensorPortrait = 7, FullSensor = 10, Locked = 14 }

    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }

    [Flags]
    public enum PackageInfoFlags { Activities = 1, MetaData = 128, MatchDefaultOnly = 0x10000 }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; } = "1.0";
        public long LongVersionCode { get; set; } = 1;
        public int VersionCode { get; set; } = 1;
    }

    public class ResolveInfo : Java.Lang.Object
    {
        public ActivityInfo ActivityInfo { get; set; }
    }

    public class ActivityInfo : Java.Lang.Object
    {
        public string Name { get; set; }
        public string PackageName { get; set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        /// <summary>
        /// Any package name gives version 1.0, code 1, here, while Android throws
        /// NameNotFoundException for a package that is not installed.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) => new PackageInfo { PackageName = packageName };
        public PackageInfo GetPackageInfo(string packageName, int flags) => GetPackageInfo(packageName, (PackageInfoFlags)flags);
        // No other app is installed beside this one; the system's chooser always answers its own intent.
        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags) => intent.Action == Intent.ActionChooser
            ? new List<ResolveInfo> { new ResolveInfo { ActivityInfo = new ActivityInfo { Name = "ChooserActivity", PackageName = "android" } } }
            : new List<ResolveInfo>();
        public Intent GetLaunchIntentForPackage(string packageName) => null;
        /// <summary>The app's own activity the intent names, or none: no other app is installed.</summary>
        public ResolveInfo ResolveActivity(Intent intent, PackageInfoFlags flags) =>
            intent.Component == null ? null : new ResolveInfo { ActivityInfo = new ActivityInfo { Name = intent.Component.ClassName, PackageName = intent.Component.PackageName } };
        /// <summary>
        /// Always false here, while Android reports the features the device has.
        /// </summary>
        public bool HasSystemFeature(string name) => false;
    }
}
