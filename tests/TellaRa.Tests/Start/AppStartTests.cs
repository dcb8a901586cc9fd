using Android.App;
using Android.OS;
using Android.Widget;
using TellaRa.Droid;
using TellaRa.Droid.Activities.Login;
using TellaRa.ViewModels.Login;

namespace TellaRa.Tests.Start;

public class AppStartTests
{
    [Fact]
    public async Task AppStartsOnTheLoginScreen()
    {
        // The app runs on the stand-in's main thread, as on a device.
        var started = new TaskCompletionSource<Activity>();
        new Handler(Looper.MainLooper).Post(() =>
        {
            try { started.SetResult(AndroidHost.Launch(typeof(LauncherActivity).Assembly)); }
            catch (Exception exception) { started.SetException(exception); }
        });

        var activity = await started.Task.WaitAsync(TimeSpan.FromSeconds(30));

        var login = Assert.IsType<LoginActivity>(activity);
        Assert.Equal(LoginPageViewModel.GUARDIAN_BUTTON, login.FindViewById<TextView>(Resource.Id.loginGuardianBtnText).Text);
    }
}
