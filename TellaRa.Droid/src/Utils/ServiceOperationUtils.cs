/*
 * Extension checks for whether work tied to a context or fragment should go on: an Activity, or a
 * fragment's host activity, must exist and not be finishing, while any other context passes if it
 * is not null.
 */
using Android.App;
using Android.Content;
using AndroidX.Fragment.App;

namespace TellaRa.Droid.Utils
{
    public static class ServiceOperationUtils
    {
        public static bool CheckIfShouldContinue(this Context context)
        {
            if (context is Activity activity)
            {
                return activity != null
                    && !activity.IsFinishing;
            }

            return context != null;
        }

        public static bool CheckIfShouldContinue(this Fragment fragment)
        {
            var activity = fragment?.Activity;
            return activity != null
                && !activity.IsFinishing;
        }
    }
}
