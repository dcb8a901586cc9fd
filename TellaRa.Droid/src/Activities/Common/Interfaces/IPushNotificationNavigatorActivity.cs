/*
 * Exposes the hosting AppCompatActivity and start/stop loading hooks for push notification
 * navigation.
 */
using AndroidX.AppCompat.App;

namespace TellaRa.Droid.Activities.Common.Interfaces
{
    public interface IPushNotificationNavigatorActivity
    {
        AppCompatActivity GetAppCompatActivity { get; }
        void StopLoading();
        void StartLoading();
    }
}
