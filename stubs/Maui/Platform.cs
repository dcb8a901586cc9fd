// Stand-in for Microsoft.Maui.ApplicationModel.Platform, the Android-only members the app calls: the
// application context and the current activity come from the Android stand-in; permission results
// that the platform hands back are kept in the stand-in's permission table.
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Microsoft.Maui.ApplicationModel
{
    public static class Platform
    {
        private static WeakReference<Activity> _initActivity;

        public static Context AppContext => Application.Context;

        /// <summary>The activity on top of the stand-in's activity stack, else the one Init was given.</summary>
        public static Activity CurrentActivity =>
            ActivityStack.Current ?? (_initActivity != null && _initActivity.TryGetTarget(out var activity) ? activity : null);

        public static void Init(Application application) { }

        public static void Init(Activity activity, Bundle bundle) => _initActivity = new WeakReference<Activity>(activity);

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            for (var i = 0; i < Math.Min(permissions.Length, grantResults.Length); i++)
                if (grantResults[i] == Permission.Granted)
                    PermissionState.Grant(permissions[i]);
        }
    }
}
