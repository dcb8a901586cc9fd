using System.Reflection;
using System.Runtime.CompilerServices;
using Looper = Android.OS.Looper;
using Launcher;
using TellaRa.Backend;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TellaRa.Tests.App;

/// <summary>
/// The app on the stand-in phone, signed in against the stand-in backend, driven with the launcher's
/// commands. One backend and one phone serve the whole test run (the app's settings are read once
/// per process); each Start gives the backend its data file and the phone empty storage.
/// </summary>
public sealed class TestApp : IDisposable
{
    public static BackendServer Backend { get; private set; }
    private static string _device;
    private static bool _started;

    public Phone Phone { get; } = new Phone { BeforeLaunch = NewProcess };

    /// <summary>
    /// The app runs in the test's process, whose statics outlive a start of the app: those in which
    /// the app keeps what the user chose on its screens are set back to what a new process has.
    /// </summary>
    private static void NewProcess()
    {
        // Before the first start the app's types have not set anything up yet.
        if (!_started) { _started = true; return; }
        TellaRa.Droid.Activities.Menu.MoreMenuAdapter.SelectedItem = null;
        TellaRa.Droid.MainActivity.ACTIVE_MODULE = null;
        // The master data screen's launch flags, which the screens that opened it left set.
        foreach (var flag in new[] { "IsFromContactList", "IsFromGlobalSearch", "IsFromFileScanFailedNotification" })
            typeof(TellaRa.Droid.Activities.UserProfile.MasterData.MasterDataActivity).GetProperty(flag, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)!.SetValue(null, false);
        typeof(TellaRa.Droid.Activities.Posts.PostListViewWithFilterFragment).GetProperty("_shouldRefreshDataWhenResume", BindingFlags.NonPublic | BindingFlags.Static)!.SetValue(null, true);
        // The app's singletons (profile, notifications, delegate access, ...) start empty in a new
        // process and are made again on first use; the database connection is opened by the app's start.
        foreach (var type in new[] { typeof(TellaRa.Services.Singleton.ProfileManager), typeof(TellaRa.Droid.MainActivity) }.SelectMany(t => t.Assembly.GetTypes()))
        {
            if (type.ContainsGenericParameters || type == typeof(TellaRa.SQLiteData.SqliteConnectionManager)) continue;
            if (type.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static) is { IsInitOnly: false } field) field.SetValue(null, null);
        }
    }

    /// <summary>Before any test touches the app: the phone's storage and the app's settings point at this run's own folder and backend.</summary>
    [ModuleInitializer]
    internal static void PointTheAppAtTheStandIn()
    {
        _device = Path.Combine(Path.GetTempPath(), "tellara-tests-" + Environment.ProcessId);
        Environment.SetEnvironmentVariable("HOME", _device);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(_device, ".local", "share"));
        Backend = new BackendServer();
        Backend.Start();
        Environment.SetEnvironmentVariable("TELLARA_HOST", Backend.Host);
        Environment.SetEnvironmentVariable("TELLARA_CLOUD_HOST", Backend.Host);
        Environment.SetEnvironmentVariable("TELLARA_SCHEME", "http");
    }

    /// <summary>A data file under the tests' Data folder, e.g. "Start/guardian.json".</summary>
    public static string Data(string name) => Path.Combine(AppContext.BaseDirectory, "Data", name);

    /// <summary>Starts the app (the staff app where asked) on an empty phone against the data file; it ends on the login screen.</summary>
    public static TestApp Start(string dataFile, bool staffApp = false)
    {
        Environment.SetEnvironmentVariable("TELLARA_APP", staffApp ? "staff" : null);
        var app = new TestApp();
        app.Phone.Close();
        // What the app stored on the phone before is gone: the secure store, the database and the web cache.
        // Work of the ended app may still be writing there: the deletion is tried again after a moment.
        for (var attempt = 1; Directory.Exists(_device); attempt++)
        {
            try { Directory.Delete(_device, true); }
            catch (IOException) when (attempt < 50) { Thread.Sleep(100); }
        }
        Directory.CreateDirectory(_device);
        MonkeyCache.SQLite.Barrel.Current.EmptyAll();
        lock (Looper.Crashes) Looper.Crashes.Clear();
        Backend.Load(Data(dataFile));
        app.Phone.Launch(Assembly.Load("TellaRa.Droid"));
        app.Phone.Screen();
        return app;
    }

    /// <summary>Signs in with the guardian button and goes through the app onboarding (data access and PIN) to the main page.</summary>
    public TestApp SignIn(string pin = "123456")
    {
        Run("tap loginGuardianBtn");
        Run("tap appOnboardingAcceptCondition");
        Run("type appOnboardingPinField " + pin);
        Run("type appOnboardingPinFieldReentry " + pin);
        Run("tap nextOnboardingButton");
        Assert.True(Phone.WaitFor(() => Phone.Top?.GetType().Name == "MainActivity"), "no main page after sign-in:\n" + Phone.Screen());
        // The main page may come up after the last step's wait: its start (the profile bar's lookups among it) settles before the first touch.
        Phone.WaitIdle();
        return this;
    }

    /// <summary>Carries out a launcher command and returns the screen it led to.</summary>
    public string Run(string command) => Phone.Run(command);

    public string Screen => Phone.Screen();

    /// <summary>The name of the activity on top.</summary>
    public string Top => Phone.Top?.GetType().Name;

    /// <summary>The view and every view under it, shown or not.</summary>
    public static IEnumerable<Android.Views.View> Views(Android.Views.View root) =>
        root is Android.Views.ViewGroup group ? Enumerable.Range(0, group.ChildCount).SelectMany(i => Views(group.GetChildAt(i))).Prepend(root) : new[] { root };

    public void Dispose()
    {
        // The phone is put upright again for the next test.
        if (Phone.Top != null && Phone.Top.Resources.Configuration.Orientation == Android.Content.Res.Orientation.Landscape) Run("rotate");
        Phone.Close();
        lock (Looper.Crashes) Assert.True(Looper.Crashes.Count == 0, "the app crashed: " + string.Join("\n", Looper.Crashes));
    }
}
