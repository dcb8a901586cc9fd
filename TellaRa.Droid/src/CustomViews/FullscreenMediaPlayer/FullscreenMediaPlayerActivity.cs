/*
 * Plays one video URL fullscreen. NewIntent parks the arguments in a static field, and OnCreate
 * takes them from there and then clears it, so NewIntent must run before the activity is created.
 * Playback starts as soon as the URL is set. Once the player is prepared, an info listener is
 * attached that hides the progress bar when video rendering begins. OnDestroy suspends the video
 * view.
 */
using System;
using Android.Content;
using Android.Content.PM;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews.Gallery;
using TellaRa.Droid.Utils;

namespace TellaRa.Droid.CustomViews.FullscreenMediaPlayer;

[global::Android.App.Activity(ConfigurationChanges = ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard,
    WindowSoftInputMode = Android.Views.SoftInput.StateHidden, Exported = false, Theme = "@style/AulaDetailsPageMaterialTheme")]
public class FullscreenMediaPlayerActivity : AulaBaseAppCompatActivity
{
    private AulaVideoView _videoPlayer;
    /// <summary>
    /// Carries the arguments from NewIntent to OnCreate instead of intent extras; being static, it
    /// is shared by every instance of the activity.
    /// </summary>
    private static FullscreenMediaPlayerActivityArguments ArgumentsStatic;
    public FullscreenMediaPlayerActivityArguments _arguments { get; private set; }
    private ProgressBar _progressBar;

    public static Intent NewIntent(Context context, FullscreenMediaPlayerActivityArguments arguments)
    {
        var intent = new Intent(context, typeof(FullscreenMediaPlayerActivity));
        ArgumentsStatic = arguments;
        return intent;
    }

    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);

        var state = State(savedInstanceState);
        // When the state helper reports the activity as destroyed, all view setup and playback are
        // skipped.
        if (state == DeviceUtils.AppState.IsDestroyed) return;

        // Android requires window features to be requested before SetContentView adds content.
        RequestWindowFeature(Android.Views.WindowFeatures.NoTitle);

        SetContentView(Resource.Layout.FullscreenMediaPlayer);
        _videoPlayer = FindViewById<AulaVideoView>(Resource.Id.media_player);
        _progressBar = FindViewById<ProgressBar>(Resource.Id.progress_bar);

        _arguments = ArgumentsStatic;
        // Clearing the field means a later activity cannot pick up these same arguments again.
        ArgumentsStatic = null;

        // With a null or empty URL nothing plays and no listener is set.
        if (!string.IsNullOrEmpty(_arguments.Url))
        {
            _videoPlayer.SetData(_arguments.Url);
            _videoPlayer.Start();
            _videoPlayer.SetOnPreparedListener(new OnPreparedListener(this));
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The null check covers the early return in OnCreate, which leaves the view unassigned.
        _videoPlayer?.Suspend();
    }

    /// <summary>
    /// Delays attaching the info listener until the MediaPlayer instance exists and is prepared.
    /// </summary>
    private class OnPreparedListener : Java.Lang.Object, MediaPlayer.IOnPreparedListener
    {
        private readonly FullscreenMediaPlayerActivity _fullscreenMediaPlayerActivity;

        public OnPreparedListener(FullscreenMediaPlayerActivity fullscreenMediaPlayerActivity)
        {
            _fullscreenMediaPlayerActivity = fullscreenMediaPlayerActivity;
        }

        public void OnPrepared(MediaPlayer mp)
        {
            mp.SetOnInfoListener(new OnInfoListener(_fullscreenMediaPlayerActivity));
        }
    }

    private class OnInfoListener : Java.Lang.Object, MediaPlayer.IOnInfoListener
    {
        private readonly FullscreenMediaPlayerActivity _fullscreenMediaPlayerActivity;

        public OnInfoListener(FullscreenMediaPlayerActivity fullscreenMediaPlayerActivity)
        {
            _fullscreenMediaPlayerActivity = fullscreenMediaPlayerActivity;
        }

        public bool OnInfo(MediaPlayer mp, [GeneratedEnum] MediaInfo what, int extra)
        {
            // Only the rendering-start event is marked handled by returning true; every other info
            // code returns false.
            if (what == MediaInfo.VideoRenderingStart)
            {
                _fullscreenMediaPlayerActivity._progressBar.Visibility = Android.Views.ViewStates.Gone;
                return true;
            }
            return false;
        }
    }
}
