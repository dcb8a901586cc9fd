/*
 * Android application object that sets up shared services at startup, tracks which activity is in
 * front, and passes app-wide foreground and background moves to the session prompt manager. Both
 * constructors run Init, which sets up locales, platform, dependency injection, mapping, the
 * SQLite connection, certificate pinning and migrations, then hooks exception logging and clears
 * leftover temp directories. OnCreate then registers this object for per-activity callbacks and
 * for process lifecycle events. Activity start, resume and destroy callbacks keep the static
 * CurrentActivity current, and NavigateToLoginWithPinActivity uses it to open the PIN login screen
 * from anywhere.
 */
using Android.App;
using Android.Runtime;
using TellaRa.Droid.CrossPlatformServices;
using TellaRa.Droid.Utils;
using TellaRa.Enums;
using TellaRa.ServiceManagers.Keystore;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using I18NPortable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using TellaRa.Droid.Activities.Login;
using TellaRa.Droid.Activities.Onboarding;
using TellaRa.Handlers;
using TellaRa.Mapper;
using Timer = System.Timers.Timer;

namespace TellaRa.Droid
{
    /// <summary>
    /// Manifest registration: a large heap is requested, backup is disabled, and the user may not
    /// clear app data from system settings. The metadata supplies Firebase messaging's default
    /// notification icon and colour.
    /// </summary>
    [Application(LargeHeap = true, AllowBackup = false, AllowClearUserData = false, Label = "Aula", Icon = "@mipmap/ic_blue", RoundIcon = "@mipmap/ic_blue_round")]
    [MetaData("com.google.firebase.messaging.default_notification_icon",
        Resource = "@drawable/ic_notification_pic")]
    [MetaData("com.google.firebase.messaging.default_notification_color",
        Resource = "@color/aula_light")]
    public class MainApplication : Application, Application.IActivityLifecycleCallbacks, AndroidX.Lifecycle.IDefaultLifecycleObserver
    {
        /// <summary>
        /// Static so that static helpers such as NavigateToLoginWithPinActivity can reach the
        /// foreground activity. It is set on start and resume, cleared on destroy, and null before
        /// any activity starts.
        /// </summary>
        public static Activity CurrentActivity { get; private set; }

        /// <summary>
        /// Shared lock that serializes concurrent calls to NavigateToLoginWithPinActivity.
        /// </summary>
        private static readonly object _lockingBool = new object();

        public Activity PreviousActivity { get; set; }

        private List<Type> _notAllowedActivities = new List<Type>()
        {
            typeof(LoginWithPinActivity),
            typeof(LoginActivity),
            typeof(LauncherActivity),
            typeof(ForceUpdateActivity),
            typeof(OnboardingActivity),
        };

        public MainApplication() : base()
        {
            Init();
        }

        /// <summary>
        /// Constructor the .NET Android runtime uses when it wraps an existing Java instance; it
        /// also runs Init, so setup happens whichever constructor creates the object.
        /// </summary>
        protected MainApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Init();
        }

        private void Init()
        {
            LocalesService.Initialize();
            TellaRa.Services.Singleton.DeviceManager.Instance.Platform = Platform.Android;
            SessionPromptManager.StartCountingThreadOnAppFirstLaunching();
            AndroidDependencyInjectionConfig.Init();
            AutoMapperConfig.Initialize();

            SQLiteHelper.InitializeSqlConnection();
            TellaRa.Services.WebUtils.CertificatePinningUtils.Init();
            MigrationsHelper.PerformMigrations();

            // These logging handlers are hooked during construction, before OnCreate adds its own
            // crash handler, so both run on an unhandled exception.
            AppDomain.CurrentDomain.UnhandledException += (LogUtils.CurrentDomainOnUnhandledException);
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException += LogUtils.TaskSchedulerOnUnobservedTaskException;

            CleanupPreviousTempDirectories();
        }

        private void CleanupPreviousTempDirectories()
        {
            TellaRa.Utils.Files.FileUtils.CleanUpTempPicturesDirectories();
            TellaRa.Utils.Files.FileUtils.CleanUpTempFilesInDocumentsCloudDataDirectories();
        }

        public override void OnCreate()
        {
            try
            {
                base.OnCreate();
                // Registers this object for per-activity callbacks, which keep CurrentActivity and
                // PreviousActivity updated.
                RegisterActivityLifecycleCallbacks(this);

                // ProcessLifecycleOwner reports the whole app moving to the foreground or
                // background, and it drives OnStart and OnStop below rather than single activity
                // transitions.
                AndroidX.Lifecycle.ProcessLifecycleOwner.Get().Lifecycle.AddObserver(this);

                // Set the global unhandled exception handler
                AppDomain.CurrentDomain.UnhandledException +=
                    new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            }
            catch (Exception e)
            {
                // Startup failures are printed and then rethrown, so the process still fails to
                // start.
                Console.WriteLine(e);
                throw;
            }
        }

        /// <summary>
        /// Only logs the crash at Critical level; handling this event does not stop the process
        /// from terminating.
        /// </summary>
        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs args)
        {
            if (args?.ExceptionObject != null)
            {
                LogUtils.LogExceptionForReport((Exception)args.ExceptionObject, "Unhandled exception - Making the app crash.", LogLevel.Critical);
            }
        }

        private static void GarbageCollect(Object sender, ElapsedEventArgs e)
        {
            GC.Collect();
        }

        public void OnActivityCreated(Activity activity, Android.OS.Bundle savedInstanceState)
        {
        }

        public void OnActivityDestroyed(Activity activity)
        {
            // Cleared only when the destroyed activity is still the current one, so a newer
            // activity that has already started is kept.
            if (CurrentActivity == activity)
                CurrentActivity = null;
        }

        public void OnActivityPaused(Activity activity)
        {
        }

        public void OnActivityResumed(Activity activity)
        {
            CurrentActivity = activity;
            PreviousActivity = CurrentActivity;
        }
        /// <summary>
        /// Opens LoginWithPinActivity on top of the current activity with request code 125, unless
        /// that screen is already in front; from is used only in the log message. Any failure,
        /// including having no current activity, is logged instead of thrown.
        /// </summary>
        public static void NavigateToLoginWithPinActivity(string from)
        {
            lock (_lockingBool)
            {
                try
                {
                    if ((CurrentActivity).GetType() != typeof(LoginWithPinActivity)
                    )
                    {
                        // The flag is raised before the screen is launched, so the session prompt
                        // manager sees authentication as in progress.
                        SessionPromptManager.Instance.IsAuthenticationOrOnboardingInProgress = true;

                        CurrentActivity.StartActivityForResult(typeof(Activities.Login.LoginWithPinActivity), 125);
                    }
                }
                catch (Exception e)
                {
                    LogUtils.LogExceptionForReport(e, $"{nameof(MainApplication)}.{nameof(NavigateToLoginWithPinActivity)}: " +
                                         $"Failed to navigate to pincode login screen from {from}");
                }
            }
        }

        public void OnActivitySaveInstanceState(Activity activity, Android.OS.Bundle outState)
        {

        }

        public void OnActivityStarted(Activity activity)
        {
            // Order matters: the old current activity is saved as previous before it is replaced.
            PreviousActivity = CurrentActivity;
            CurrentActivity = activity;
        }

        public void OnActivityStopped(Activity activity)
        {

        }

        /// <summary>
        /// The app has returned to the foreground, so session counting is recalculated.
        /// </summary>
        public void OnStart(AndroidX.Lifecycle.ILifecycleOwner owner)
        {
            SessionPromptManager.RecalculateCountingThreadOnMovedToForeground();
        }
        /// <summary>
        /// The app has moved to the background, so the last active time is saved for the
        /// recalculation in OnStart.
        /// </summary>
        public void OnStop(AndroidX.Lifecycle.ILifecycleOwner owner)
        {
            SessionPromptManager.SaveLastActiveBeforeMovedToBackground();
        }
    }
}
