/*
 * Holds the video URL for the fullscreen player. The setter is private, so Url is set only through
 * FromUrl.
 */
namespace TellaRa.Droid.CustomViews.FullscreenMediaPlayer;

public class FullscreenMediaPlayerActivityArguments
{
    public static FullscreenMediaPlayerActivityArguments FromUrl(string url)
    {
        return new FullscreenMediaPlayerActivityArguments
                   {
                       Url = url
                   };
    }

    public string Url { get; private set; }
}
